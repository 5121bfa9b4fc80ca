/*
 * Shows an interstitial for adSetting only when the server ad table enables it. Load starts the
 * table request and an interstitial load if none is ready. Play does the same and sets play, so
 * Update waits until the table has arrived and, if the ad is enabled, until an interstitial is
 * ready, then calls Show once with the saved callback. Show reports false at once when the ad is
 * disabled or no IronSourceManager exists.
 */
using UnityEngine;
using System;

namespace Cross.Android.Ad {
    /// <summary>
    /// 広告の表示. adSetting の広告が有効ならインタースティシャルを出す
    /// </summary>
    public class AdController : MonoBehaviour {
        /// <summary>
        /// 表示する広告
        /// </summary>
        public AdSetting adSetting;

        /// <summary>
        /// 読み込みを待って表示するか？
        /// </summary>
        private bool play;

        /// <summary>
        /// 表示の結果を受け取る
        /// </summary>
        private Action<bool> playAction;

        /// <summary>
        /// 広告を読み込む
        /// </summary>
        public void Load() {
            AdManager.Load();
            if (IronSourceManager.Instance != null && !IronSourceManager.Instance.HasInterstitial) {
                IronSourceManager.Instance.LoadInterstitial();
            }
        }

        /// <summary>
        /// 読み込んで、読み込めたら表示する
        /// </summary>
        /// <param name="action">結果(表示できたか)</param>
        public void Play(Action<bool> action = null) {
            play = true;
            playAction = action;
            Load();
        }

        /// <summary>
        /// 表示する
        /// </summary>
        /// <param name="action">結果(表示できたか)</param>
        public void Show(Action<bool> action) {
            if (!AdManager.AdEnabled(adSetting) || IronSourceManager.Instance == null) {
                if (action != null) {
                    action(false);
                }
                return;
            }

            // A null callback is replaced with an empty one so the interstitial call always gets a
            // receiver.
            IronSourceManager.Instance.ShowInterstitial(action ?? ((r) => { }));
        }

        private void Update() {
            if (!play || !AdManager.IsLoaded) {
                return;
            }
            if (AdManager.AdEnabled(adSetting) && IronSourceManager.Instance != null && !IronSourceManager.Instance.HasInterstitial) {
                return;
            }

            play = false;
            Show(playAction);
        }
    }
}
