/*
 * Shows and closes a native Android progress dialog through a Java object created on first use.
 * IsShow records whether a show or a close was last sent. Show(Paramater) unpacks the icon, title
 * and message into the int and string overload, and Close takes no arguments. Nothing is logged
 * when a call fails.
 */
using UnityEngine;
using System;

namespace Cross.Android {
    /// <summary>
    /// ProgressDialogクラス
    /// </summary>
    public class ProgressDialog : AndroidBase<ProgressDialog> {

        /// <summary>
        /// クラス名
        /// </summary>
        protected override string ClassName {
            get {
                // AndroidBase instantiates this Java class the first time ExistAndroidJavaObject
                // is read.
                return "com.obveza.utility.ProgressDialog";
            }
        }

        /// <summary>
        /// Starts false. Show sets it to true and Close sets it back to false once their Call
        /// returns. Call catches Java failures itself, so this tracks which call was sent, not what
        /// the device displays.
        /// </summary>
        public static bool IsShow { get; private set; }

        /// <summary>
        /// ProgressDialog.Paramaterを、元にAlertDialogを表示
        /// </summary>
        /// <param name="paramater">ProgressDialog.Paramater</param>
        public static void Show(Paramater paramater) {
            if (paramater == null) {
                return;
            }

            // The icon enum is sent as its int value.
            Show((int)paramater.Icon, paramater.Title, paramater.Message);
        }

        /// <summary>
        /// ProgressDialog表示
        /// </summary>
        /// <param name="icon">アイコン</param>
        /// <param name="title">タイトル</param>
        /// <param name="message">メッセージ</param>
        public static void Show(
                    int icon,
                    string title,
                    string message) {

            // Skip is hard-coded false in AndroidBase.
            if (Skip) {
                return;
            }

            // False when no singleton Instance exists or the Java object cannot be built. IsShow
            // is then left unchanged.
            if (!ExistAndroidJavaObject) {
                return;
            }

            try {
                Call("show",
                    icon,
                    title,
                    message);

                // Showing twice without a Close leaves IsShow true.
                IsShow = true;

            } catch {
                ;
            }
        }

        /// <summary>
        /// ProgressDialogをとじる
        /// </summary>
        public static void Close() {

            if (Skip) {
                return;
            }

            if (!ExistAndroidJavaObject) {
                return;
            }

            try {
                // Close is sent even when IsShow is already false.
                Call("close");
                IsShow = false;
            } catch {
                ;
            }
        }

        //================================================================
        //	本クラスのアクセス用パラメータ
        //================================================================
        /// <summary>
        /// 本クラスのアクセス用パラメータクラス
        /// </summary>
        [Serializable]
        public class Paramater {
            /// <summary>
            /// アイコン
            /// </summary>
            [SerializeField]
            private R.drawable icon = R.drawable.ic_dialog_alert;

            /// <summary>
            /// タイトル
            /// </summary>
            [SerializeField]
            private string title = string.Empty;

            /// <summary>
            /// メッセージ
            /// </summary>
            [SerializeField]
            private string message = string.Empty;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public Paramater() {
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="icon">アイコン</param>
            /// <param name="title">タイトル</param>
            /// <param name="message">メッセージ</param>
            public Paramater(R.drawable icon, string title, string message) {
                // Stores the values as given; Show later sends null title or message strings
                // unchanged.
                this.icon = icon;
                this.title = title;
                this.message = message;
            }

            //================================================================
            //	プロパティ
            //================================================================
            /// <summary>
            /// アイコン
            /// </summary>
            public R.drawable Icon {
                get {
                    // Defaults to ic_dialog_alert when the object is built without arguments or by
                    // Unity.
                    return icon;
                }
            }

            /// <summary>
            /// タイトル
            /// </summary>
            public string Title {
                get {
                    return title;
                }
            }

            /// <summary>
            /// メッセージ
            /// </summary>
            public string Message {
                get {
                    return message;
                }
            }
        }
    }
}
