using UnityEngine;
using System;

namespace Cross.Android {
    /// <summary>
    /// InstallReferrer
    /// </summary>
    public class InstallReferrer : AndroidBase<InstallReferrer> {
        /// <summary>
        /// Install時のReferrer情報を保存する
        /// </summary>
        public static Action<int> SaveEvent = null;

        /// <summary>
        /// クラス名
        /// </summary>
        protected override string ClassName {
            get {
                // Fully qualified name of the Java class used for the static calls below.
                return "com.syvero.referrer.ReferrerReceiver";
            }
        }

        /// <summary>
        /// Receiverで受け取った情報
        /// </summary>
        /// <value>The type of the referrer.</value>
        public static int ReferrerType { get; private set; }

        /// <summary>
        /// ReferrerType情報をリセット
        /// </summary>
        public static void ResetType() {
            CallStatic("resetType");
        }

        /// <summary>
        /// 保存しているReferrerTypeをロードする
        /// </summary>
        /// <returns></returns>
        public static int LoadType() {
            return CallStatic<int>("loadType");
        }

        /// <summary>
        /// 取得したReferrer情報を保存
        /// </summary>
        /// <param name="param">保存する文字列</param>
        void SaveType(string param) {
            int type = 0;
            // Null or non-numeric input leaves type at 0.
            int.TryParse(param, out type);
            // ReferrerType is set before SaveEvent runs, so handlers already see the new value.
            ReferrerType = type;
            if (SaveEvent != null) {
                SaveEvent(type);
            }
        }

        private void Start() {
            // LoadType returns 0 when the Java class is unavailable or the call fails.
            ReferrerType = LoadType();
        }
    }
}
