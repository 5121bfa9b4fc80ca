/*
 * Turns a TextAsset's raw bytes into a Texture2D by passing them, with ARGB32 and the given filter
 * mode, to the byte-array ToTexture2D extension.
 */
using UnityEngine;

namespace Cross
{
    /// <summary>
    /// テキストアセットの拡張処理
    /// </summary>
    public static class TextureCustom
    {
        /// <summary>
        /// Texture2Dを返す
        /// </summary>
        public static Texture2D ToTexture2D(this UnityEngine.TextAsset asset, FilterMode filterMode)
        {
            return asset.bytes.ToTexture2D(TextureFormat.ARGB32, filterMode);
        }
    }
}
