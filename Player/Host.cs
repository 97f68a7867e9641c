// The console host: it plays Unity's part for the scripts in src/. It builds the scene, calls Start
// on every script, then takes one user action a line from standard input; after each, one frame
// passes and it prints what the screen shows.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build fills the static scene, and Run and Screen reach every script through Find or FindWithTag,
/// which return the first match in creation order. That scene and the static Input state are all
/// these methods share.
/// </summary>
public static class Host
{
	/// <summary>
	/// Reads until end of input, when ReadLine returns null. Each line's action and its frames
	/// finish inside Run before the screen is printed.
	/// </summary>
	public static void Main ()
	{
		Build ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			Run (line);
			Console.WriteLine (Screen ());
		}
	}

	static GameObject Add (string name, string tag)
	{
		GameObject go = new GameObject (name);
		go.tag = tag;
		return go;
	}

	public static void Build ()
	{
		// Clearing the static scene and Input first lets Build run again in one process, as every
		// test does, without a stale object, position or press.
		GameObject.all.Clear ();
		Input.mousePosition = new Vector3 ();
		Input.buttonDown = -1;
		GameObject gunman = Add ("Gunman", "Gunman");
		gunman.AddComponent<MMD4M_LipSync> ();
		gunman.AddComponent<BehaviourScript> ();
		// The face covers screen x 300 to 500 and y 200 to 400, edges included, so a mouse at
		// 400,300 hits it and one at 10,10 misses.
		Collider face = Add ("GunmanFace", "GunmanFace").AddComponent<Collider> ();
		face.screenMin = new Vector2 (300, 200);
		face.screenMax = new Vector2 (500, 400);
		Add ("Main Camera", "MainCamera").AddComponent<Camera> ();
		Add ("TalkScrollView", "TalkScrollView").AddComponent<RectTransform> ();
		Add ("TalkText", "TalkText").AddComponent<Text> ();
		Add ("InputField", "Untagged").AddComponent<InputField> ();
		Add ("GoogleMapSearchText", "GoogleMapSearchText").AddComponent<Text> ();
		GameObject slider = Add ("GoogleMapSlider", "GoogleMapSlider");
		slider.AddComponent<Slider> ();
		slider.AddComponent<GoolgleMapSlider> ();
		GameObject cube = Add ("ImageCube", "ImageCube");
		cube.AddComponent<MeshRenderer> ();
		cube.AddComponent<ImagePanel> ();
		Add ("WetherButton", "Untagged").AddComponent<WetherButton> ();
		Add ("BurstRankingButton", "Untagged").AddComponent<BurstRankingButton> ();
		Add ("GoogleMapButton", "Untagged").AddComponent<GoogleMapButton> ();
		GameObject stopButton = Add ("StopTalkingButton", "Untagged");
		stopButton.AddComponent<CanvasGroup> ();
		stopButton.AddComponent<StopTalkingButton> ();
		GameObject stopText = Add ("StopTalkingText", "Untagged");
		stopText.AddComponent<MeshRenderer> ();
		stopText.AddComponent<StopTalkingText> ();
		// Start is sent only after every object exists, so any Start can find any component.
		// Objects get the message in creation order, and their components in the order they were
		// added.
		Send ("Start");
	}

	// Unity's console prints an exception from a script and the scene goes on.
	static void Print (Exception e)
	{
		Console.WriteLine (e.GetType ().Name + ": " + e.Message + "\n" + e.StackTrace);
	}

	static void Send (string message)
	{
		// ToArray takes a snapshot, so objects made during a message do not disturb the loop and
		// do not get that message. The try is per object, so one throwing script does not stop the
		// rest.
		foreach (GameObject go in GameObject.all.ToArray ()) {
			try {
				go.SendMessage (message);
			} catch (Exception e) {
				Print (e);
			}
		}
	}

	/// <summary>
	/// Returns the first component of type T in creation order, matching subclasses, or null when
	/// there is none.
	/// </summary>
	public static T Find<T> ()
	{
		return MonoBehaviour.FindObjectOfType<T> ();
	}

	// The stop button is shown, and takes the host's click, while its canvas group is seen.
	public static bool StopButtonShown ()
	{
		return Find<StopTalkingButton> ().GetComponent<CanvasGroup> ().alpha > 0;
	}

	static float Number (string s)
	{
		// Invariant culture parses "12.7" the same in any locale; a malformed number throws, and
		// Run prints it.
		return float.Parse (s, CultureInfo.InvariantCulture);
	}

	public static void Run (string line)
	{
		// The command is the text before the first space; the argument is everything after that
		// space, inner spaces kept. A bare "search" gives an empty argument.
		string command = line.Split (' ')[0];
		string arg = line.Length > command.Length ? line.Substring (command.Length + 1) : string.Empty;
		// With fewer than two numbers, xy[1] throws; the catch prints it.
		string[] xy = arg.Split (' ');
		// One frame passes after every command unless wait sets another count. wait 0 passes none,
		// and a failed command still passes its frame, since the loop lies outside the try.
		int frames = 1;
		try {
			switch (command) {
			case "weather": Find<WetherButton> ().OnClick (); break;
			case "ranking": Find<BurstRankingButton> ().OnClick (); break;
			case "map": Find<GoogleMapButton> ().OnClick (); break;
			// Only sets the text; no event is raised.
			case "search": GameObject.FindWithTag ("GoogleMapSearchText").GetComponent<Text> ().text = arg; break;
			case "zoom":
				// Setting the value raises no event, so the handler is called by hand.
				Find<Slider> ().value = Number (arg);
				Find<GoolgleMapSlider> ().OnValueChanged ();
				break;
			case "say":
				InputField field = Find<InputField> ();
				field.ValueChange (arg);
				field.EndEdit (arg);
				break;
			case "stop":
				// A hidden button, with alpha 0, ignores the command.
				if (StopButtonShown ()) {
					Find<StopTalkingButton> ().OnClick ();
				}
				break;
			case "click":
			case "mouse":
				Input.mousePosition = new Vector3 (Number (xy[0]), Number (xy[1]), 0);
				// click presses button 0 for this frame; mouse only moves and clears any press.
				Input.buttonDown = command == "click" ? 0 : -1;
				break;
			case "wait": frames = int.Parse (arg); break;
			default: Console.WriteLine ("Commands: weather, ranking, map, search TEXT, zoom N, say TEXT, stop, mouse X Y, click X Y, wait N"); break;
			}
		} catch (Exception e) {
			Print (e);
		}
		for (int i = 0; i < frames; i++) {
			Send ("Update");
			// Clearing the press after each frame keeps GetMouseButtonDown true for a single
			// Update, even across several waited frames.
			Input.buttonDown = -1;
		}
	}

	public static string Screen ()
	{
		Vector2 panel = GameObject.FindWithTag ("TalkScrollView").GetComponent<RectTransform> ().sizeDelta;
		GameObject stopText = Find<StopTalkingText> ().gameObject;
		Vector3 at = stopText.transform.position;
		// GetComponent<Renderer> finds the MeshRenderer because it matches subclasses; a null
		// texture prints as "none".
		Texture map = GameObject.FindWithTag ("ImageCube").GetComponent<Renderer> ().material.mainTexture;
		return "talk panel " + panel.x + "x" + panel.y
			+ ", talking " + Find<MMD4M_LipSync> ().isTalking
			+ ", stop button " + (StopButtonShown () ? "shown" : "hidden")
			+ ", stop text " + (stopText.GetComponent<Renderer> ().enabled ? "shown at " + at.x + "," + at.y + "," + at.z : "hidden")
			+ ", zoom " + Find<Slider> ().value
			+ ", map " + (map == null ? "none" : map.width + "x" + map.height)
			+ "\ntalk text: " + GameObject.FindWithTag ("TalkText").GetComponent<Text> ().text;
	}
}
