/*
 * Writes PlayerPrefs changes to disk by calling PlayerPrefs.Save.
 */
namespace ObveZa.Basic.Data
{
    public static class Serialize
    {
        /// <summary>
        /// 保存待ちのデータを書き込みます
        /// </summary>
        public static void Commit()
        {
            UnityEngine.PlayerPrefs.Save();
        }
    }
}
