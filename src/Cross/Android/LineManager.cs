using UnityEngine;

namespace Cross.Android {
    /// <summary>
    /// LINEへの送信
    /// </summary>
    public static class LineManager {
        /// <summary>
        /// LINEのパッケージ名
        /// </summary>
        private const string PackageName = "jp.naver.line.android";

        /// <summary>
        /// LINEはインストールされているか？
        /// </summary>
        public static bool IsExistApplication {
            get {
                return UserData.IsExistApplicationFromPackageName(PackageName);
            }
        }

        /// <summary>
        /// メッセージを送る. 結果は gameObject の methodName に送られる
        /// </summary>
        /// <param name="text">送る内容</param>
        /// <param name="gameObject">呼び出しGameObject</param>
        /// <param name="methodName">呼び出しメソッド</param>
        public static void SendMessage(string text, GameObject gameObject, string methodName) {
            try {
                using (AndroidJavaClass ajc = new AndroidJavaClass("com.obveza.utility.Line")) {
                    ajc.CallStatic("sendMessage", text, gameObject ? gameObject.name : string.Empty, methodName);
                }
            } catch {
                ;
            }
        }
    }
}
