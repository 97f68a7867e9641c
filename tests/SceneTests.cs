/*
 * Every test calls Host.Build first, because GameObject.all and Input are static and would
 * otherwise carry objects, a mouse position or a press over from the test before. The static
 * constructor runs once, before any test. It copies the shipped data into a fresh temporary
 * folder, starts the web services on that copy, and makes them the default web proxy, so each
 * download the scene makes goes to them. Each test then checks what the user would see and hear:
 * the lip-sync component, the talk text and panel size, the map texture, and the request log.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test builds the host's scene and plays user actions on it, as the host does, against the
// stand-in web services started here on a copy of their data.
public class SceneTests
{
	/// <summary>
	/// The folder name is unique for each run, so the weather test's edits to a forecast file never
	/// reach the shipped data.
	/// </summary>
	static readonly string data = Path.Combine (Path.GetTempPath (), "scene-tests-" + Guid.NewGuid ());
	static readonly StringWriter requests = new StringWriter ();

	static SceneTests ()
	{
		Directory.CreateDirectory (data);
		foreach (string file in Directory.GetFiles (Path.Combine (AppContext.BaseDirectory, "data"))) {
			File.Copy (file, Path.Combine (data, Path.GetFileName (file)));
		}
		// The log is synchronized because the proxy writes it from its own thread while tests read
		// it back through LastMapRequest.
		WebServices.log = TextWriter.Synchronized (requests);
		// Port 0 lets Start pick a free port. The proxy is set before any scene is built, because
		// the world map test sees a map request after Build alone.
		WebRequest.DefaultWebProxy = new WebProxy ("http://127.0.0.1:" + WebServices.Start (0, data));
	}

	static MMD4M_LipSync LipSync { get { return Host.Find<MMD4M_LipSync> (); } }
	static string TalkText { get { return GameObject.FindWithTag ("TalkText").GetComponent<Text> ().text; } }
	static Vector2 Panel { get { return GameObject.FindWithTag ("TalkScrollView").GetComponent<RectTransform> ().sizeDelta; } }
	static Texture Map { get { return GameObject.FindWithTag ("ImageCube").GetComponent<Renderer> ().material.mainTexture; } }
	/// <summary>
	/// Last throws when no staticmap request was logged. Each logged line continues the request
	/// with " HTTP/1.1", so a trailing space in an expected fragment pins the end of the query.
	/// </summary>
	static string LastMapRequest { get { return requests.ToString ().Split ('\n').Last (l => l.Contains ("staticmap")); } }

	static void AssertSpokenAsShown ()
	{
		// Talk text may hold line breaks that speech lacks; once they are removed, both must match
		// character for character.
		Assert.Equal (TalkText.Replace ("\n", string.Empty), LipSync.speech);
	}

	[Fact]
	public void GreetsWhenTheSceneStarts ()
	{
		Host.Build ();
		Assert.Equal ("こんにちは", LipSync.word);
		Assert.Equal ("こんにちは", LipSync.speech);
		Assert.True (LipSync.isTalking);
	}

	[Fact]
	public void SaysWhatIsTyped ()
	{
		Host.Build ();
		// The doubled space survives Run, which takes everything after the first space as the
		// argument.
		Host.Run ("say 今日は  いい天気");
		Assert.Equal ("今日は  いい天気", TalkText);
		Assert.Equal ("今日は  いい天気", LipSync.speech);
		Assert.True (LipSync.isTalking);
	}

	[Fact]
	public void StopButtonShowsWhileTalkingAndStopsSpeech ()
	{
		Host.Build ();
		// Speech loses one character a frame, so five frames finish the five-character greeting
		// and the button starts hidden.
		Host.Run ("wait 5");
		Assert.False (Host.StopButtonShown ());
		Host.Run ("say あいう");
		Assert.True (Host.StopButtonShown ());
		Host.Run ("stop");
		Assert.False (LipSync.isTalking);
		Assert.False (Host.StopButtonShown ());
		// "あい" has two characters: the say command's own frame speaks one, so it is still talking,
		// and wait 1 speaks the other.
		Host.Run ("say あい");
		Assert.True (LipSync.isTalking);
		Host.Run ("wait 1");
		Assert.False (LipSync.isTalking);
		Assert.False (Host.StopButtonShown ());
	}

	[Fact]
	public void FloatingStopTextFollowsTheMouseOverTheFace ()
	{
		Host.Build ();
		Renderer stopText = Host.Find<StopTalkingText> ().GetComponent<Renderer> ();
		// The point 400,300 lies inside the face rectangle, x 300 to 500 and y 200 to 400; 10,10
		// lies outside it, and 350,250 inside.
		Host.Run ("mouse 400 300");
		Assert.True (stopText.enabled);
		Vector3 at = stopText.transform.position;
		Assert.Equal ((400f, 300f, 10f), (at.x, at.y, at.z));
		Host.Run ("mouse 10 10");
		Assert.False (stopText.enabled);
		Host.Run ("click 350 250");
		Assert.False (LipSync.isTalking);
		Host.Run ("wait 1");
		Assert.False (stopText.enabled);
	}

	[Fact]
	public void ShowsTheWorldMapWhenTheSceneStarts ()
	{
		Host.Build ();
		Assert.Equal ((100, 100), (Map.width, Map.height));
		Assert.Contains ("staticmap?center=0,0&zoom=1&size=100x100 ", LastMapRequest);
	}

	[Theory]
	[InlineData ("{ \"celsius\": \"14\" }", "今日の最高気温は、14度 です。")]
	[InlineData ("null", "明日の最高気温は、12度 です。")]
	public void ReadsTheWeatherForecast (string todaysMax, string maxLine)
	{
		string forecast = Path.Combine (data, "forecast_130010.json");
		string shipped = File.ReadAllText (forecast);
		File.WriteAllText (forecast, shipped.Replace ("\"max\": { \"celsius\": \"14\" }", "\"max\": " + todaysMax));
		try {
			Host.Build ();
			Host.Run ("weather");
		} finally {
			// Restored in finally, so the other case and later tests read the shipped forecast
			// again. The proxy rereads the file for each request, so the edit takes effect at
			// once.
			File.WriteAllText (forecast, shipped);
		}
		Assert.Equal ((410f, 380f), (Panel.x, Panel.y));
		Assert.Equal ("今日の天気です。\n\n東京の天気は、今日は晴れです。\n明日は晴時々曇です。\n\n" + maxLine + "\n"
			+ " 関東甲信地方は、高気圧に覆われて晴れています。\n\n以上です。\n", TalkText);
		AssertSpokenAsShown ();
	}

	[Fact]
	public void ReadsTheTopFiveOfTheRanking ()
	{
		Host.Build ();
		Host.Run ("ranking");
		Assert.Equal ((410f, 380f), (Panel.x, Panel.y));
		Assert.StartsWith ("急上昇キーワードです。\n\n第1位は、初雪です。\n各地で初雪が観測されました、ということです。\n\n第2位は、年末ジャンボです。\n", TalkText);
		Assert.EndsWith ("第5位は、大掃除です。\nコツを調べる人が増えています、ということです。\n\n以上です。", TalkText);
		Assert.DoesNotContain ("おせち料理", TalkText);
		AssertSpokenAsShown ();
	}

	[Fact]
	public void ShowsTheMapOfTheSearchedAddress ()
	{
		Host.Build ();
		// Zoom 5 is set before the search, yet the map leaves the slider at 18.
		Host.Run ("zoom 5");
		Host.Run ("search 東京駅");
		Host.Run ("map");
		Assert.Equal (18f, Host.Find<Slider> ().value);
		Assert.Equal ((300, 300), (Map.width, Map.height));
		// %7C is an escaped "|" between the marker's parts; the centre and the marker share the
		// geocoded coordinates.
		Assert.Contains ("center=35.681236,139.767125&zoom=18&size=300x300&markers=size:mid%7Ccolor:red%7C35.681236,139.767125 ", LastMapRequest);
		Assert.Equal ((410f, 100f), (Panel.x, Panel.y));
		Assert.Equal ("東京駅の グーグルマップ です。以上です。", LipSync.speech);
		// An address missing from places.txt gets empty results, and the scene reports it as not
		// found.
		Host.Run ("search 月");
		Host.Run ("map");
		Assert.Equal ("月は、見つかりませんでした。以上です。", LipSync.speech);
	}

	[Fact]
	public void ShowsTheWorldMapWhenTheSearchBoxIsEmpty ()
	{
		Host.Build ();
		Host.Run ("search 東京駅");
		Host.Run ("map");
		// A bare search gives an empty argument, which clears the text; the next map then falls
		// back to zoom 1 and the 100x100 world map.
		Host.Run ("search");
		Host.Run ("map");
		Assert.Equal (1f, Host.Find<Slider> ().value);
		Assert.Equal ((100, 100), (Map.width, Map.height));
		Assert.StartsWith ("検索キーワードがありません。", TalkText);
		AssertSpokenAsShown ();
	}

	[Fact]
	public void ZoomSliderRedrawsTheMapAndLeavesTheTalkAlone ()
	{
		Host.Build ();
		Host.Run ("search 東京タワー");
		Host.Run ("map");
		Host.Run ("say そのまま");
		// The slider holds 12.7, but the request carries zoom 12, its whole part.
		Host.Run ("zoom 12.7");
		Assert.Contains ("center=35.658581,139.745433&zoom=12&", LastMapRequest);
		Assert.Equal ("そのまま", TalkText);
		Assert.Equal ("そのまま", LipSync.speech);
	}
}
