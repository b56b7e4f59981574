// Stand-in for the Unity SQLite plugin's DataTable (native plugin not available here): the rows of one query.
using System.Collections.Generic;

public class DataTable
{
	public List<DataRow> Rows { get; private set; }

	internal DataTable()
	{
		Rows = new List<DataRow>();
	}
}
