// Stands in for Community.CsharpSqlite (C#-SQLite): the calls the game's data layer makes, run on SQLitePCLRaw.
using SQLitePCL;

namespace Community.CsharpSqlite
{
	public partial class Sqlite3
	{
		public const int SQLITE_OK = 0;
		public const int SQLITE_ROW = 100;
		public const int SQLITE_DONE = 101;

		public delegate void dxDel(ref string pDelArg);

		public class sqlite3
		{
			internal SQLitePCL.sqlite3 handle;
		}

		public class Vdbe
		{
			internal sqlite3_stmt stmt;
		}

		static Sqlite3()
		{
			Batteries_V2.Init();
		}

		public static int sqlite3_open(string zFilename, out sqlite3 ppDb)
		{
			ppDb = new sqlite3();
			return raw.sqlite3_open(zFilename, out ppDb.handle);
		}

		public static int sqlite3_close(sqlite3 db)
		{
			return raw.sqlite3_close_v2(db.handle);
		}

		// SQLitePCLRaw's e_sqlite3 has no encryption: the key is not applied.
		public static int sqlite3_key(sqlite3 db, string pKey, int nKey)
		{
			UnityEngine.Debug.Log("sqlite3_key: encryption is not available, the database stays plain");
			return SQLITE_OK;
		}

		public static int sqlite3_rekey(sqlite3 db, string pKey, int nKey)
		{
			UnityEngine.Debug.Log("sqlite3_rekey: encryption is not available, the database stays plain");
			return SQLITE_OK;
		}

		public static long sqlite3_last_insert_rowid(sqlite3 db)
		{
			return raw.sqlite3_last_insert_rowid(db.handle);
		}

		public static string sqlite3_errmsg(sqlite3 db)
		{
			return raw.sqlite3_errmsg(db.handle).utf8_to_string();
		}

		public static int sqlite3_exec(sqlite3 db, string zSql, int NoCallback, int NoArgs, int NoErrors)
		{
			return raw.sqlite3_exec(db.handle, zSql);
		}

		/// <summary>
		/// nBytes and the last argument are not read: the whole zSql is compiled, whereas SQLite
		/// reads at most nBytes bytes when nBytes is not negative.
		/// </summary>
		public static int sqlite3_prepare_v2(sqlite3 db, string zSql, int nBytes, ref Vdbe ppStmt, int dummy)
		{
			ppStmt = new Vdbe();
			return raw.sqlite3_prepare_v2(db.handle, zSql, out ppStmt.stmt);
		}

		public static int sqlite3_bind_int(Vdbe pStmt, int i, int iValue)
		{
			return raw.sqlite3_bind_int(pStmt.stmt, i, iValue);
		}

		/// <summary>
		/// nData and xDel are not read and the whole zData is bound; SQLite binds only nData bytes
		/// when nData is not negative.
		/// </summary>
		public static int sqlite3_bind_text(Vdbe pStmt, int i, string zData, int nData, dxDel xDel)
		{
			if (zData == null)
			{
				return raw.sqlite3_bind_null(pStmt.stmt, i);
			}
			return raw.sqlite3_bind_text(pStmt.stmt, i, zData);
		}

		public static int sqlite3_step(Vdbe pStmt)
		{
			return raw.sqlite3_step(pStmt.stmt);
		}

		public static int sqlite3_column_count(Vdbe pStmt)
		{
			return raw.sqlite3_column_count(pStmt.stmt);
		}

		public static string sqlite3_column_name(Vdbe pStmt, int N)
		{
			return raw.sqlite3_column_name(pStmt.stmt, N).utf8_to_string();
		}

		public static int sqlite3_column_int(Vdbe pStmt, int i)
		{
			return raw.sqlite3_column_int(pStmt.stmt, i);
		}

		public static string sqlite3_column_text(Vdbe pStmt, int i)
		{
			return raw.sqlite3_column_text(pStmt.stmt, i).utf8_to_string();
		}

		public static int sqlite3_finalize(Vdbe pStmt)
		{
			return raw.sqlite3_finalize(pStmt.stmt);
		}
	}
}
