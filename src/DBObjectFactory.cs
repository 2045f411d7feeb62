using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VelterexApi.DatabaseStrategy;

/// <summary>
/// Base of the MT_*/TR_* models. Columns are the [UsableProperty] properties, the first one is the
/// key, and the table is the model's table_name (mt_* in the master DB, the rest in the user DB).
/// </summary>
public class DBObjectFactory<T>
{
	public void Initialize (DataRow row)
	{
		SQLiteQuery.Fill(this, row);
	}

	/// <summary>Fills this object from the first row matching where; no row leaves it as is.</summary>
	public void load (SQLiteQuery db, string nameDB, string table, string where, bool flag)
	{
		DataTable result = db.excuteQuery("SELECT * FROM " + table + " WHERE " + where + " LIMIT 1");
		if (result.Rows.Count > 0)
			Initialize(result.Rows[0]);
	}

	/// <summary>Inserts this object; a key still 0 is left for SQLite to assign.</summary>
	public void insert ()
	{
		List<PropertyInfo> props = SQLiteQuery.Props(GetType());
		if (Equals(props[0].GetValue(this), 0))
			props.RemoveAt(0);
		DB().excuteNonQuery("INSERT INTO " + Table() + " (" + string.Join(",", props.Select(p => p.Name))
			+ ") VALUES (" + string.Join(",", props.Select((p, i) => "@p" + i)) + ")",
			props.Select(p => p.GetValue(this)).ToArray());
	}

	/// <summary>No arguments: writes every column of this row. Else ("column", value, ...) pairs.</summary>
	public void update (params object[] pairs)
	{
		List<PropertyInfo> props = SQLiteQuery.Props(GetType());
		List<string> columns = new List<string>();
		List<object> values = new List<object>();
		if (pairs.Length == 0) {
			foreach (PropertyInfo p in props.Skip(1)) {
				columns.Add(p.Name);
				values.Add(p.GetValue(this));
			}
		} else {
			for (int i = 0; i + 1 < pairs.Length; i += 2) {
				columns.Add((string)pairs[i]);
				values.Add(pairs[i + 1]);
			}
		}
		values.Add(props[0].GetValue(this));
		DB().excuteNonQuery("UPDATE " + Table() + " SET " + string.Join(",", columns.Select((c, i) => c + "=@p" + i))
			+ " WHERE " + props[0].Name + "=@p" + columns.Count, values.ToArray());
	}

	string Table ()
	{
		return (string)GetType().GetField("table_name", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
	}

	SQLiteQuery DB ()
	{
		return Table().StartsWith("mt_") ? ILocalData.MasterDBQuery() : ILocalData.UserDBQuery();
	}
}
