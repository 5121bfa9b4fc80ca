using UnityEngine;

namespace Cross.Android {
    /// <summary>
    /// つぶやくボタン. 結果は TweetResult に届く
    /// </summary>
    public class TweetButton : MonoBehaviour {
        /// <summary>
        /// つぶやく内容
        /// </summary>
        public string text;

        protected void OnClick() {
            TwitterManager.Tweet(text, gameObject, "TweetResult");
        }
    }
}
