/*
 * Opens a native Android menu when the Menu key is pressed, built from up to six serialized Items.
 * LateUpdate applies a one-second cooldown, which is reset on resume, and then starts a coroutine.
 * The coroutine waits until the end of the frame and joins each Item field into its own
 * Split-separated string. It passes the four strings plus the separator to the Java static Show.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cross.Android {
    /// <summary>
    /// Androidのメニューボタン
    /// </summary>
    public class AndroidMenuButton : AndroidBase<AndroidMenuButton> {
        /// <summary>
        /// 処理の間隔
        /// </summary>
        public const float Span = 1f;

        /// <summary>
        /// メニュー数
        /// </summary>
        public const int MenuCount = 6;

        /// <summary>
        /// 処理の間隔
        /// </summary>
        private float span = 0f;

        /// <summary>
        /// Item
        /// </summary>
        [SerializeField]
        private List<Item> item = new List<Item>(MenuCount);

        /// <summary>
        /// クラス名
        /// </summary>
        protected override string ClassName {
            get {
                // The static Show of this Java class receives the menu. The AndroidJavaClass for
                // it is made on the first CallStatic.
                return "com.obveza.utility.MenuActivity";
            }
        }

        /// <summary>
        /// OnValidate
        /// </summary>
        private void OnValidate() {
            // Skip is hard-coded false in AndroidBase, so this never returns early.
            if (Skip) {
                return;
            }

            // nullなら
            if (item == null) {
                // Itemの生成
                item = new List<Item>(MenuCount);
            }

            if (item.Count < MenuCount) {
                // Pads the list up to MenuCount. From 2 items, i runs 1 to 4 and adds 4, for a
                // total of 6; from 0 items, i runs -1 to 4 and adds 6. Longer lists are left as
                // they are.
                for (int i = item.Count - 1, imax = MenuCount - 1; i < imax; i++) {
                    item.Add(new Item());
                }
            }
        }

        /// <summary>
        /// Update後に毎フレーム呼び出される関数
        /// </summary>
        void LateUpdate() {
            // プラットフォームがAndroidでなければ
            if (Application.platform != RuntimePlatform.Android) {
                // Off Android, the key is not polled and the cooldown does not count down.
                return;
            }

            // 間隔カウント中なら
            if (span > 0f) {
                // 間隔カウントダウン
                span -= Time.deltaTime;
            }

            // 実行可能な時に
            // ボタンをクリック したら
            if (span <= 0f && Input.GetKeyDown(KeyCode.Menu)) {
                // 次の反応までの間隔を設プラットフォーム
                span = Span;

                // ToArray copies the list, so changes to it during the end-of-frame wait do not
                // alter this menu.
                StartCoroutine(Thread(item.ToArray()));
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        IEnumerator Thread(params Item[] item) {
            if (item == null || item.Length <= 0) {
                yield break;
            }

            // Defers the Java call to the end of the current frame.
            yield return new WaitForEndOfFrame();

            var text = string.Empty;
            var icon = string.Empty;
            var target = string.Empty;
            var method = string.Empty;

            var init = true;
            for (int i = 0, imax = item.Length; i < imax; i++) {
                // Null items are skipped and take no slot. Items with empty fields still keep
                // their slot.
                if (item[i] == null) {
                    continue;
                }
                // The first non-null item sets the strings without a leading separator. If its
                // fields are empty the strings stay empty, but later items still add separators,
                // so positions stay aligned.
                if (init) {
                    init = false;

                    if(!string.IsNullOrEmpty(item[i].text)) {
                        text = item[i].text;
                    }
                    // The enum's default value counts as no icon, so that value is never sent as
                    // an icon.
                    if (item[i].icon != default(R.drawable)) {
                        icon = ((int)item[i].icon).ToString();
                    }
                    if (item[i].target != null && !string.IsNullOrEmpty(item[i].target.name)) {
                        target = item[i].target.name;
                    }
                    if (!string.IsNullOrEmpty(item[i].method)) {
                        method = item[i].method;
                    }

                } else {
                    // Example: items with texts A, empty and C give text "A__C". Each of the four
                    // strings gets one slot per non-null item.
                    text += Split + (string.IsNullOrEmpty(item[i].text) ? string.Empty : item[i].text);
                    icon += Split + ((item[i].icon == default(R.drawable)) ? string.Empty : ((int)item[i].icon).ToString());
                    target += Split + ((item[i].target == null || string.IsNullOrEmpty(item[i].target.name)) ? string.Empty : item[i].target.name);
                    method += Split + (string.IsNullOrEmpty(item[i].method) ? string.Empty : item[i].method);
                }
            }


            // Split is sent along with the joined strings, so both sides use the same separator.
            CallStatic("Show", text, icon, target, method, Split);
        }

        /// <summary>
        /// ポーズ状態の切り替わりを処理
        /// </summary>
        /// <param name="pause">true：ポーズ状態、false：ポーズ解除状態</param>
        void OnApplicationPause(bool pause) {
            // ポーズ状態を解除したら
            if (!pause) {
                // ButtonReactive用の処理
                span = 0f;
            }
        }

        // === インナークラス
        // ----------------------------------------------------------------
        [System.Serializable]
        public class Item {
            /// <summary>
            /// テキスト
            /// </summary>
            public string text;

            /// <summary>
            /// アイコン
            /// </summary>
            public R.drawable icon;

            /// <summary>
            /// 呼び出し対象
            /// </summary>
            public GameObject target;

            /// <summary>
            /// 呼び出しメソッド
            /// </summary>
            public string method;
        }
    }
}
