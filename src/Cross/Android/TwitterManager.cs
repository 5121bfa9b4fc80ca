using UnityEngine;

namespace Cross.Android {
    /// <summary>
    /// Twitterへの投稿
    /// </summary>
    public static class TwitterManager {
        /// <summary>
        /// Twitterのパッケージ名
        /// </summary>
        private const string PackageName = "com.twitter.android";

        /// <summary>
        /// Twitterはインストールされているか？
        /// </summary>
        public static bool IsExistApplication {
            get {
                return UserData.IsExistApplicationFromPackageName(PackageName);
            }
        }

        /// <summary>
        /// つぶやく. 結果(Activityの結果コード、-1が成功)は gameObject の methodName に送られる
        /// </summary>
        /// <param name="text">つぶやく内容</param>
        /// <param name="gameObject">呼び出しGameObject</param>
        /// <param name="methodName">呼び出しメソッド</param>
        public static void Tweet(string text, GameObject gameObject, string methodName) {
            try {
                using (AndroidJavaClass ajc = new AndroidJavaClass("com.obveza.utility.Twitter")) {
                    ajc.CallStatic("tweet", text, gameObject ? gameObject.name : string.Empty, methodName);
                }
            } catch {
                ;
            }
        }
    }
}
