using UnityEngine;

namespace Cross.Android {
    /// <summary>
    /// AndroidのButtonの基底クラス
    /// </summary>
    public abstract class AndroidButton : MonoBehaviour {
        /// <summary>
        /// 処理の間隔
        /// </summary>
        public const float Span = 1f;

        /// <summary>
        /// 検知するキー
        /// </summary>
        [SerializeField]
        KeyCode keyCode = default(KeyCode);

        /// <summary>
        /// 検知するキー
        /// </summary>
        protected KeyCode KeyCode {
            get {
                return keyCode;
            }

            set {
                keyCode = value;
            }
        }

        /// <summary>
        /// 処理の間隔
        /// </summary>
        float span;

        /// <summary>
        /// 強制実行
        /// </summary>
        bool execute = false;

        /// <summary>
        /// 実行
        /// </summary>
        protected abstract void Execute();

        /// <summary>
        /// 強制的に実行させたい時に呼び出す
        /// </summary>
        public void ForceExecute() {
            // The request stays pending until a LateUpdate on Android where the interval has
            // elapsed. On other platforms it never runs.
            execute = true;
        }

        /// <summary>
        /// ポーズ状態の切り替わりを処理
        /// </summary>
        /// <param name="pause">true：ポーズ状態、false：ポーズ解除状態</param>
        protected virtual void OnApplicationPause(bool pause) {
            // ポーズ状態を解除したら
            if (!pause) {
                // ButtonReactive用の処理
                span = 0f;
            }
        }

        /// <summary>
        /// Update後に毎フレーム呼び出される関数
        /// </summary>
        protected virtual void LateUpdate() {
            // プラットフォームがAndroidでなければ
            if (Application.platform != RuntimePlatform.Android) {
                // Non-Android platforms neither count down nor react. execute is cleared before
                // Execute runs, so Execute may call ForceExecute again to queue a later run.
                return;
            }

            // 間隔カウント中なら
            if (span > 0f) {
                // 間隔カウントダウン
                span -= Time.deltaTime;
            }

            // 実行可能な時に
            if (span <= 0f) {
                // ボタンをクリックしたら または 強制実行中なら
                if (execute || Input.GetKeyDown(KeyCode)) {
                    // 強制実行状態は解除
                    execute = false;
                    // 次の反応までの間隔を設プラットフォーム
                    span = Span;

                    // 実行
                    Execute();
                }
            }
        }
    }
}
