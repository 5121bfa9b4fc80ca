/*
 * Shows a quit confirmation dialog when the key configured in AndroidButton is pressed. The text
 * is Japanese or English depending on the device country code, and the app quits when the dialog
 * calls back Positive.
 */
using UnityEngine;

namespace Cross.Android {
    /// <summary>
    /// Androidの終了ダイアログを出すボタン
    /// </summary>
    [ExecuteInEditMode]
    public class AndroidButtonDialogQuit : AndroidButton {

        [SerializeField]
        AlertDialog.Paramater jp = null;

        [SerializeField]
        AlertDialog.Paramater us = null;

        // === MonoBehaviour
        // ----------------------------------------------------------------
        void Start() {
            // 初期化
            if (Application.isPlaying) {
                return;
            }
            // Runs only outside play mode and rebuilds both dialogs each time, so inspector edits
            // to jp and us are replaced whenever Start runs in the editor.
            jp = new AlertDialog.Paramater(R.drawable.ic_dialog_alert, "確認", "アプリを終了しますか？",
                    new AlertDialog.Paramater.Button("はい", gameObject, "Positive", string.Empty),
                    null,
                    new AlertDialog.Paramater.Button("いいえ", gameObject, "Negative", string.Empty));
            // The method strings Positive and Negative match the method names below.
            us = new AlertDialog.Paramater(R.drawable.ic_dialog_alert, "Check", "App Exit?",
                    new AlertDialog.Paramater.Button("Yes", gameObject, "Positive", string.Empty),
                    null,
                    new AlertDialog.Paramater.Button("No", gameObject, "Negative", string.Empty));
        }

        protected override void Execute() {
            // アプリ終了ダイアログ表示
            if(UserData.CountryCode.ToLower() == "jp") {
                AlertDialog.Show(jp);
            } else {
                // Reached for any country code other than jp in any letter case, including an
                // empty one.
                AlertDialog.Show(us);
            }
        }

        void Positive() {
            // アプリ終了
            MainManager.instance.ApplicationQuit();
        }

        void Negative() {
            ;
        }
    }
}
