// Stand-in for the Unity SQLite plugin's DataRow (native plugin not available here): one row's values by column name.
using System.Collections.Generic;

public class DataRow
{
	readonly Dictionary<string, object> values = new Dictionary<string, object>();

	// A name that is not a column of the query throws KeyNotFoundException.
	public object this[string column]
	{
		get { return values[column]; }
	}

	internal void Set(string column, object value)
	{
		values[column] = value;
	}
}
