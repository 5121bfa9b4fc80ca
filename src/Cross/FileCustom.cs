/*
 * Creates a file after making any missing parent folders; a bare file name skips the folder step,
 * and an existing file is overwritten.
 */
using System.IO;

namespace Cross
{
    /// <summary>
    /// ファイルの拡張処理
    /// </summary>
    public static class FileCustom
    {
        /// <summary>
        /// フォルダごとファイルを作成する
        /// </summary>
        public static FileStream Create(string path)
        {
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            return File.Create(path);
        }
    }
}
