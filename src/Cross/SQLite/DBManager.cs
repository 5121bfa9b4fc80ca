/*
 * Runs SQL against the database opened by a SingleDatabaseSQLiteManager; the constructor opens it
 * from the database file name plus its file unit suffix. Every call prepares the statement, binds
 * args in order to the ? placeholders and finalizes the statement. Execute expects the statement
 * to finish in a single step, while Query reads each row into a new T. BeginTransaction and Commit
 * are plain statements run through Execute, so the caller must pair them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Community.CsharpSqlite;

namespace Cross.SQLite {
    /// <summary>
    /// SingleDatabaseSQLiteManagerで開いたデータベースにSQLを投げる
    /// 値は?のパラメータで渡し、結果の列は同じ名前のフィールドに入れる
    /// </summary>
    public class DBManager {
        private SingleDatabaseSQLiteManager manager;

        public DBManager(SingleDatabaseSQLiteManager manager) {
            this.manager = manager;
            manager.Open(manager.databaseFile.name + SingleDatabaseSQLiteManager.DatabeseFileUnit);
        }

        public void BeginTransaction() {
            Execute("BEGIN TRANSACTION");
        }

        public void Commit() {
            Execute("COMMIT");
        }

        public long LastInsertRowId() {
            return manager.LastInsertRowId();
        }

        /// <summary>
        /// Any result other than SQLITE_DONE throws with the connection's error message and the
        /// SQL, so a statement that returns rows, such as a SELECT, fails here and belongs in
        /// Query.
        /// </summary>
        public void Execute(string sql, params object[] args) {
            Sqlite3.Vdbe stmt = Prepare(sql, args);
            int result = Sqlite3.sqlite3_step(stmt);
            Sqlite3.sqlite3_finalize(stmt);
            if (result != Sqlite3.SQLITE_DONE) {
                throw new Exception(Sqlite3.sqlite3_errmsg(manager.Connection()) + " : " + sql);
            }
        }

        public List<T> Query<T>(string sql, params object[] args) where T : new() {
            List<T> list = new List<T>();
            Sqlite3.Vdbe stmt = Prepare(sql, args);
            while (Sqlite3.sqlite3_step(stmt) == Sqlite3.SQLITE_ROW) {
                T row = new T();
                for (int i = 0, il = Sqlite3.sqlite3_column_count(stmt); i < il; i++) {
                    // A column fills the public field with exactly its name and is skipped if no
                    // such field exists; int fields read the column as an integer, and every other
                    // field gets the column text.
                    FieldInfo field = typeof(T).GetField(Sqlite3.sqlite3_column_name(stmt, i));
                    if (field == null) {
                        continue;
                    }
                    if (field.FieldType == typeof(int)) {
                        field.SetValue(row, Sqlite3.sqlite3_column_int(stmt, i));
                    }
                    else {
                        field.SetValue(row, Sqlite3.sqlite3_column_text(stmt, i));
                    }
                }
                list.Add(row);
            }
            Sqlite3.sqlite3_finalize(stmt);
            return list;
        }

        private Sqlite3.Vdbe Prepare(string sql, object[] args) {
            Sqlite3.Vdbe stmt = null;
            if (Sqlite3.sqlite3_prepare_v2(manager.Connection(), sql, -1, ref stmt, 0) != Sqlite3.SQLITE_OK) {
                throw new Exception(Sqlite3.sqlite3_errmsg(manager.Connection()) + " : " + sql);
            }
            // SQLite parameters are numbered from 1, so args[0] binds to the first ?; an int binds
            // as an integer, and anything else is cast to string, which throws for other types.
            for (int i = 0, il = args.Length; i < il; i++) {
                if (args[i] is int) {
                    Sqlite3.sqlite3_bind_int(stmt, i + 1, (int)args[i]);
                }
                else {
                    Sqlite3.sqlite3_bind_text(stmt, i + 1, (string)args[i], -1, null);
                }
            }
            return stmt;
        }
    }
}
