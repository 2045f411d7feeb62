/*
 * Tests for the registration text rules, the ordering of server times, the XML helpers run against
 * a live master-check reply, and the API controllers end to end. The last test pumps the engine
 * frame by frame through Until while each callback fills a nullable status local, so a result is
 * read only once its callback has run. It sets Settings.ServerURL before creating the ServiceAPI
 * game object, and reaches that object again through SingletonBehaviour<ServiceAPI>.shared for a
 * raw request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.Http;
using System.Threading;
using System.Xml;
using UnityEngine;
using Xunit;

public class RulesTests
{
	[Fact]
	public void RegistrationNameAndPasswordChecks()
	{
		// A name may hold any text but emoji; a password only ASCII letters and digits.
		Assert.False(Utilities.CheckTextContaintEmoticon("ゆうき太郎 2"));
		// All three count as emoji: a surrogate-pair character, a symbol inside the Basic
		// Multilingual Plane, and a digit followed by the combining keycap mark.
		Assert.True(Utilities.CheckTextContaintEmoticon("ab😀"));
		Assert.True(Utilities.CheckTextContaintEmoticon("ab☺"));
		Assert.True(Utilities.CheckTextContaintEmoticon("1\u20E3"));
		Assert.True(Utilities.CheckTextIsAlphaNumeric("Abc123"));
		Assert.False(Utilities.CheckTextIsAlphaNumeric("abc 12"));
		Assert.False(Utilities.CheckTextIsAlphaNumeric("abc_12"));
		// Full-width letters and digits and an accented Latin letter are refused as well, so only
		// ASCII letters and digits pass.
		Assert.False(Utilities.CheckTextIsAlphaNumeric("ａｂｃ１２"));
		Assert.False(Utilities.CheckTextIsAlphaNumeric("abé12"));
	}

	[Fact]
	public void DateCompareOrdersServerTimes()
	{
		// Only the sign of the result is checked, here across a month boundary, never its size.
		Assert.True(Utilities.CompateDateTime("2015-03-01 00:00:00", "2015-02-28 23:59:59") > 0);
		Assert.True(Utilities.CompateDateTime("2015-02-28 23:59:59", "2015-03-01 00:00:00") < 0);
		Assert.Equal(0, Utilities.CompateDateTime("2015-03-01 10:00:00", "2015-03-01 10:00:00"));
		// A zip saved without a time is older than any server time, so it is fetched again.
		Assert.True(Utilities.CompateDateTime("2015-03-01 10:00:00", "") > 0);
	}

	[Fact]
	public void XmlHelpersReadTheMasterCheckReply()
	{
		// With all three last-update fields empty, the reply is expected to report MTHasChanged
		// and to carry both of the link lists checked below.
		var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "last_update", "" }, { "file_last_update", "" }, { "zip_last_update", "" } });
		var doc = new XmlDocument();
		// The reply is fetched synchronously with .Result, and every lookup starts from its first
		// data element.
		doc.LoadXml(new HttpClient().PostAsync(Play.Url + "api/Masters/checkMasterTablesModify", form).Result.Content.ReadAsStringAsync().Result);
		XmlNode data = doc.SelectSingleNode("descendant::data");
		Assert.Equal(((int)StatusCode.MTHasChanged).ToString(), Utilities.GetNodeText(data, "status_code"));
		Assert.EndsWith("master_data.zip", Utilities.GetNodeList(Utilities.GetNode(data, "results_zip"), "link")[0].InnerText);
		Assert.True(Utilities.GetNodeList(Utilities.GetNode(data, "results_resource"), "link").Count > 1);
		// GetNode gives null for a child that is absent, and a null node makes GetNodeText return
		// null and GetNodeList return an empty list instead of throwing.
		Assert.Null(Utilities.GetNode(data, "results"));
		Assert.Null(Utilities.GetNodeText(null, "status_code"));
		Assert.Equal(0, Utilities.GetNodeList(null, "link").Count);
	}

	/// <summary>
	/// At most 1500 frames with a 10 ms sleep after each, so about 15 s of wall time. Running out
	/// returns silently and leaves the failure to the assert that follows.
	/// </summary>
	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 1500 && !done(); i++) { Engine.Frame(); Thread.Sleep(10); }
	}

	[Fact]
	public void RegisterThenDownloadUserDBThroughTheApiControllers()
	{
		string data = Play.NewData(), name = Play.Unique("api"), url = Play.Url, user = null, token = null;
		StatusCode? reg = null, bad = null, ok = null;
		Engine.Reset(data);
		Settings.ServerURL = url + "api/";
		new GameObject("ServiceAPI").AddComponent<ServiceAPI>();
		MainAPIController.Register(name, "abcd1234", DeviceIDManager.GetDeviceID(), DeviceIDManager.GetDeviceType(), (u, t, s) => { user = u; token = t; reg = s; });
		Until(() => reg != null);
		Assert.Equal(StatusCode.Success, reg);
		// A refused download keeps the old user DB (none here).
		MainAPIController.DownloadUserDB(user, "wrong", s => bad = s);
		Until(() => bad != null);
		Assert.Equal(StatusCode.Failed, bad);
		Assert.False(File.Exists(Path.Combine(data, "user.sqlite")));
		MainAPIController.DownloadUserDB(user, token, s => ok = s);
		Until(() => ok != null);
		Assert.Equal(StatusCode.Success, ok);
		Assert.Equal(name, TopDataController.getUser().login_id);
		// The server's refusal of a love update reaches the caller.
		StatusCode? refused = null, late = null;
		MainAPIController.UpdatePointByNormalSerif(user, token, "none", false, (p, s) => refused = s);
		Until(() => refused != null);
		Assert.Equal(StatusCode.DatabaseWasProblem, refused);
		// A request the server never answers times out (after 10 minutes of game time).
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		SingletonBehaviour<ServiceAPI>.shared.api_request("http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/", null, RequestMethod.GET, (n, s) => late = s);
		// A large FixedDelta makes game time run fast enough for the request timeout to fall
		// inside Until's frame limit. The finally block restores it and frees the port even if the
		// wait throws.
		Engine.FixedDelta = 100;
		try { Until(() => late != null); } finally { Engine.FixedDelta = 0; l.Stop(); }
		Assert.Equal(StatusCode.RequestTimeOut, late);
	}
}
