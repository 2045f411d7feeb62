// Stand-in for the game server: answers the client's API calls on 127.0.0.1 from its own SQLite state.
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

int port = GameServerHost.Start(args.Length > 0 ? int.Parse(args[0]) : 0, args.Length > 1 ? args[1] : null);
Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
var quit = new ManualResetEvent(false);
Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
quit.WaitOne();
GameServerHost.Stop();

/// <summary>
/// The server, for the console program and for hosts that run it in their own process.
/// Routes are "<controller>/<action>" (the last two path segments, any case) and files under "/resource/".
/// </summary>
public static class GameServerHost
{
	const string F = "yyyy-MM-dd HH:mm:ss";
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	static readonly object gate = new object();
	static HttpListener listener;
	static SqliteConnection db;
	static string dir, seed, stamp;
	static string Here => Path.GetDirectoryName(typeof(GameServerHost).Assembly.Location) is string d && d != "" ? d : AppContext.BaseDirectory;
	static string Now => DateTime.Now.ToString(F, Inv);

	/// <summary>Starts listening on http://127.0.0.1:port/ (0 = a free port) and returns the port.</summary>
	public static int Start(int port, string dataDir)
	{
		Stop();
		if (port == 0)
		{
			var t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			port = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
		}
		dir = string.IsNullOrEmpty(dataDir) ? Path.Combine(Path.GetTempPath(), "gameserver-" + Guid.NewGuid().ToString("N")) : dataDir;
		Directory.CreateDirectory(dir);
		seed = File.ReadAllText(Path.Combine(Here, "seed.sql"));
		// One version stamp for master data, zip, resource files and videos: clients older than it download again.
		stamp = Now;
		db = new SqliteConnection("Data Source=" + Path.Combine(dir, "gameserver.db"));
		db.Open();
		if ((long)Scalar("SELECT count(*) FROM sqlite_master WHERE name='tr_users'") == 0)
			Script(db, seed);
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		var l = listener;
		new Thread(() =>
		{
			while (l.IsListening)
			{
				try { var c = l.GetContext(); ThreadPool.QueueUserWorkItem(_ => Serve(c)); }
				catch (Exception) { }
			}
		}) { IsBackground = true }.Start();
		return port;
	}

	public static void Stop()
	{
		lock (gate)
		{
			if (listener != null) listener.Close();
			if (db != null) db.Dispose();
			listener = null;
			db = null;
		}
	}

	static void Serve(HttpListenerContext c)
	{
		byte[] body;
		int code = 200;
		string type = "text/xml; charset=utf-8";
		try
		{
			string path = c.Request.Url.AbsolutePath.ToLowerInvariant();
			string b = "http://" + (c.Request.Headers["Host"] ?? c.Request.Url.Authority) + "/";
			var form = Form(c.Request);
			object r;
			string[] seg = path.Trim('/').Split('/');
			string route = seg.Length > 1 ? seg[^2] + "/" + seg[^1] : path;
			lock (gate)
				r = path.Contains("/resource/") ? FileBytes(path) : Api(route, form, b);
			if (r is string s)
			{
				body = Encoding.UTF8.GetBytes(s);
				// The binary endpoints' bytes become the client's DB, so a refusal there is an HTTP error.
				if (route.EndsWith("sqlite3")) code = 403;
			}
			else
			{
				body = (byte[])r ?? Encoding.UTF8.GetBytes("not found");
				type = "application/octet-stream";
				if (r == null) code = 404;
			}
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("GameServer: " + e);
			body = Encoding.UTF8.GetBytes(e.Message);
			code = 500;
		}
		try
		{
			c.Response.StatusCode = code;
			c.Response.ContentType = type;
			c.Response.ContentLength64 = body.Length;
			c.Response.OutputStream.Write(body);
			c.Response.Close();
		}
		catch (Exception) { }
	}

