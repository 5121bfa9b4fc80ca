/*
 * Extension methods that decode encoded image bytes into a new Texture2D.
 */
using UnityEngine;

namespace Cross
{
    /// <summary>
    /// バイト列の拡張処理
    /// </summary>
    public static class ByteCustom
    {
        /// <summary>
        /// Texture2Dを返す
        /// </summary>
        public static Texture2D ToTexture2D(this byte[] bytes)
        {
            // Defaults to ARGB32 with trilinear filtering.
            return ToTexture2D(bytes, TextureFormat.ARGB32, FilterMode.Trilinear);
        }

        /// <summary>
        /// Texture2Dを返す
        /// </summary>
        public static Texture2D ToTexture2D(this byte[] bytes, TextureFormat textureFormat, FilterMode filterMode)
        {
            // Null or empty input returns null without creating a texture.
            if (bytes == null || bytes.Length <= 0)
            {
                return null;
            }
            // The 1x1 size is only a starting value, since LoadImage resizes the texture to the
            // decoded image. No mipmaps are created.
            var tex = new Texture2D(1, 1, textureFormat, false);
            tex.LoadImage(bytes);
            tex.filterMode = filterMode;
            return tex;
        }
    }
}
