/*
 * Holds a list of assets and looks up a Texture2D among them by name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Cross.ScriptableObject {
    /// <summary>
    /// オブジェクトプール
    /// </summary>
    public class ObjectPool : UnityEngine.ScriptableObject {
        /// <summary>
        /// アセット
        /// </summary>
        public List<Object> asset;

        /// <summary>
        /// テクスチャを取得
        /// </summary>
        /// <param name="name">名前</param>
        public Texture2D GetTexture2D(string name) {
            // Linear scan: the first entry with a matching name that is a Texture2D wins, and
            // same-named non-textures are skipped. asset must be non-null here.
            for (int i = 0; i < asset.Count; i++) {
                if (asset[i] == null) {
                    continue;
                }

                if (asset[i].name == name && asset[i] is Texture2D) {
                    var texture2D = asset[i] as Texture2D;
                    return texture2D;
                }
            }

            // Returns null when there is no match.
            return null;
        }
    }
}
