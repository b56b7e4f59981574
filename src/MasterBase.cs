/*
 * Base for master-data rows read from the SQLite connection. Each derived type T maps to one
 * table, is filled by reflection, and kept in its own static cache. Find and FindAll load the
 * cache on first use; ClearCache drops it so the next call rereads the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Donuts;

public abstract class MasterBase<T> where T : MasterBase<T>
{
    /// <summary>
    /// Static per closed type, so every T has its own list; null means not yet loaded.
    /// </summary>
    protected static List<T> cache;

    protected MasterBase()
    {
    }

    static string tableName
    {
        get
        {
            return "m" + typeof(T).Name.Replace("Master", string.Empty).CamelToSnake();
        }
    }

    public static bool HasTable()
    {
        string sql = "SELECT * FROM sqlite_master WHERE name = \""+ tableName + "\"";
        var itr = MasterConnector.Connection.ExecuteQuery(sql).Rows.GetEnumerator();
        return itr.MoveNext();
    }

    public static List<T> Load()
    {
        if(cache == null)
        {
			cache = loadTable(tableName);
        }
        return cache;
    }

    protected static List<T> loadTable(string tableName)
    {
        SqliteDatabase database = MasterConnector.Connection;

        return MasterBase<T>.loadTable(database, tableName);
    }

    protected static List<T> loadTable(SqliteDatabase con, string tableName)
    {
        Type type = typeof(T);

        string sqlString = "SELECT * FROM " + tableName;

        List<T> masters = new List<T>();
        foreach (DataRow dr in con.ExecuteQuery(sqlString).Rows)
        {
            var instance = (T)Activator.CreateInstance(type);
            foreach (var item in type.GetProperties().Where(p => p.CanWrite))
            {
                // Column name: CamelToSnake of the property name, first character dropped, with
                // "_i_d" replaced by "ID".
                string dbName = item.Name.CamelToSnake().Substring(1);
                dbName = dbName.Replace("_i_d", "ID");
                item.SetValue(instance, dr[dbName], null);
            }
            masters.Add(instance);
        }
        return masters;
    }

    public static T Find(Func<T, bool> condition)
    {
        return MasterBase<T>.Load().FirstOrDefault(condition);
    }

    public static List<T> FindAll(Func<T, bool> condition)
    {
        return MasterBase<T>.Load().Where(condition).ToList();
    }

    public static void ClearCache()
    {
		cache = null;
	}

    /// <summary>
    /// Parses "1,2,3" into {1, 2, 3}. Null or empty gives an empty array; a non-numeric entry makes
    /// int.Parse throw.
    /// </summary>
    protected int[] getIntArrayFromString(string idsString)
    {
        if (string.IsNullOrEmpty(idsString))
        {
            return new int[0];
        }
        else
        {
            return idsString.Split(',').Select(id => int.Parse(id)).ToArray();
        }
    }

}
