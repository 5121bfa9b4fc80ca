using UnityEngine;

namespace Cross.Android {
    /// <summary>
    /// LINEで送るボタン. 結果は LineResult に届く
    /// </summary>
    public class LineSendMessageButton : MonoBehaviour {
        /// <summary>
        /// 送る内容
        /// </summary>
        public string text;

        protected void OnClick() {
            LineManager.SendMessage(text, gameObject, "LineResult");
        }
    }
}
