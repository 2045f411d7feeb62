using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The parts a scene author puts on an object, and the classes scripts call directly.</summary>
public class PartsTests
{
	/// <summary>
	/// Finds the root object named by the path's first segment, then Find walks the rest. A path
	/// with no slash makes IndexOf give -1 and Substring(0) the whole path, so Find looks for a
	/// child named like the root itself. First throws when no root has that name.
	/// </summary>
	static Transform At(string path) { return Engine.AllObjects().First(g => g.transform.parent == null && g.name == path.Split('/')[0]).transform.Find(path.Substring(path.IndexOf('/') + 1)); }

	[Fact]
	public void SceneBuilderPlacesTheLayoutsLayers()
	{
		string screen = Play.Run(Play.NewData(), "add Builder SpriteSceneBuilder xml_layout_file=Layout/layout sceneName=scene", "screen");
		// The screen dump lists each object's path on its own line. Carriage returns are stripped
		// so the check holds whatever line ends the dump uses.
		Assert.Contains("scene/bg\nscene/menu\nscene/menu/button\n", screen.Replace("\r", ""));
		// At 100 pixels a unit, the button's centre (200,250) against the document centre
		// (320,568) gives x (200-320)/100 = -1.2 and y (568-250)/100 = 3.18, with y flipped
		// because the document counts downward.
		Transform button = At("scene/menu/button"), bg = At("scene/bg");
		// The 200x100 layer at (100,200) of a 640x1136 document, on the camera's 6.4 x 11.36 view.
		Assert.Equal(-1.2f, button.position.x, 2);
		Assert.Equal(3.18f, button.position.y, 2);
		Assert.True(bg.position == Vector3.zero);
		Assert.NotNull(button.GetComponent<SpriteControl>());
		// Earlier layers sort above later ones.
		Assert.True(bg.GetComponent<SpriteRenderer>().sortingOrder > button.GetComponent<SpriteRenderer>().sortingOrder);
	}

	[Fact]
	public void TextManagerAnswersByKeyAndIndex()
	{
		TextManager texts = TextManager.Deserialize("Text/textpopup", new Type[] { typeof(TextEntry) });
		Assert.Equal("円", texts["yen"]);
		Assert.Equal("円", texts[1]);
		Assert.StartsWith("通信エラーが発生しました。\n", texts.GetText("network"));
		// An unknown key throws rather than giving null or an empty string.
		Assert.Throws<KeyNotFoundException>(() => texts["missing"]);
	}

