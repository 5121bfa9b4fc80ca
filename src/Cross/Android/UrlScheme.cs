using UnityEngine;
using System;

namespace Cross.Android {
    /// <summary>
    /// URLスキームクラス
    /// </summary>
    public class UrlScheme : AndroidBase<UrlScheme> {

        /// <summary>
        /// クラス名
        /// </summary>
        protected override string ClassName {
            get {
                return "com.obveza.utility.UrlScheme";
            }
        }

        /// <summary>
        /// 開く
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="add">追加連結通品</param>
        /// <param name="gameObject">呼び出しGameObject</param>
        /// <param name="methodName">呼び出しメソッド</param>
        public static void Open(string url, string add, GameObject gameObject, string methodName) {
            if (string.IsNullOrEmpty(url)) {
                return;
            }

            try {
                // Only add is escaped, and url is appended as given. EscapeUriString leaves "#"
                // untouched, hence the extra replace: "a b#c" becomes "a%20b%23c". A null add
                // is treated as empty, so url opens as given.
                CallStatic("open",
                    url + Uri.EscapeUriString(add ?? string.Empty).Replace(" ", "%20").Replace("#", "%23"),
                    gameObject ? gameObject.name : string.Empty,
                    methodName);
            } catch {
                ;
            }
        }
    }
}
