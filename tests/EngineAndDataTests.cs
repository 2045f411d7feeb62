using System.Linq;
using UnityEngine;
using VelterexApi.DatabaseStrategy;
using Xunit;

/// <summary>The game's own scripts over engine frames, and its SQLite layer through the models.</summary>
public class EngineAndDataTests
{
	[Fact]
	public void CoroutineAndInvokeRunOverFrames()
	{
		Engine.Reset(Play.NewData());
		Engine.FixedDelta = 0.25f;
		try {
			var fx = new GameObject("heartAnimation");
			GameObject star = new GameObject("YellowStar");
			star.transform.parent = fx.transform;
			fx.AddComponent<IncreaseLoveAnimationController>();
			new GameObject("BGMManager").AddComponent<BGMManager>();
			AudioSource drama = BGMManager.bgmManager.SEAnimationDrama = BGMManager.bgmManager.gameObject.AddComponent<AudioSource>();
			drama.clip = new AudioClip();
			drama.Play();
			BGMManager.bgmManager.PlaySEAnimationDrama();
			for (int i = 0; i < 10; i++) Engine.Frame();
			// 2.5 s: the star turns (a full turn takes 3 s), the drama sound still plays.
			Assert.True(star.transform.eulerAngles.z > 200 && star.transform.eulerAngles.z < 330);
			Assert.True(drama.isPlaying && fx != null);
			for (int i = 0; i < 10; i++) Engine.Frame();
			// 5 s: Invoke stopped the sound at 3 s, the coroutine removed the effect at 4 s.
			Assert.False(drama.isPlaying);
			Assert.True(fx == null);
		} finally { Engine.FixedDelta = 0; }
	}

	static SQLiteQuery NewDB(bool master, string create)
	{
		Engine.Reset(Play.NewData());
		SQLiteQuery db = master ? ILocalData.MasterDBQuery() : ILocalData.UserDBQuery();
		db.excuteNonQuery(create);
		return db;
	}

	[Fact]
	public void GetTableMapsRowsInItsThreeForms()
	{
		// No description, effect or date columns; an extra column the model lacks.
		SQLiteQuery db = NewDB(true, "CREATE TABLE mt_items (item_id TEXT, item_kind INT, item_name TEXT, ratio REAL, extra TEXT)");
		db.excuteNonQuery("INSERT INTO mt_items VALUES ('IT01', 1, 'heal', 0.5, 'x'), ('IT02', 2, 'heart', 1.5, 'y')");
		var all = db.GetTable<MT_ITEMS>(MT_ITEMS.table_name, db.NameDB);
		Assert.Equal(new[] { "IT01 1 heal 0.5", "IT02 2 heart 1.5" }, all.Select(i => i.item_id + " " + i.item_kind + " " + i.item_name + " " + i.ratio));
		Assert.True(all[0].description == null && all[0].effect == 0);
		Assert.Equal("heart", db.GetTable<MT_ITEMS>("mt_items", "item_kind = 2", "").Single().item_name);
		Assert.Equal(1, db.GetTable<MT_ITEMS>("mt_items", "item_id", "IT01", "").item_kind);
		Assert.Null(db.GetTable<MT_ITEMS>("mt_items", "item_id", "IT09", ""));
	}

	[Fact]
	public void ModelsInsertAndUpdateTheirRow()
	{
		SQLiteQuery db = NewDB(false, "CREATE TABLE tr_user_items (id INTEGER PRIMARY KEY, user_id INT, item_id TEXT, quantity INT, act_flg INT, create_date TEXT, updated_date TEXT)");
		new TR_USER_ITEMS { user_id = 7, item_id = "IT01", quantity = 2 }.insert();
		new TR_USER_ITEMS { user_id = 7, item_id = "IT02", quantity = 4 }.insert();
		TR_USER_ITEMS row = db.GetTable<TR_USER_ITEMS>("tr_user_items", "item_id", "IT02", "");
		Assert.Equal(2, row.id);
		row.act_flg = 1;
		row.update("quantity", 5);
		System.Func<string> rows = () => string.Join(" ", db.GetTable<TR_USER_ITEMS>("tr_user_items", "").Select(r => r.id + ":" + r.item_id + "," + r.quantity + "," + r.act_flg));
		// Only the named column of this row is written.
		Assert.Equal("1:IT01,2,0 2:IT02,5,0", rows());
		row.update();
		Assert.Equal("1:IT01,2,0 2:IT02,4,1", rows());
	}
}