	[Fact]
	public void BZip2CompressesAndDecompressesBack()
	{
		// The game's own class, beside the package's class of the same name.
		Type bz = typeof(TextManager).Assembly.GetType("ICSharpCode.SharpZipLib.BZip2.BZip2");
		// 15 bytes repeated 400 times makes 6000 bytes, so the packed size must come under 600.
		byte[] text = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("love ratio 25% ", 400)));
		var packed = new MemoryStream();
		bz.GetMethod("Compress").Invoke(null, new object[] { new MemoryStream(text), packed, false, 9 });
		// CanWrite still being true shows that Compress, given false, left the output stream open.
		Assert.True(packed.CanWrite && packed.Length < text.Length / 10);
		var back = new MemoryStream();
		bz.GetMethod("Decompress").Invoke(null, new object[] { new MemoryStream(packed.ToArray()), back, true });
		// Decompress, given true, closes the output. ToArray still works on a closed MemoryStream,
		// so the bytes can be compared afterwards.
		Assert.False(back.CanRead);
		Assert.Equal(text, back.ToArray());
	}

	[Fact]
	public void GuiWidgetsDrawAndTheButtonFires()
	{
		int tapped = 0;
		var button = new GUIButton { id = 3, text = "OK", bound = new Rect(10, 20, 100, 40), style = new GUIStyle() };
		button.ontap = (sender, id) => tapped += id;
		var box = new GUIBox { text = "box", bound = new Rect(0, 0, 640, 100), style = new GUIStyle() };
		var image = new GUIImageLabel { bound = new Rect(100, 200, 50, 50), image = new GUIFrame { bound = new Rect(0, 0, 50, 50), style = new GUIStyle() }, label = new GUILabel() };
		image.label.bound = new Rect(5, 5, 40, 20);
		image.Text = "cap";
		Action pass = () => { GUIRecord.BeginPass(); box.Render(); button.Render(); image.Render(); GUIRecord.EndPass(); };
		GUIRecord.ClickButton = 0;
		pass();
		Assert.Equal(3, tapped);
		// There are four items in draw order: the image widget draws its frame as a box with no
		// text, then its label.
		Assert.Equal(new[] { "box box", "button OK", "box ", "label cap" }, GUIRecord.Last.Select(i => i.Kind + " " + i.text));
		// The label's rect is its own bound moved by the image's bound: (100+5, 200+5), at the
		// label's 40 x 20 size.
		Assert.Equal(new Rect(105, 205, 40, 20), GUIRecord.Last[3].rect);
		// A disabled button still draws but does not fire; a hidden one does neither.
		button.enabled = false;
		GUIRecord.ClickButton = 0;
		pass();
		image.visible = false;
		pass();
		Assert.Equal(3, tapped);
		// Only the box and the button remain once the image is hidden. Tapped is still 3 after the
		// click on the disabled button.
		Assert.Equal(2, GUIRecord.Last.Count);

		// With textRatio 1 and font size 10, a width of 30 gives the first five characters and an
		// ellipsis. A string that fits comes back unchanged.
		Constanst.textRatio = 1;
		var style = new GUIStyle { fontSize = 10 };
		Assert.Equal("abcde...", GuiHelper.cutStrWithLimit("abcdefghij", style, 30));
		Assert.Equal("abc", GuiHelper.cutStrWithLimit("abc", style, 30));
		// Wrapped where the width runs out, and never less than one character a line.
		Assert.Equal("abcde\nfghij", GuiHelper.fixStrWithScreen("abcdefghij", style, 30));
		Assert.Equal("a\nb", GuiHelper.fixStrWithScreen("ab", style, 3));
	}

	[Fact]
	public void TestHttpRequestSavesTheReplyUnderTheDownloadPath()
	{
		string data = Play.NewData();
		// Each reply is saved under the data folder at the path that follows resource/download/ in
		// its URL, subfolder included.
		Play.Run(data, "add Http TestHttpRequest url=" + Play.Url + "resource/download/img/a.png", "add Top TestHttpRequest url=" + Play.Url + "resource/download/b.png", "wait 1.5");
		byte[] saved = File.ReadAllBytes(Path.Combine(data, "img", "a.png"));
		// These are the opening bytes of a PNG file's signature, so an image was saved rather than
		// an error text.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, saved.Take(4));
		Assert.True(File.Exists(Path.Combine(data, "b.png")));
	}

	[Fact]
	public void ReporterGuiShowsTheLinesNullLogs()
	{
		string screen = Play.Run(Play.NewData(), "add Log Reporter+ReporterGUI", "add Percent NULL", "wait 0.5", "screen");
		// The latest 20 lines, one a row.
		Assert.Contains("label \"1.0 %\" (0,", screen);
		Assert.Contains(",456,640,24)", screen);
	}

	[Fact]
	public void ClearPlayerPrefClearsThePreferences()
	{
		string data = Play.NewData();
		// Resetting the engine to the new folder first makes these preferences land in the file
		// that the run below reads.
		Engine.Reset(data);
		PlayerPrefs.SetInt("tutorial35", 1);
		PlayerPrefs.SetString("nickname", "x");
		Play.Run(data, "add Clear ClearPlayerPref");
		Assert.False(PlayerPrefs.HasKey("tutorial35") || PlayerPrefs.HasKey("nickname"));
	}

	[Fact]
	public void MovingPartsDoWhatTheirCodeSays()
	{
		int[] clicks = new int[3];
		bool shown = false;
		float cutoff = 1, height = 0;
		// The callback runs at each # line. "# look" records the load page's renderer and the
		// video background; any other # line sets the three button handlers and starts a page load
		// and a video animation.
		string[] screens = Play.Run(Play.NewData(), l => {
			Transform load = At("Page/Load");
			var button = At("Page/Btn").GetComponent<SpriteButton>();
			var video = At("Page/Video").GetComponent<ShowVideoAniController>();
			if (l == "# look") {
				shown = load.renderer.enabled;
				cutoff = (float)load.renderer.material.properties["_Cutoff"];
				height = video.background.transform.localScale.y;
				return;
			}
			button.onClick = s => clicks[0]++;
			button.onClick2 = s => clicks[1]++;
			button.onClick3 = s => clicks[2]++;
			load.GetComponent<LoadPageAnimationController>().LoadPage(Vector2.zero);
			video.AnimationNow("a", "b", "c", null);
		},
			"add Page LoadPageAnimationController+EnableCamera", "add Page/Spin Rotate", "add ToPoint #pos=0,4,0 Transform",
			"add Page/Heart HeartMoving+CharacterController", "add Page/Try TryAnimation",
			"add Page/Fx/YellowStar SpriteRenderer", "add Page/Fx IncreaseLoveAnimationController",
			"add Page/Pop/a SpriteRenderer", "add Page/Pop PopupAnimationController",
			"add Page/Mask SpriteRenderer+SetDepthMask queue=10", "add Page/Queue SpriteRenderer+SetRenderQueue",
			"add Page/Top #pos=0,5,0 SpriteControl anchor=Top", "add Page/Scroll SpriteScrollView+AlbumScroll",
			"tap Page/Try", "wait 1", "screen", "wait 3.5", "scene 5-SeriaCodeScene", "screen",
			"add Page/Btn #pos=0,0,-9 SpriteButton", "add Page/Video ShowVideoAniController",
			"add Page/Load LoadPageAnimationController+SpriteRenderer", "wait 0.1", "# start",
			"tap Page/Btn", "tap Page/Btn", "tap Page/Btn", "drag 320 568 300 0", "tap Page/Btn", "wait 3", "# again", "wait 1.2", "# look").Split("== screen");
		// The split leaves the text before the first screen at index 0, so indexes 1 and 2 are the
		// two screen dumps.
		Assert.Contains("Page/camera\n", screens[1]);
		Assert.Contains("Page/Fx/YellowStar\n", screens[1]);
		// This root object carries the (Clone) suffix that Instantiate adds to a copy's name.
		Assert.Contains("\nheart(Clone)\n", screens[1]);
		// Kept over the load (LoadPage), the camera turned off there, the star effect gone after 4 seconds.
		Assert.Contains("Page/Scroll/ListAlbum\n", screens[2]);
		Assert.DoesNotContain("Page/camera", screens[2]);
		Assert.DoesNotContain("Page/Fx", screens[2]);
		Vector3 turn = At("Page/Spin").eulerAngles;
		Assert.True(turn.y > 0 && turn.x == 0 && turn.z == 0);
		Assert.NotEqual(Vector3.zero, At("Page/Heart").position);
		Assert.Equal(Vector3.one, At("Page/Pop").localScale);
		Assert.Equal(1f, At("Page/Pop/a").GetComponent<SpriteRenderer>().color.a);
		Assert.Contains("\"Transparent-10\"", At("Page/Mask").renderer.material.shaderSource);
		Assert.Equal(3000, At("Page/Queue").renderer.material.renderQueue);
		// Top-anchored: the design's 5.69 half height is moved to the camera's 5.681.
		Assert.Equal(5.681f, Camera.main.orthographicSize, 3);
		Assert.Equal(5.009f, At("Page/Top").position.y, 3);
		// 5 is halfway from 0 to 10, just as 2 is halfway through 4.
		Assert.Equal(5f, Easing.Linear(0, 10, 2, 4));
		// A fourth press released off the button still starts the count again; a second page load and a second
		// video animation play as the first did.
		Assert.Equal(new[] { 2, 1, 1 }, clicks);
		// At "# look", the load page's renderer is on and its _Cutoff has dropped below 0.5.
		Assert.True(shown && cutoff < 0.5f);
		Assert.Equal(1f, height);
	}
}