	static Dictionary<string, string> Form(HttpListenerRequest r)
	{
		var d = new Dictionary<string, string>();
		string text = new StreamReader(r.InputStream, Encoding.UTF8).ReadToEnd();
		foreach (string part in (r.Url.Query.TrimStart('?') + "&" + text).Split('&'))
		{
			int i = part.IndexOf('=');
			if (i > 0)
				d[WebUtility.UrlDecode(part[..i])] = WebUtility.UrlDecode(part[(i + 1)..]);
		}
		return d;
	}

	static string P(Dictionary<string, string> f, string key) => f.TryGetValue(key, out var v) ? v ?? "" : "";

	#region replies
	static string E(string name, object v) => "<" + name + ">" + SecurityElement.Escape(Convert.ToString(v, Inv)) + "</" + name + ">";

	static string Xml(StatusCode code, string inner = "") =>
		"<?xml version=\"1.0\" encoding=\"UTF-8\"?><response><data>" + E("status_code", (int)code) + inner + "</data></response>";

	static string Results(string inner) => "<results>" + inner + "</results>";
	#endregion

	#region sqlite
	static SqliteCommand Cmd(string sql, object[] a)
	{
		var c = db.CreateCommand();
		c.CommandText = sql;
		for (int i = 0; i < a.Length; i++)
			c.Parameters.AddWithValue("$" + (i + 1), a[i] ?? DBNull.Value);
		return c;
	}

	static int Exec(string sql, params object[] a) { using var c = Cmd(sql, a); return c.ExecuteNonQuery(); }

	static object Scalar(string sql, params object[] a) { using var c = Cmd(sql, a); return c.ExecuteScalar(); }

	static List<Dictionary<string, object>> Rows(string sql, params object[] a)
	{
		var list = new List<Dictionary<string, object>>();
		using var c = Cmd(sql, a);
		using var r = c.ExecuteReader();
		while (r.Read())
		{
			var row = new Dictionary<string, object>();
			for (int i = 0; i < r.FieldCount; i++)
				row[r.GetName(i)] = r.GetValue(i);
			list.Add(row);
		}
		return list;
	}

	static Dictionary<string, object> Row(string sql, params object[] a) => Rows(sql, a).FirstOrDefault();

	static void Script(SqliteConnection con, string sql)
	{
		using var tx = con.BeginTransaction();
		using var c = con.CreateCommand();
		c.Transaction = tx;
		c.CommandText = sql;
		c.ExecuteNonQuery();
		tx.Commit();
	}

	static double Set(string column) => Convert.ToDouble(Scalar("SELECT " + column + " FROM mt_settings WHERE id=1"));

	static long L(object v) => Convert.ToInt64(v);
	#endregion

	#region files
	/// <summary>
	/// A SQLite file holding the master tables and empty user tables, plus the rows of user uid when uid > 0.
	/// Both downloads carry every table, as the client may keep master and user tables in one file.
	/// </summary>
	static byte[] Export(string b, long uid)
	{
		string tmp = Path.Combine(dir, "export-" + Guid.NewGuid().ToString("N") + ".db");
		using (var x = new SqliteConnection("Data Source=" + tmp + ";Pooling=False"))
		{
			x.Open();
			Script(x, seed.Substring(0, seed.IndexOf("-- server only")));
		}
		Exec("ATTACH DATABASE $1 AS x", tmp);
		try
		{
			// The master rows as the server holds them now.
			foreach (var t in Rows("SELECT name FROM x.sqlite_master WHERE name LIKE 'mt%'"))
				Exec("DELETE FROM x." + t["name"] + "; INSERT INTO x." + t["name"] + " SELECT * FROM main." + t["name"]);
			Exec("UPDATE x.mt_story_volums SET sound_link=$1 || sound_link WHERE sound_link<>''", b + "resource/uploads/");
			if (uid > 0)
				foreach (string t in new[] { "tr_users", "tr_user_token", "tr_user_items", "tr_user_stories", "tr_user_volums", "tr_user_history" })
					Exec("INSERT INTO x." + t + " SELECT * FROM main." + t + " WHERE user_id=$1", uid);
		}
		finally { Exec("DETACH DATABASE x"); }
		byte[] bytes = File.ReadAllBytes(tmp);
		File.Delete(tmp);
		return bytes;
	}

