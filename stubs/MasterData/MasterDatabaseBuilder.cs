// Tooling beside the stand-ins (not game code): builds the SQLite master file (mst.7th) that the game reads through
// SqliteDatabase, from the schema that ships with the game (src/Master/schema.sql) and seed rows in CSV files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

public static class MasterDatabaseBuilder
{
	// Creates dbPath anew: runs the CREATE TABLE statements of schemaSqlPath, then inserts the rows of each
	// <table>.csv in seedDirectory (none when it is null or missing).
	public static void Build(string schemaSqlPath, string dbPath, string seedDirectory = null)
	{
		string dir = Path.GetDirectoryName(Path.GetFullPath(dbPath));
		Directory.CreateDirectory(dir);
		if (File.Exists(dbPath))
		{
			File.Delete(dbPath);
		}
		using (var connection = open(dbPath))
		using (var command = connection.CreateCommand())
		{
			command.CommandText = File.ReadAllText(schemaSqlPath);
			command.ExecuteNonQuery();
		}
		if (seedDirectory == null || !Directory.Exists(seedDirectory))
		{
			return;
		}
		foreach (string csv in Directory.GetFiles(seedDirectory, "*.csv").OrderBy(f => f, StringComparer.Ordinal))
		{
			List<string[]> lines = ReadCsv(File.ReadAllText(csv));
			if (lines.Count == 0)
			{
				continue;
			}
			Insert(dbPath, Path.GetFileNameWithoutExtension(csv), lines[0], lines.Skip(1));
		}
	}

	// Inserts rows (values in the order of columns) into a table of the file. Values go in as parameters; a
	// string is stored by the column's type (INTEGER/REAL columns take "12" as a number), and an empty string
	// in an INTEGER or REAL column is stored as 0. An unknown table or column throws.
	public static void Insert(string dbPath, string table, IList<string> columns, IEnumerable<object[]> rows)
	{
		using (var connection = open(dbPath))
		{
			Dictionary<string, string> types = columnTypes(connection, table);
			if (types.Count == 0)
			{
				throw new InvalidDataException("master: no table " + table + " in the schema");
			}
			foreach (string column in columns)
			{
				if (!types.ContainsKey(column))
				{
					throw new InvalidDataException("master: no column " + column + " in " + table);
				}
			}
			using (var transaction = connection.BeginTransaction())
			using (var command = connection.CreateCommand())
			{
				command.Transaction = transaction;
				command.CommandText = "INSERT INTO " + quote(table) + " (" + string.Join(", ", columns.Select(quote)) + ") VALUES ("
					+ string.Join(", ", columns.Select((c, i) => "$v" + i)) + ")";
				foreach (object[] row in rows)
				{
					if (row.Length != columns.Count)
					{
						throw new InvalidDataException("master: " + table + " row has " + row.Length + " values for " + columns.Count + " columns");
					}
					command.Parameters.Clear();
					for (int i = 0; i < row.Length; i++)
					{
						object value = row[i];
						if (value is string s && s.Length == 0 && types[columns[i]] != "TEXT")
						{
							value = 0;
						}
						command.Parameters.AddWithValue("$v" + i, value ?? DBNull.Value);
					}
					command.ExecuteNonQuery();
				}
				transaction.Commit();
			}
		}
	}

	// Comma-separated lines; a field in double quotes may hold commas, line breaks and doubled quotes.
	static List<string[]> ReadCsv(string text)
	{
		var lines = new List<string[]>();
		var fields = new List<string>();
		var field = new StringBuilder();
		bool quoted = false;
		bool any = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
				{
					field.Append('"');
					i++;
				}
				else if (c == '"')
				{
					quoted = false;
				}
				else
				{
					field.Append(c);
				}
				continue;
			}
			switch (c)
			{
				case '"':
					quoted = true;
					any = true;
					break;
				case ',':
					fields.Add(field.ToString());
					field.Clear();
					any = true;
					break;
				case '\r':
					break;
				case '\n':
					if (any || field.Length > 0)
					{
						fields.Add(field.ToString());
						lines.Add(fields.ToArray());
					}
					fields.Clear();
					field.Clear();
					any = false;
					break;
				default:
					field.Append(c);
					any = true;
					break;
			}
		}
		if (any || field.Length > 0)
		{
			fields.Add(field.ToString());
			lines.Add(fields.ToArray());
		}
		return lines;
	}

	static SqliteConnection open(string dbPath)
	{
		var builder = new SqliteConnectionStringBuilder { DataSource = dbPath, Pooling = false };
		var connection = new SqliteConnection(builder.ToString());
		connection.Open();
		return connection;
	}

	// Column name -> declared type (INTEGER, REAL, TEXT) of a table; empty when there is no such table.
	static Dictionary<string, string> columnTypes(SqliteConnection connection, string table)
	{
		var types = new Dictionary<string, string>();
		using (var command = connection.CreateCommand())
		{
			command.CommandText = "SELECT name, type FROM pragma_table_info($table)";
			command.Parameters.AddWithValue("$table", table);
			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					types[reader.GetString(0)] = reader.GetString(1).ToUpperInvariant();
				}
			}
		}
		return types;
	}

	static string quote(string name)
	{
		return "\"" + name.Replace("\"", "\"\"") + "\"";
	}
}
