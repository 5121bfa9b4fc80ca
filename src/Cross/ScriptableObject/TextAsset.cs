/*
 * Holds text assets and builds a texture from the one whose name matches.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Cross.ScriptableObject {
    /// <summary>
    /// テキストアセット
    /// </summary>
    public class TextAsset : UnityEngine.ScriptableObject {
        /// <summary>
        /// アセット
        /// </summary>
        public List<UnityEngine.TextAsset> asset;

        /// <summary>
        /// テクスチャを取得
        /// </summary>
        /// <param name="name">名前</param>
        /// <returns></returns>
        public Texture2D GetTexture2D(string name) {
            for (int i = 0; i < asset.Count; i++) {
                if (asset[i] == null) {
                    continue;
                }

                // The first entry matching by name wins, and its conversion result is returned as
                // is. Later entries with the same name are never checked.
                if (asset[i].name == name) {
                    var texture2D = TextureCustom.ToTexture2D(asset[i], FilterMode.Trilinear);
                    return texture2D;
                }
            }

            // Returns null when no name matches.
            return null;
        }
    }
}
