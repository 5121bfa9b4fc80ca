/*
 * File helpers. CreateFile makes sure the parent directory exists and returns a FileStream, either
 * recreating or opening an existing file, and returns null after logging any failure.
 * WriteTextFile and ReadTextFile work under Application.persistentDataPath and add ".txt" when the
 * name lacks it. Writing uses CreateFile to empty the file, closes that stream, and then writes
 * the text with a StreamWriter.
 */
using System.IO;
using UnityEngine;
using System;

namespace JALNEDOR
{
	public static class FileExtensions
	{
        /// <summary>
        /// パスを指定すると、ファイルを作成する
        /// </summary>
        /// <param name="path"></param>
        /// <returns>ファイル作成に失敗した場合はnull</returns>
        public static FileStream CreateFile(string path)
        {
            // Sets force to true, so an existing file is deleted and recreated empty.
            return CreateFile(path, true);
        }
        /// <summary>
        /// パスを指定すると、ファイルを作成する
        /// </summary>
        /// <param name="path">作成するフォルダのパス</param>
        /// <param name="force">強制的に削除して作成する</param>
        /// <returns>ファイル作成に失敗した場合はnull</returns>
        public static FileStream CreateFile(string path, bool force)
        {
            // A null or empty path returns null without logging.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            //ログ出力の処理を変数に保持（書くの長いので）
            Action<string, string, Exception> errorLog = (_title, _path, _exception) =>
            {
                Debug.Log(_title +
                  "\nPath : " + _path +
                  "\nException : " + _exception.ToString() +
                  "\nパーミッションを許可していない可能性があります" +
                  "\nOtherSettingsのWriteAccessがExternal(SDCard)になっていない可能性があります");
            };

            //ディレクトリが存在しなければ作成する。
            if (!Directory.Exists(path))
            {
                //ディレクトリに含まれるディレクトリ（ファイルはだめ）をすべて取得。
                //ファイル作成時に再帰的にディレクトリも作成してくれる親切仕様！
                string directory = Path.GetDirectoryName(path);

                try
                {
                    // The check above tests the full path as a directory, so for an ordinary file
                    // path this runs every time, and CreateDirectory does nothing for an existing
                    // directory. A bare name such as "a.txt" gives an empty directory, which
                    // CreateDirectory rejects, so the method returns null.
                    Directory.CreateDirectory(directory);
                }
                catch (Exception e)
                {
                    errorLog("フォルダ作成失敗", directory, e);
                    return null;
                }
            }

            FileStream fs = null;

            // ファイル作成関数（重複コード多いので変数に格納）
            // だけど実際は、Deleleteした後に作成してるだけだから、Lambda的にどうなの？
            Func<FileStream> createFunc = () =>
            {
                try
                {
                    // File.Create creates the file or truncates it, and opens it for reading and
                    // writing. Any exception is logged and turned into null.
                    return File.Create(path);
                }
                catch (Exception e)
                {
                    errorLog("ファイル作成失敗", path, e); 
                    return null;
                }
            };

            if (File.Exists(path))
            {//ファイルが存在するならば
                // With force set, a failed delete leaves fs null, so the method returns null
                // without trying to create the file.
                if (force)
                {
                    bool isDeleteSuccess = false;
                    try
                    {
                        File.Delete(path);
                        isDeleteSuccess = true;
                    }
                    catch (Exception e)
                    {
                        errorLog("ファイル削除失敗", path, e);
                    }

                    // Delete成功して なかったら作成
                    if(isDeleteSuccess)
                        fs = createFunc();
                    
                }
                else
                {
                    try
                    {
                        // Without force, the existing file is opened with its current contents. If
                        // that fails, only a fixed message is logged and null is returned.
                        fs = File.Open(path, FileMode.Open);
                    }
                    catch
                    {
                        Debug.Log("ファイルオープン");
                    }
                }
            }
            else
            {//ファイルが存在しない場合
                fs = createFunc();
            }

            return fs;
        }

        public static void WriteTextFile(string path, string text)
        {
            if (text == null)
                text = string.Empty;

            // The ".txt" test matches anywhere in the name, so "notes.txt.bak" stays as it is
            // while "save" becomes "save.txt".
            string fileName = Application.persistentDataPath + "/" + path;
            if (!fileName.Contains(".txt"))
                fileName += ".txt";

            Debug.Log("FileExtensions.WriteTextFile(string path, string text) Path : " + fileName);

            var fileStream = CreateFile(fileName);
            if (fileStream != null)
            {
                // The stream from CreateFile is closed so the StreamWriter can open the same file.
                // The false argument means overwrite.
                fileStream.Close();

                using (var sw = new StreamWriter(fileName, false))
                {
                    for (int n = 0, count = text.Length; n < count; n++)
                    {
                        //書き込む
                        sw.Write(text[n]);
                    }

                    sw.Close();
                }

            }
        }

        public static string ReadTextFile(string path)
        {
            string fileName = Application.persistentDataPath + "/" + path;
            if (!fileName.Contains(".txt"))
                fileName += ".txt";

            Debug.Log("FileExtensions.ReadTextFile(string path) Path : " + fileName);
            // A missing file returns an empty string, the same as an empty file.
            if (File.Exists(fileName))
            {
                string loadString = string.Empty;

                using (var sr = new StreamReader(fileName))
                {
                    loadString = sr.ReadToEnd();
                    sr.Close();
                }

                Debug.Log(loadString);

                return loadString;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
