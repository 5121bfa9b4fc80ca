/*
 * Shows a native Android alert dialog with up to three buttons through a Java object; each button
 * reports back by GameObject name and method name. Callers either build a serializable Paramater,
 * which can be set up in the inspector, and pass it to Show(Paramater), or call the long Show
 * overload directly. The first form unpacks the three optional Buttons into flat strings and
 * forwards them to the second. That overload flattens the extra params into one string and hands
 * all sixteen values to the Java show method through AndroidBase.Call, which creates the Java
 * object on first use. Failures end quietly with no dialog.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

namespace Cross.Android {
    /// <summary>
    /// AlertDialogクラス
    /// </summary>
    public class AlertDialog : AndroidBase<AlertDialog> {
        /// <summary>
        /// クラス名
        /// </summary>
        protected override string ClassName {
            get {
                // AndroidBase instantiates this fully qualified Java class with AndroidJavaObject
                // the first time ExistAndroidJavaObject is read.
                return "com.obveza.utility.Dialog";
            }
        }

        /// <summary>
        /// AlertDialog.Paramaterを、元にAlertDialogを表示
        /// </summary>
        /// <param name="paramater">AlertDialog.Paramater</param>
        public static void Show(Paramater paramater) {
            // A null Paramater shows nothing and logs nothing.
            if (paramater == null) {
                return;
            }

            // Empty strings and null GameObjects stand for an absent button. A Paramater with only
            // a PositiveButton still sends all three slots, the other two with empty text, empty
            // object name and empty method.
            var positiveText = string.Empty;
            var neutralText = string.Empty;
            var negativeText = string.Empty;
            GameObject positiveGameObject = null;
            GameObject neutralGameObject = null;
            GameObject negativeGameObject = null;
            var positiveMethod = string.Empty;
            var neutralMethod = string.Empty;
            var negativeMethod = string.Empty;
            var positiveValue = string.Empty;
            var neutralValue = string.Empty;
            var negativeValue = string.Empty;
            Paramater.Button button = null;

            // Each slot is copied the same way, with one reused local and a null check per slot.
            button = paramater.PositiveButton;
            if (button != null) {
                positiveText = button.Text;
                positiveGameObject = button.GameObject;
                positiveMethod = button.Method;
                positiveValue = button.Value;
            }
            button = paramater.NeutralButton;
            if (button != null) {
                neutralText = button.Text;
                neutralGameObject = button.GameObject;
                neutralMethod = button.Method;
                neutralValue = button.Value;
            }
            button = paramater.NegativeButton;
            if (button != null) {
                // The negative slot is read last; all three slots fill text, GameObject, method
                // and value in the order the long Show overload takes them.
                negativeText = button.Text;
                negativeGameObject = button.GameObject;
                negativeMethod = button.Method;
                negativeValue = button.Value;
            }
            // The R.drawable icon is sent as its underlying int value. Params may be null, which
            // the next overload treats as having no extra parameters.
            Show((int)paramater.Icon,
                paramater.Title,
                paramater.Message,
                positiveText,
                positiveGameObject,
                positiveMethod,
                positiveValue,
                neutralText,
                neutralGameObject,
                neutralMethod,
                neutralValue,
                negativeText,
                negativeGameObject,
                negativeMethod,
                negativeValue,
                paramater.Params);
        }

        /// <summary>
        /// AlertDialogを表示
        /// </summary>
        /// <param name="icon">アイコン</param>
        /// <param name="title">タイトル</param>
        /// <param name="message">メッセージ</param>
        /// <param name="positiveText">Positiveボタンのテキスト</param>
        /// <param name="positiveGameObject">Positiveボタン用GameObject</param>
        /// <param name="positiveMethod">Positiveボタン用メソッド</param>
        /// <param name="positiveValue">Positiveボタン用メソッドの呼び出し時の値</param>
        /// <param name="neutralText">Neutralボタンのテキスト</param>
        /// <param name="neutralGameObject">Neutralボタン用GameObject</param>
        /// <param name="neutralMethod">Neutralボタン用メソッド</param>
        /// <param name="neutralValue">Neutralボタン用メソッドの呼び出し時の値</param>
        /// <param name="negativeText">Negativeボタンのテキスト</param>
        /// <param name="negativeGameObject">Negativeボタン用GameObject</param>
        /// <param name="negativeMethod">Negativeボタン用メソッド</param>
        /// <param name="negativeValue">Negativeボタン用メソッドの呼び出し時の値</param>
        /// <param name="params">Dialogを閉じるメソッド呼び出し時の追加パラメータ</param>
        public static void Show(
                        int icon,
                        string title,
                        string message,
                        string positiveText,
                        GameObject positiveGameObject,
                        string positiveMethod,
                        string positiveValue,
                        string neutralText,
                        GameObject neutralGameObject,
                        string neutralMethod,
                        string neutralValue,
                        string negativeText,
                        GameObject negativeGameObject,
                        string negativeMethod,
                        string negativeValue,
                        params object[] @params) {
            // Skip is hard-coded false in AndroidBase, so as written this never returns early.
            if (Skip) {
                return;
            }

            // Reading this property builds the Java object on first use. It is false when no
            // singleton Instance exists or when the Java object cannot be constructed, and the
            // dialog is then skipped.
            if (!ExistAndroidJavaObject) {
                return;
            }

            // Params are flattened into one string joined with "_", a null entry leaving its slot
            // empty, so { 1, null, 3 } becomes "1__3" and { null, 3 } "_3".
            var addParams = string.Empty;
            // A null or empty array leaves addParams as an empty string.
            if (@params != null && @params.Length > 0) {
                for (int i = 0, imax = @params.Length; i < imax; i++) {
                    if (@params[i] == null) {
                        if (i > 0) {
                            addParams += "_";
                        }
                    } else {
                        if (i == 0) {
                            addParams += @params[i].ToString();
                        } else {
                            addParams += "_" + @params[i].ToString();
                        }
                    }
                }
            }

            try {
                // GameObjects cross to Java only as their names, with an empty name for a missing
                // object. The argument order is positive, neutral, negative, then addParams, and
                // it is what the Java show method receives positionally.
                Call("show",
                    icon,
                    title,
                    message,
                    positiveText,
                    positiveGameObject == null ? string.Empty : positiveGameObject.name,
                    positiveMethod,
                    positiveValue,
                    neutralText,
                    neutralGameObject == null ? string.Empty : neutralGameObject.name,
                    neutralMethod,
                    neutralValue,
                    negativeText,
                    negativeGameObject == null ? string.Empty : negativeGameObject.name,
                    negativeMethod,
                    negativeValue,
                    addParams);
            } catch {
                // Errors are dropped without logging. Call also catches failures of the Java call
                // itself.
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
            /// Positiveボタン
            /// </summary>
            [SerializeField]
            private Button positiveButton;

            /// <summary>
            /// Neutralボタン
            /// </summary>
            [SerializeField]
            private Button neutralButton;

            /// <summary>
            /// Negativeボタン
            /// </summary>
            [SerializeField]
            private Button negativeButton;

            /// <summary>
            /// Dialogを閉じるメソッド呼び出し時の追加パラメータ
            /// </summary>
            private object[] @params;

            //================================================================
            //	各種プロパティ
            //================================================================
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
            /// <param name="positiveButton">Positiveボタン</param>
            /// <param name="neutralButton">Neutralボタン</param>
            /// <param name="negativeButton">Negativeボタン</param>
            /// <param name="params">Dialogを閉じるメソッド呼び出し時の追加パラメータ</param>
            public Paramater(R.drawable icon, string title, string message, Button positiveButton, Button neutralButton, Button negativeButton, params object[] @params) {
                // Fields are assigned as given, so a null button omits that slot, and null title
                // or message strings reach Show unchanged.
                this.icon = icon;
                this.title = title;
                this.message = message;
                this.positiveButton = positiveButton;
                this.neutralButton = neutralButton;
                this.negativeButton = negativeButton;
                // The params array reference is stored, not copied, so later edits to the caller's
                // array change what Show sends. The field is private with no SerializeField, so
                // Unity does not keep it, and a Paramater set up in the inspector reaches Show
                // with Params null.
                this.@params = @params;
            }

            //================================================================
            //	プロパティ
            //================================================================
            /// <summary>
            /// アイコン
            /// </summary>
            public R.drawable Icon {
                // Read by Show(Paramater), which casts it to int.
                get { return icon; }
            }

            /// <summary>
            /// タイトル
            /// </summary>
            /// <value>The title.</value>
            public string Title {
                get { return title; }
            }

            /// <summary>
            /// メッセージ
            /// </summary>
            /// <value>The message.</value>
            public string Message {
                get { return message; }
            }

            /// <summary>
            /// Positiveボタン
            /// </summary>
            public Button PositiveButton {
                get { return positiveButton; }
            }

            /// <summary>
            /// Neutralボタン
            /// </summary>
            public Button NeutralButton {
                get { return neutralButton; }
            }

            /// <summary>
            /// Negativeボタン
            /// </summary>
            public Button NegativeButton {
                get { return negativeButton; }
            }

            /// <summary>
            /// Dialogを閉じるメソッド呼び出し時の追加パラメータ
            /// </summary>
            public object[] Params {
                // Null when the object was built by the parameterless constructor or by Unity
                // deserialization.
                get { return @params; }
            }

            //================================================================
            //	インナークラス
            //================================================================
            /// <summary>
            /// Button
            /// </summary>
            [Serializable]
            public class Button {
                /// <summary>
                /// 呼び出しGameObject
                /// </summary>
                [SerializeField]
                private GameObject gameObject;

                /// <summary>
                /// テキスト
                /// </summary>
                [SerializeField]
                private string text = string.Empty;

                /// <summary>
                /// 呼び出しメソッド
                /// </summary>
                [SerializeField]
                private string method = string.Empty;

                /// <summary>
                /// メソッド呼び出し時の値
                /// </summary>
                [SerializeField]
                private string value = string.Empty;

                /// <summary>
                /// コンストラクタ
                /// </summary>
                public Button() {
                }

                /// <summary>
                /// コンストラクタ
                /// </summary>
                /// <param name="text">テキスト</param>
                /// <param name="gameObject">呼び出しGameObject</param>
                /// <param name="method">呼び出しメソッド</param>
                /// <param name="value">メソッド呼び出し時の値</param>
                public Button(string text, GameObject gameObject, string method, string value) {
                    // Stores the four values as given; Show(Paramater) later sends the GameObject
                    // only by its name.
                    this.text = text;
                    this.gameObject = gameObject;
                    this.method = method;
                    this.value = value;
                }

                //================================================================
                //	プロパティ
                //================================================================
                /// <summary>
                /// テキスト
                /// </summary>
                public string Text {
                    get { return text; }
                }

                /// <summary>
                /// 呼び出しGameObject
                /// </summary>
                public GameObject GameObject {
                    // May be null, in which case Show sends an empty name for this button.
                    get { return gameObject; }
                }

                /// <summary>
                /// 呼び出しメソッド
                /// </summary>
                public string Method {
                    get { return method; }
                }

                /// <summary>
                /// メソッド呼び出し時の値
                /// </summary>
                public string Value {
                    get { return value; }
                }
            }
        }
    }
}
