/*
 * Defines a static class named GameObject that hides Unity's type within ObveZa.Basic, which is
 * why the UnityEngine names here are fully qualified.
 */
namespace ObveZa.Basic
{
    public static class GameObject
    {
        /// <summary>
        /// すぐに非表示にして親から外し、フレームの終わりに破棄します
        /// </summary>
        public static void Destroy(UnityEngine.GameObject gameObject)
        {
            gameObject.SetActive(false);
            gameObject.transform.parent = null;
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
