// Stand-in for the Unity SQLite plugin's SqliteDatabase (native plugin not available here): opens a real SQLite file through Microsoft.Data.Sqlite.
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using SQLitePCL;
using UnityEngine;

public class SqliteDatabase
{
	const int SQLITE_DBCONFIG_DQS_DML = 1013;
	const int SQLITE_DBCONFIG_DQS_DDL = 1014;
	static readonly object copyLock = new object();
	readonly string dbName;

	// A relative name lives under Application.persistentDataPath; a missing file is first copied from
	// Application.streamingAssetsPath. The path is resolved at each query, so the host may set those folders later.
	public SqliteDatabase(string dbName)
	{
		this.dbName = dbName;
	}

	public DataTable ExecuteQuery(string query)
	{
		using (var connection = open())
		using (var command = connection.CreateCommand())
		{
			command.CommandText = query;
			using (var reader = command.ExecuteReader())
			{
				var columns = new string[reader.FieldCount];
				for (int i = 0; i < columns.Length; i++)
				{
					columns[i] = reader.GetName(i);
				}
				var table = new DataTable();
				while (reader.Read())
				{
					var row = new DataRow();
					for (int i = 0; i < columns.Length; i++)
					{
						row.Set(columns[i], toValue(reader.GetValue(i)));
					}
					table.Rows.Add(row);
				}
				return table;
			}
		}
	}

	// args[0], args[1]... bind to the numbered placeholders ?1, ?2... of the query.
	public void ExecuteNonQuery(string query, params object[] args)
	{
		using (var connection = open())
		using (var command = connection.CreateCommand())
		{
			command.CommandText = query;
			if (args != null)
			{
				for (int i = 0; i < args.Length; i++)
				{
					command.Parameters.Add(new SqliteParameter("?" + (i + 1), args[i] ?? DBNull.Value));
				}
			}
			command.ExecuteNonQuery();
		}
	}

	string path
	{
		get
		{
			if (Path.IsPathRooted(dbName))
			{
				return dbName;
			}
			return Path.Combine(Application.persistentDataPath ?? string.Empty, dbName);
		}
	}

	SqliteConnection open()
	{
		string file = path;
		lock (copyLock)
		{
			if (!File.Exists(file) && !Path.IsPathRooted(dbName))
			{
				string shipped = Path.Combine(Application.streamingAssetsPath ?? string.Empty, dbName);
				if (File.Exists(shipped))
				{
					string dir = Path.GetDirectoryName(Path.GetFullPath(file));
					Directory.CreateDirectory(dir);
					File.Copy(shipped, file);
				}
			}
		}
		// No pooling: the file is let go after each call, so a download may replace it.
		var builder = new SqliteConnectionStringBuilder { DataSource = file, Pooling = false };
		var connection = new SqliteConnection(builder.ToString());
		connection.Open();
		// The callers write string literals in double quotes (name = "mcard"), which SQLite reads as strings
		// only with this setting on; the bundled library has it off.
		int result;
		raw.sqlite3_db_config(connection.Handle, SQLITE_DBCONFIG_DQS_DML, 1, out result);
		raw.sqlite3_db_config(connection.Handle, SQLITE_DBCONFIG_DQS_DDL, 1, out result);
		return connection;
	}

	// The callers map columns onto int, float and string properties.
	static object toValue(object value)
	{
		if (value is DBNull)
		{
			return null;
		}
		if (value is long l)
		{
			if (l >= int.MinValue && l <= int.MaxValue)
			{
				return (int)l;
			}
			return l;
		}
		if (value is double d)
		{
			return (float)d;
		}
		return value;
	}
}
