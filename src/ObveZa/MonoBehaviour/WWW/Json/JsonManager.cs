/*
 * A static entry point that builds JsonOperation objects and owns one hidden, scene-persistent
 * MonoBehaviour that runs their coroutines. Create only builds the operation; nothing is sent
 * until the caller calls Start on it. The host object is created the first time Thread is read and
 * reused afterwards.
 */
using System;

namespace ObveZa.MonoBehaviour.WWW.Json
{
    /// <summary>
    /// サーバーとの通信を作ります。Start を呼ぶと送信します
    /// </summary>
    public static class JsonManager
    {
        private static JsonThread thread = null;

        /// <summary>
        /// 通信のコルーチンを回すオブジェクト(シーンをまたいで残ります)
        /// </summary>
        internal static UnityEngine.MonoBehaviour Thread
        {
            get
            {
                // Unity's overloaded == makes a destroyed component compare equal to null, so if
                // the host object has been destroyed, a new one is made here.
                if (thread == null)
                {
                    var gameObject = new UnityEngine.GameObject("Json Thread");
                    UnityEngine.Object.DontDestroyOnLoad(gameObject);
                    thread = gameObject.AddComponent<JsonThread>();
                }
                return thread;
            }
        }

        /// <param name="url">URL の値</param>
        /// <param name="success">通信成功時(返事は GetJson で読みます)</param>
        /// <param name="failure">通信失敗時</param>
        /// <param name="finally">成功、失敗の後に必ず</param>
        /// <param name="keyValues">キー、値、キー、値...の順の送信データ</param>
        public static JsonOperation Create(string url, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, params string[] keyValues)
        {
            return new JsonOperation(url, success, failure, @finally, keyValues);
        }

        public static JsonOperation Create(string url, Action<JsonOperation> success, params string[] keyValues)
        {
            return Create(url, success, null, null, keyValues);
        }

        public static JsonOperation Create(string url, params string[] keyValues)
        {
            return Create(url, null, null, null, keyValues);
        }
    }

    internal class JsonThread : UnityEngine.MonoBehaviour
    {
    }
}
