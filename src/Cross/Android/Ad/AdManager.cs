/*
 * Keeps one ad table for the run, fetched once from the server, and answers whether a given ad is
 * enabled.
 */
using UnityEngine;

namespace Cross.Android.Ad {
    /// <summary>
    /// 広告表示管理. サーバーの AdTable で広告ごとの有効を決める
    /// </summary>
    public static class AdManager {
        /// <summary>
        /// 広告表示管理テーブル
        /// </summary>
        private static AdTable table;

        /// <summary>
        /// 読み込み中か？
        /// </summary>
        private static bool loading;

        /// <summary>
        /// テーブルは読み込まれたか？
        /// </summary>
        public static bool IsLoaded {
            get {
                return table != null;
            }
        }

        /// <summary>
        /// テーブルを読み込む. 読み込み済み、読み込み中なら何もしない
        /// </summary>
        public static void Load() {
            if (IsLoaded || loading) {
                return;
            }

            loading = true;
            // loading is cleared in the finally callback whether or not the request succeeded, so
            // after a failure table stays null and the next Load sends a new request.
            new JsonOperation(JALNEDOR.Url.User("LoadAdTable"), (jo) => {
                table = jo.GetJson<AdTable>();
            }, null, (jo) => {
                loading = false;
            }).Start();
        }

        /// <summary>
        /// 広告は有効か？
        /// </summary>
        /// <param name="adSetting">広告</param>
        public static bool AdEnabled(AdSetting adSetting) {
            if (table == null || table.List == null) {
                return false;
            }

            // The first row whose id equals the enum value decides; a nonzero active means
            // enabled, and no table, no list or no matching row means disabled.
            foreach (AdTable.Status status in table.List) {
                if (status.id == (int)adSetting) {
                    return status.active != 0;
                }
            }
            return false;
        }
    }
}
