using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace VelterexApi.DatabaseStrategy
{
	/// <summary>
	/// One local SQLite file. The connection stays open between calls and is closed (no pooling)
	/// before the file is replaced.
	/// </summary>
	public class SQLiteQuery
	{
		SqliteConnection conn;

		public SQLiteQuery (string path)
		{
			Path = path;
		}

		public string Path { get; private set; }

		public string NameDB { get { return System.IO.Path.GetFileName(Path); } }

		SqliteConnection Conn {
			get {
				if (conn == null) {
					conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path, Pooling = false }.ToString());
					conn.Open();
				}
				return conn;
			}
		}

		SqliteCommand Command (string sql, object[] args)
		{
			SqliteCommand cmd = Conn.CreateCommand();
			cmd.CommandText = sql;
			for (int i = 0; i < args.Length; i++)
				cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
			return cmd;
		}

		/// <summary>Runs a SELECT; values are bound to @p0, @p1 ...; NULL reads as null.</summary>
		public DataTable excuteQuery (string sql, params object[] args)
		{
			DataTable table = new DataTable();
			using (SqliteCommand cmd = Command(sql, args))
			using (SqliteDataReader reader = cmd.ExecuteReader()) {
				for (int i = 0; i < reader.FieldCount; i++)
					table.Columns.Add(reader.GetName(i));
				while (reader.Read()) {
					object[] values = new object[reader.FieldCount];
					reader.GetValues(values);
					for (int i = 0; i < values.Length; i++)
						if (values[i] is DBNull) values[i] = null;
					table.AddRow(values);
				}
			}
			return table;
		}

		/// <summary>True when the statement changed a row.</summary>
		public bool excuteNonQuery (string sql, params object[] args)
		{
			using (SqliteCommand cmd = Command(sql, args))
				return cmd.ExecuteNonQuery() > 0;
		}

		public List<T> GetTable<T> (string table, string nameDB) where T : new()
		{
			return Map<T>(excuteQuery("SELECT * FROM " + table));
		}

		public List<T> GetTable<T> (string table, string where, string nameDB) where T : new()
		{
			return Map<T>(excuteQuery("SELECT * FROM " + table + " WHERE " + where));
		}

		/// <summary>The first row whose column equals value, or null.</summary>
		public T GetTable<T> (string table, string column, object value, string nameDB = "") where T : class, new()
		{
			return Map<T>(excuteQuery("SELECT * FROM " + table + " WHERE " + column + " = @p0 LIMIT 1", value)).FirstOrDefault();
		}

		public List<T> GetTableStory<T> (string table, string nameDB) where T : new()
		{
			return GetTable<T>(table, nameDB);
		}

		/// <summary>Puts a downloaded SQLite file in place of this DB; the next call opens it.</summary>
		public void saveDB (byte[] data)
		{
			Close();
			File.WriteAllBytes(Path, data);
		}

		/// <summary>The download failed: keep the last good copy on disk and open it afresh.</summary>
		public void cloneDB ()
		{
			Close();
		}

		internal void Close ()
		{
			if (conn != null) {
				conn.Dispose();
				conn = null;
			}
		}

		static List<T> Map<T> (DataTable table) where T : new()
		{
			List<T> list = new List<T>();
			foreach (DataRow row in table.Rows) {
				T item = new T();
				Fill(item, row);
				list.Add(item);
			}
			return list;
		}

		/// <summary>The [UsableProperty] properties of a model, in declaration order.</summary>
		internal static List<PropertyInfo> Props (Type type)
		{
			return type.GetProperties().Where(p => p.IsDefined(typeof(UsableProperty), true)).ToList();
		}

		/// <summary>Copies each column into the property of the same name; missing or NULL columns leave it as is.</summary>
		internal static void Fill (object item, DataRow row)
		{
			foreach (PropertyInfo p in Props(item.GetType())) {
				object value = row[p.Name];
				if (value != null)
					p.SetValue(item, Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture));
			}
		}
	}
}
