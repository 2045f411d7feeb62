using System.IO;
using UnityEngine;
using VelterexApi.DatabaseStrategy;

/// <summary>
/// The two local databases under persistentDataPath: master tables (mt_*) and user tables (tr_*).
/// </summary>
public static class ILocalData
{
	static SQLiteQuery master, user;

	public static SQLiteQuery MasterDBQuery ()
	{
		return Get(ref master, "master.sqlite");
	}

	public static SQLiteQuery UserDBQuery ()
	{
		return Get(ref user, "user.sqlite");
	}

	// A new query object when persistentDataPath changed (a new data folder).
	static SQLiteQuery Get (ref SQLiteQuery db, string name)
	{
		string path = Path.Combine(Application.persistentDataPath, name);
		if (db == null || db.Path != path) {
			if (db != null)
				db.Close();
			db = new SQLiteQuery(path);
		}
		return db;
	}
}
