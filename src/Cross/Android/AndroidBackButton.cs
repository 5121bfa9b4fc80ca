using UnityEngine;

namespace Cross.Android {
    /// <summary>
    /// AndroidのBackButtonクラス
    /// </summary>
    public abstract class AndroidBackButton : MonoBehaviour {
        /// <summary>
        /// 処理の間隔
        /// </summary>
        public const float Span = 1f;

        /// <summary>
        /// 処理の間隔
        /// </summary>
        float span = 0f;

        /// <summary>
        /// 実行
        /// </summary>
        protected abstract void Execute();

        /// <summary>
        /// ポーズ状態の切り替わりを処理
        /// </summary>
        /// <param name="pause">true：ポーズ状態、false：ポーズ解除状態</param>
        protected void OnApplicationPause(bool pause) {
            // ポーズ状態を解除したら
            if (pause == false) {
                // BackButton再アクティブ用の処理
                span = 0f;
            }
        }

        /// <summary>
        /// Update後に毎フレーム呼び出される関数
        /// </summary>
        protected void LateUpdate() {
            // プラットフォームがAndroidでなければ
            if (Application.platform != RuntimePlatform.Android) {
                // Other platforms neither count down nor react. On Android, Escape is the back
                // key. After it fires, further presses are ignored for Span seconds of scaled
                // time, which does not pass while Time.timeScale is 0. Resuming from pause clears
                // the wait.
                return;
            }

            // 間隔カウント中なら
            if (span > 0f) {
                // 間隔カウントダウン
                span -= Time.deltaTime;
            }

            // 実行可能な時に
            // ボタンをクリック したら
            if (span <= 0f && Input.GetKeyDown(KeyCode.Escape)) {
                // 次の反応までの間隔を設プラットフォーム
                span = Span;

                // 実行
                Execute();
            }
        }
    }
}
