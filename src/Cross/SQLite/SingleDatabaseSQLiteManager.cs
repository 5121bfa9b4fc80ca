/*
 * Keeps one SQLite connection, through the Community C# SQLite port, on a persistent GameObject
 * reached through Instance. Open copies the database named by databaseFile from StreamingAssets
 * into persistentDataPath, or builds it from a matching .sql script, and then opens the copy. Key,
 * Rekey, Connection and LastInsertRowId work on that open handle until Close.
 */
using System;
using System.IO;
using Community.CsharpSqlite;

namespace Cross.SQLite {
    public class SingleDatabaseSQLiteManager : UnityEngine.MonoBehaviour {
        /// <summary>
        /// データベースファイルの拡張子
        /// </summary>
        public const string DatabeseFileUnit = ".db";

        /// <summary>
        /// データベース
        /// </summary>
        public UnityEngine.Object databaseFile;

        /// <summary>
        /// 上書きするか？
        /// </summary>
        public bool overwriteIfExists;

        private static SingleDatabaseSQLiteManager instance = null;
        private string databaseFilePath;

        private Sqlite3.sqlite3 db;

        private SingleDatabaseSQLiteManager() { }

        public static SingleDatabaseSQLiteManager Instance {
            get {
                if (instance == null) {
                    // Reuses a scene GameObject with this exact name before creating one, then
                    // reuses or adds the component on it.
                    UnityEngine.GameObject gameObject = UnityEngine.GameObject.Find("SingleDatabaseSQLiteManager");
                    if (gameObject == null) {
                        gameObject = new UnityEngine.GameObject("SingleDatabaseSQLiteManager");
                    }

                    instance = gameObject.GetComponent<SingleDatabaseSQLiteManager>();
                    if (instance == null) {
                        instance = gameObject.AddComponent<SingleDatabaseSQLiteManager>();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Keeps the GameObject, and with it the open connection, across scene loads.
        /// </summary>
        private void Start() {
            // シーンをまたいでもこのGameObjectは消えないようにする
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }

        public void Open(string filename) {
            // A second Open without a Close throws instead of replacing the handle.
            if (db != null) { throw new Exception("Error database already open!"); }
            if(databaseFile == null) {
                // Without databaseFile, only a log is written and db stays null.
                UnityEngine.Debug.Log("データベースが設定されていません。");
                return;
            }

            // _database(.db)がなければ、sqlite3.openで、エラーなのでコピーしておく（永続的フォルダにコピー）
            var path = UnityEngine.Application.streamingAssetsPath + "/" + databaseFile.name + DatabeseFileUnit;
            // Only databaseFile.name decides the file; the filename parameter appears only in the
            // error message. For an asset named game, StreamingAssets/game.db is copied to
            // persistentDataPath/game.db.
            var copyPath = UnityEngine.Application.persistentDataPath + "/" + databaseFile.name + DatabeseFileUnit;

            var hasDB = File.Exists(copyPath);
            // Copies when no copy exists, or every time when overwriteIfExists is set, which
            // replaces any changes saved in the copy.
            if (!hasDB || (hasDB && overwriteIfExists)) {
                // Without a .db source, Path.ChangeExtension turns game.db into game.sql, and that
                // script builds the copy.
                if (File.Exists(path)) {
                    File.Copy(path, copyPath, true);
                } else {
                    // .dbが無ければ同じ名前の.sql(スキーマとデータ)から作る
                    CreateFromSql(Path.ChangeExtension(path, ".sql"), copyPath);
                }
            }

            // Open Database
            if (Sqlite3.sqlite3_open(copyPath, out db) != Sqlite3.SQLITE_OK) {
                // Clearing db lets a later Open try again instead of throwing "already open".
                db = null;
                throw new IOException("Error with opening database " + filename + " !");
            }
        }

        private static void CreateFromSql(string sqlPath, string copyPath) {
            // Starts from no file, so the script runs against a fresh database.
            File.Delete(copyPath);
            Sqlite3.sqlite3 work;
            int result = Sqlite3.sqlite3_open(copyPath, out work);
            if (result == Sqlite3.SQLITE_OK) {
                result = Sqlite3.sqlite3_exec(work, File.ReadAllText(sqlPath), 0, 0, 0);
            }
            // Closed whether or not the script succeeded. On failure, the partial file is deleted
            // before throwing.
            Sqlite3.sqlite3_close(work);
            if (result != Sqlite3.SQLITE_OK) {
                File.Delete(copyPath);
                throw new IOException("Error with creating database from " + sqlPath + " !");
            }
        }

        public void Key(string hexkey) {
            // Uses the current db handle, so call this after Open. The key length passed is the
            // string length.
            Sqlite3.sqlite3_key(db, hexkey, hexkey.Length);
        }

        public void Rekey(string hexkey) {
            Sqlite3.sqlite3_rekey(db, hexkey, hexkey.Length);
        }

        public Sqlite3.sqlite3 Connection() {
            // Null before Open, after a failed Open and after Close.
            return db;
        }

        public long LastInsertRowId() {
            if (db == null) { throw new Exception("Error database not ready!"); }
            return Sqlite3.sqlite3_last_insert_rowid(db);
        }

        public void Close() {
            // After the first call clears db, further calls do nothing.
            if (db != null) {
                Sqlite3.sqlite3_close(db);
                db = null;
            }
        }
    }
}