	/// <summary>Placeholder art and sound made on request: any png/jpg, wav/ogg/mp3, mp4 name; and the zip.</summary>
	static byte[] FileBytes(string path)
	{
		switch (Path.GetExtension(path))
		{
			case ".zip": return Zip();
			case ".png": case ".jpg": return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
			case ".wav": case ".ogg": case ".mp3": return Wav();
			case ".mp4": case ".mov": return new byte[] { 0, 0, 0, 24, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'i', (byte)'s', (byte)'o', (byte)'m', 0, 0, 2, 0, (byte)'i', (byte)'s', (byte)'o', (byte)'m', (byte)'m', (byte)'p', (byte)'4', (byte)'1' };
		}
		return null;
	}

	/// <summary>Half a second of 16-bit mono silence.</summary>
	static byte[] Wav()
	{
		const int n = 8000;
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		w.Write("RIFF"u8); w.Write(36 + n); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
		w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16); w.Write("data"u8); w.Write(n); w.Write(new byte[n]);
		return ms.ToArray();
	}

	/// <summary>What the client unpacks into its data folder: the voices and the AppMart shop list.</summary>
	static byte[] Zip()
	{
		var ms = new MemoryStream();
		using (var z = new ZipArchive(ms, ZipArchiveMode.Create, true))
		{
			void Add(string name, byte[] data) { using var s = z.CreateEntry(name).Open(); s.Write(data); }
			foreach (var (folder, table) in new[] { ("normal", "mt_serif_normal"), ("character_quizz", "mt_serif_quizz"), ("quizz", "mt_serif_quizz_result") })
				foreach (var r in Rows("SELECT DISTINCT voice FROM " + table + " WHERE voice<>''"))
					Add("voice/serif/" + folder + "/" + r["voice"], Wav());
			string shop = Directory.GetFiles(Here, "shop_items_app_mart.*").FirstOrDefault();
			if (shop != null)
				Add("images/text/shop_items_app_mart.xml", File.ReadAllBytes(shop));
		}
		return ms.ToArray();
	}
	#endregion

	#region user state
	static bool Stale(string t) => !DateTime.TryParseExact(t, F, Inv, DateTimeStyles.None, out var d) || d < DateTime.ParseExact(stamp, F, Inv);

	static Dictionary<string, object> Auth(Dictionary<string, string> f) =>
		!long.TryParse(P(f, "user_id"), out long id) ? null :
		Row("SELECT u.* FROM tr_users u JOIN tr_user_token t ON t.user_id=u.user_id WHERE u.user_id=$1 AND t.token_value=$2 AND t.act_flg=1 AND u.act_flg=1", id, P(f, "token"));

	/// <summary>The story love goes to: "0" or empty means the first one, as the client reads it.</summary>
	static string Story(Dictionary<string, object> u) => u["story_id"] is string s && s != "" && s != "0" ? s : "ST01";

	static double Love(long id, string story) => Convert.ToDouble(Scalar("SELECT love_ratio FROM tr_user_stories WHERE user_id=$1 AND story_id=$2", id, story) ?? 0.0);

	/// <summary>Stores the love of a story and unlocks every volume whose ratio it has reached.</summary>
	static void SetLove(long id, string story, double love)
	{
		if (Exec("UPDATE tr_user_stories SET love_ratio=$3, updated_date=$4 WHERE user_id=$1 AND story_id=$2", id, story, love, Now) == 0)
			Exec("INSERT INTO tr_user_stories(user_id, story_id, love_ratio) VALUES($1, $2, $3)", id, story, love);
		Exec("INSERT INTO tr_user_volums(user_id, volum_id, story_id) SELECT $1, volum_id, story_id FROM mt_story_volums v WHERE story_id=$2 AND ratio<=$3 AND act_flg=1 " +
			"AND NOT EXISTS(SELECT 1 FROM tr_user_volums t WHERE t.user_id=$1 AND t.story_id=v.story_id AND t.volum_id=v.volum_id) ORDER BY ratio", id, story, love);
	}

	static Dictionary<string, object> AddItem(long id, string item, long n)
	{
		if (Exec("UPDATE tr_user_items SET quantity=quantity+$3, updated_date=$4 WHERE user_id=$1 AND item_id=$2", id, item, n, Now) == 0)
			Exec("INSERT INTO tr_user_items(user_id, item_id, quantity) VALUES($1, $2, $3)", id, item, n);
		return Row("SELECT id, quantity FROM tr_user_items WHERE user_id=$1 AND item_id=$2", id, item);
	}

	static string NewToken(long id)
	{
		string token = Guid.NewGuid().ToString("N");
		Exec("DELETE FROM tr_user_token WHERE user_id=$1", id);
		Exec("INSERT INTO tr_user_token(user_id, token_value) VALUES($1, $2)", id, token);
		return token;
	}

	static long Coin(long id) => L(Scalar("SELECT coin FROM tr_users WHERE user_id=$1", id));
	#endregion

	static object Api(string route, Dictionary<string, string> f, string b)
	{
		string login = P(f, "login_id").Trim(), pw = P(f, "password"), dev = P(f, "device_id"), now = Now;
		int.TryParse(P(f, "device_type"), out int devType);
		switch (route)
		{
			case "masters/checkmastertablesmodify":
			{
				string last = P(f, "last_update");
				var res = new StringBuilder();
				// Resource links go out every time: an empty list after an earlier download fails the client's file step.
				foreach (var r in Rows("SELECT 'images/story/' || thumbnail_link AS p FROM mt_story_volums WHERE thumbnail_link<>'' UNION SELECT 'images/event/' || image FROM mt_news_event WHERE image<>''"))
					res.Append(E("link", b + "resource/uploads/" + r["p"]));
				string zip = Stale(P(f, "zip_last_update")) ? E("link", b + "resource/zip/master_data.zip") : "";
				var code = last != "" && !DateTime.TryParseExact(last, F, Inv, DateTimeStyles.None, out _) ? StatusCode.DatimeInvalid
					: Stale(last) ? StatusCode.MTHasChanged : StatusCode.MTNoChanges;
				return Xml(code, E("server_time", now) + E("last_update", stamp) + E("file_last_update", stamp) + E("zip_last_update", stamp) +
					"<results_resource>" + res + "</results_resource><results_zip>" + zip + "</results_zip>");
			}
			case "masters/generatemastertablesforsqlite3":
				return Export(b, 0);
			case "masters/getvideofile":
			{
				string file = P(f, "file_name");
				if (Scalar("SELECT 1 FROM mt_story_volums WHERE movie_link=$1 AND movie_link<>''", file) == null)
					return Xml(StatusCode.DatabaseWasProblem);
				if (!Stale(P(f, "last_change")))
					return Xml(StatusCode.NoNewVideoFile);
				return Xml(StatusCode.Success, E("video_link", b + "resource/uploads/videos/" + Uri.EscapeDataString(file)) + E("server_time", stamp));
			}
			case "users/checkdeviceexist":
			{
				if (dev == "") return Xml(StatusCode.DeviceIDInvalid);
				if (P(f, "device_type") == "") return Xml(StatusCode.DeviceTypeInvalid);
				var u = Row("SELECT user_id, ap FROM tr_users WHERE device_id=$1 AND act_flg=1", dev);
				if (u == null) return Xml(StatusCode.DeviceNotExisted);
				long id = L(u["user_id"]);
				Exec("UPDATE tr_users SET preview_login_date=login_date, login_date=$1 WHERE user_id=$2", now, id);
				string token = Scalar("SELECT token_value FROM tr_user_token WHERE user_id=$1 AND act_flg=1", id) as string ?? NewToken(id);
				return Xml(StatusCode.DeviceExisted, Results(E("user_id", id) + E("token_id", token) + E("new_ap", u["ap"])));
			}
			case "users/register":
			{
				if (login == "") return Xml(StatusCode.LoginIdInvalid);
				if (pw.Length < 4 || !pw.All(char.IsAsciiLetterOrDigit)) return Xml(StatusCode.PasswordInvalid);
				if (dev == "") return Xml(StatusCode.DeviceIDInvalid);
				if (Scalar("SELECT 1 FROM tr_users WHERE login_id=$1", login) != null) return Xml(StatusCode.LoginIDExisted);
				// One user per device: the device leaves its former user.
				Exec("UPDATE tr_users SET device_id='' WHERE device_id=$1", dev);
				// New users start in the first story: the album never offers a set button for it.
				Exec("INSERT INTO tr_users(login_id, password, device_id, ap, coin, device_type, tutorial, story_id, login_date, preview_login_date) VALUES($1, $2, $3, $4, 0, $5, 0, 'ST01', $6, $6)",
					login, pw, dev, (long)Set("ap_max"), devType, now);
				long id = L(Scalar("SELECT last_insert_rowid()"));
				SetLove(id, "ST01", Set("love_default"));
				Exec("INSERT INTO tr_user_items(user_id, item_id, quantity) SELECT $1, item_id, 0 FROM mt_items WHERE act_flg=1 ORDER BY item_id", id);
				return Xml(StatusCode.Success, Results(E("user_id", id) + E("token", NewToken(id))));
			}
			case "users/restoredataofuser":
			{
				var u = Row("SELECT user_id, password FROM tr_users WHERE login_id=$1 AND act_flg=1", login);
				if (u == null) return Xml(StatusCode.LoginNotExist);
				if ((string)u["password"] != pw) return Xml(StatusCode.PasswordIncorrect);
				if (dev == "") return Xml(StatusCode.DeviceIDInvalid);
				long id = L(u["user_id"]);
				Exec("UPDATE tr_users SET device_id='' WHERE device_id=$1", dev);
				Exec("UPDATE tr_users SET device_id=$1, device_type=$2, preview_login_date=login_date, login_date=$3 WHERE user_id=$4", dev, devType, now, id);
				// A new token: the old device is signed out.
				return Xml(StatusCode.Success, Results(E("user_id", id) + E("token", NewToken(id))));
			}
		}

		var user = Auth(f);
		if (user == null)
			return route == "users/updateloveratio" ? Xml(StatusCode.TokenInvalid, E("love_ratio", 0)) : Xml(StatusCode.TokenInvalid);
		long uid = L(user["user_id"]), ap = L(user["ap"]), apMax = (long)Set("ap_max");
		string lastAp = (string)user["last_update_ap"], lastLove = (string)user["last_update_love"];
		switch (route)
		{
			case "masters/generatetransactiontablesforsqlite3":
				return Export(b, uid);
			case "users/getcurrentdatetime":
				return Xml(StatusCode.Success, Results(E("current_date_time_of_sever", now)));
			case "users/updateapfortalk":
			{
				// talk spends AP; time=N asks for N recovery steps, granted as far as the server's own clock allows.
				var t = DateTime.Now;
				bool has = DateTime.TryParseExact(lastAp, F, Inv, DateTimeStyles.None, out var last);
				if (P(f, "talk") != "")
				{
					if (user["story_id"] is not string s || s == "" || s == "0") return Xml(StatusCode.StoryLimit);
					long cost = L(Scalar("SELECT ap FROM mt_ap_talk WHERE character_id=$1 AND act_flg=1", P(f, "character_id")) ?? 1L);
					if (ap < cost) return Xml(StatusCode.APExceed);
					if (ap >= apMax || !has) last = t;
					ap -= cost;
				}
				else if (!has || ap >= apMax)
					last = t;
				else
				{
					long step = (long)Set("time_increase_ap");
					long.TryParse(P(f, "time"), out long n);
					long k = Math.Max(0, Math.Min(n, ((long)(t - last).TotalSeconds + 2) / step));
					ap = Math.Min(apMax, ap + k * (long)Set("ap_increase"));
					last = ap >= apMax ? t : last.AddSeconds(k * step);
				}
				Exec("UPDATE tr_users SET ap=$1, last_update_ap=$2, updated_date=$3 WHERE user_id=$4", ap, last.ToString(F, Inv), now, uid);
				return Xml(StatusCode.Success, Results(E("ap", ap)) + E("last_update_ap", last.ToString(F, Inv)));
			}
			case "users/updateloveratio":
			{
				string story = Story(user);
				double love = Love(uid, story);
				object d = P(f, "serif_type") == "2"
					? Scalar("SELECT love FROM mt_serif_quizz_result WHERE quizz_id=$1 AND position=$2", P(f, "serif_id"), P(f, "position"))
					: Scalar("SELECT love FROM mt_serif_normal WHERE serif_normal_id=$1", P(f, "serif_id"));
				if (d == null) return Xml(StatusCode.DatabaseWasProblem, E("love_ratio", love));
				double delta = Convert.ToDouble(d);
				// double=1 counts only while the heart bought from this server still lasts.
				if (P(f, "double") == "1" && delta > 0 && DateTime.TryParseExact(lastLove, F, Inv, DateTimeStyles.None, out var hl)
					&& (DateTime.Now - hl).TotalSeconds <= Set("time_increase_love") + 5)
					delta *= Convert.ToDouble(Scalar("SELECT ratio FROM mt_items WHERE item_id='IT02'") ?? 2.0);
				love = Math.Clamp(love + delta, Set("love_ratio_min"), Set("love_ratio_max"));
				SetLove(uid, story, love);
				return Xml(StatusCode.Success, E("love_ratio", love));
			}
			case "users/cleartutorial":
				// The client ends its tutorial with 5 coins, 5 AP and 25 % love in the first story; the first clear does the same here.
				if (L(user["tutorial"]) == 0)
				{
					Exec("UPDATE tr_users SET tutorial=1, coin=5, ap=5, updated_date=$1 WHERE user_id=$2", now, uid);
					SetLove(uid, "ST01", Math.Max(25, Love(uid, "ST01")));
				}
				return Xml(StatusCode.Success);
			case "users/setstory":
			{
				string story = P(f, "story_id");
				if (Scalar("SELECT 1 FROM mt_stories WHERE story_id=$1 AND act_flg=1", story) == null) return Xml(StatusCode.StoryLimit);
				if (Scalar("SELECT 1 FROM tr_user_stories WHERE user_id=$1 AND story_id=$2", uid, story) == null)
					SetLove(uid, story, Set("love_default"));
				Exec("UPDATE tr_users SET story_id=$1, updated_date=$2 WHERE user_id=$3", story, now, uid);
				return Xml(StatusCode.Success, Results(E("story_id", story) + E("love_ratio", Love(uid, story))));
			}
			case "users/getalbumlist":
			{
				var sb = new StringBuilder();
				foreach (var s in Rows("SELECT story_id FROM mt_stories WHERE act_flg=1 ORDER BY story_id"))
				{
					sb.Append("<story>" + E("story_id", s["story_id"]) + E("check_time", 1) + E("limit_time", 0) + "<volum>");
					foreach (var v in Rows("SELECT volum_id FROM tr_user_volums WHERE user_id=$1 AND story_id=$2 ORDER BY volum_id", uid, s["story_id"]))
						sb.Append(E("volum_id", v["volum_id"]));
					sb.Append("</volum></story>");
				}
				return Xml(StatusCode.Success, Results(sb.ToString()));
			}
			case "shops/getgiftfromserialcode":
			{
				string code = P(f, "serial_code").Trim().ToUpperInvariant();
				var ev = Row("SELECT s.event_id FROM sv_serial_code s JOIN mt_event_serial_code e ON e.event_id=s.event_id " +
					"WHERE s.serial_code=$1 AND s.used_by IS NULL AND e.act_flg=1 AND $2 BETWEEN e.date_from AND e.date_to", code, now);
				if (ev == null) return Xml(StatusCode.SerialcodeFailed);
				Exec("UPDATE sv_serial_code SET used_by=$1, used_date=$2 WHERE serial_code=$3", uid, now, code);
				foreach (var g in Rows("SELECT item_id, quantity FROM mt_get_item_serial_code WHERE event_id=$1 AND act_flg=1", ev["event_id"]))
					if ((string)g["item_id"] == "COIN")
						Exec("UPDATE tr_users SET coin=coin+$1 WHERE user_id=$2", g["quantity"], uid);
					else
						AddItem(uid, (string)g["item_id"], L(g["quantity"]));
				return Xml(StatusCode.Success, E("coin", Coin(uid)));
			}
			case "shops/exchangecointoitem":
			{
				var ex = Row("SELECT coin, item, quantity FROM mt_exchange_coin_item WHERE ec_id=$1 AND act_flg=1", P(f, "exchange_id"));
				// Unknown exchange or too few coins.
				if (ex == null || L(user["coin"]) < L(ex["coin"])) return Xml(StatusCode.ItemIDVnvalid);
				Exec("UPDATE tr_users SET coin=coin-$1, updated_date=$2 WHERE user_id=$3", ex["coin"], now, uid);
				var it = AddItem(uid, (string)ex["item"], L(ex["quantity"]));
				return Xml(StatusCode.Success, E("coin", Coin(uid)) + "<items>" + E("item", ex["item"]) + E("quantity", it["quantity"]) + E("id", it["id"]) + "</items>");
			}
			case "users/updateuserafteruseditem":
			{
				string item = P(f, "item_id");
				long.TryParse(P(f, "quantity"), out long n);
				n = Math.Max(1, n);
				var row = Row("SELECT i.id, i.quantity, m.effect FROM tr_user_items i JOIN mt_items m ON m.item_id=i.item_id WHERE i.user_id=$1 AND i.item_id=$2", uid, item);
				if (row == null || L(row["quantity"]) < n) return Xml(StatusCode.ItemIDVnvalid);
				if (item == "IT01")
				{
					if (ap >= apMax) return Xml(StatusCode.APExceed);
					ap = Math.Min(apMax, ap + L(row["effect"]) * n);
					if (ap >= apMax || lastAp == "") lastAp = now;
				}
				else
					lastLove = now;
				Exec("UPDATE tr_user_items SET quantity=quantity-$1, updated_date=$2 WHERE id=$3", n, now, row["id"]);
				Exec("UPDATE tr_users SET ap=$1, last_update_ap=$2, last_update_love=$3, updated_date=$4 WHERE user_id=$5", ap, lastAp, lastLove, now, uid);
				return Xml(StatusCode.Success, E("item_record_id", row["id"]) + E("ap", ap) + E("love_ratio", Love(uid, Story(user))) + E("item_id", item) +
					E("quantity", L(row["quantity"]) - n) + E("last_update_ap", lastAp) + E("last_update_love", lastLove));
			}
			case "purchase/buycoin":
			case "purchase/buycoinwithappmart":
			case "purchase/buycoinwithapppurchase":
			{
				// The receipt, product id or decrypted AppMart data must name the product (coin_N).
				var m = Regex.Match(P(f, "coin_link_id") + " " + P(f, "string_to_decrypt") + " " + P(f, "receipt"), @"coin_\d+");
				object add = m.Success ? Scalar("SELECT coin FROM sv_buy_coin WHERE name=$1", m.Value) : null;
				if (add == null) return Xml(StatusCode.ItemIDVnvalid);
				Exec("UPDATE tr_users SET coin=coin+$1, updated_date=$2 WHERE user_id=$3", add, now, uid);
				return Xml(StatusCode.Success, E("coin", Coin(uid)) + E("user_id", uid));
			}
		}
		return null;
	}
}
