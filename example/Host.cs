// The host's part, in place of the Unity player: it starts the game with the ad service stand-in,
// builds the scenes (Scenes.cs), drives the engine's frames and turns typed lines into a player's
// input, as shared/host.md says. The tests start the game through it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every member works through the static Engine: Start resets it and builds the first scene, and
/// each Execute line changes its pointer, focus or scene state and then runs one or more frames of
/// it.
/// </summary>
public class Host : IDisposable
{
	/// <summary>
	/// Started when Start constructs the Host, after the engine reset, so its url is ready for
	/// Scenes before the first scene opens; Dispose closes it.
	/// </summary>
	readonly AdService adService = AdService.Start();
	readonly TextWriter output;

	Host(TextWriter output)
	{
		this.output = output;
	}

	// A new start of the program: fresh engine and plugin state, the prefs of --data, scene 0.
	public static Host Start(string[] args, TextWriter output)
	{
		SystemLanguage language = SystemLanguage.English;
		string data = Path.Combine(Path.GetTempPath(), "dots-game-data");
		// Without --seed each run gets a different seed from the tick count, so pass --seed to
		// repeat a run exactly.
		int seed = Environment.TickCount;
		// Options come in name-value pairs. A name with nothing after it throws
		// IndexOutOfRangeException, and an unknown language or bad number throws from its parse,
		// so Start fails before the engine is reset.
		for (int i = 0; i < args.Length; i += 2)
			switch (args[i])
			{
				case "--language":
					language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1]);
					break;
				case "--data":
					data = args[i + 1];
					break;
				case "--seed":
					seed = int.Parse(args[i + 1]);
					break;
				default:
					throw new ArgumentException("Unknown option " + args[i]);
			}
		Engine.Reset(Path.GetFullPath(data), language, seed, 720, 1280);
		Engine.echo = output;
		GoogleGPGS.Reset();
		AdmobAd.Reset();
		AdListener.Reset();
		FB.Reset();
		VkApi.Reset();
		Host host = new Host(output);
		Scenes scenes = new Scenes();
		// Set before Engine.Open below, because building the Splash scene reads it.
		scenes.adServiceUrl = host.adService.url;
		Engine.buildOrder = Scenes.buildOrder;
		Engine.buildScene = scenes.Build;
		// Opens Splash, the first name in the build order.
		Engine.Open(Scenes.buildOrder[0]);
		return host;
	}

	public void Execute(string line)
	{
		// A null separator array splits on any whitespace, and RemoveEmptyEntries drops runs of
		// it, so blank or space-only lines do nothing.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		// Any failure in a command is printed as a bad line and the input loop keeps going.
		// Examples are a missing word (words[1] out of range) or a number that does not parse.
		try
		{
			switch (words[0])
			{
				case "show":
					output.Write(Show());
					break;
				case "tap":
					Tap(Number(words[1]), Number(words[2]));
					break;
				case "drag":
					// Words after drag are read as x y pairs, and an odd word left over is
					// dropped, so "drag 10 20 30 40 50" gives two points. With no pairs the array
					// is empty and Drag throws on points[0], which shows as a bad line.
					Vector2[] points = new Vector2[(words.Length - 1) / 2];
					for (int i = 0; i < points.Length; i++)
						points[i] = new Vector2(Number(words[2 * i + 1]), Number(words[2 * i + 2]));
					Drag(points);
					break;
				case "click":
					if (!Click(words[1]))
						output.WriteLine("no button " + words[1]);
					break;
				case "key":
					Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
					Engine.Frame();
					break;
				case "wait":
					Wait(Number(words[1]));
					break;
				case "focus":
					Focus();
					break;
				case "like":
					Like(words[1]);
					break;
				case "installed":
					AdListener.Instance().installedApps.Add(words[1]);
					break;
				case "scene":
					Scene(words[1]);
					break;
				default:
					output.WriteLine("unknown line: " + line);
					break;
			}
		}
		catch (Exception e)
		{
			output.WriteLine("bad line: " + line + " (" + e.Message + ")");
		}
	}

	/// <summary>
	/// Uses the invariant culture, so 1.5 parses the same whatever the machine's decimal separator.
	/// </summary>
	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	public void Wait(float seconds)
	{
		// The frame count is seconds over the frame time, rounded: if deltaTime were 0.02, wait 1
		// runs 50 frames and wait 0.01 runs none. The bound is recomputed on each pass.
		for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
			Engine.Frame();
	}

	public void Press(float x, float y)
	{
		Engine.Pointer(new Vector3(x, y, 0), true, false);
		Engine.Frame();
	}

	public void Move(float x, float y)
	{
		Engine.Pointer(new Vector3(x, y, 0), false, false);
		Engine.Frame();
	}

	public void Release()
	{
		// Lifts at the current Input.mousePosition rather than at given coordinates.
		Engine.Pointer(Input.mousePosition, false, true);
		Engine.Frame();
	}

	public void Tap(float x, float y)
	{
		Press(x, y);
		Release();
	}

	// A frame a point; on the level menu the finger drags the scroll view, as its event trigger
	// would. The finger rests on the last point for two frames before it lifts.
	public void Drag(params Vector2[] points)
	{
		// Looked up once. When no ScrollViewScript exists, the drag is only pointer moves.
		ScrollViewScript scroll = UnityEngine.Object.FindObjectOfType(typeof(ScrollViewScript)) as ScrollViewScript;
		Press(points[0].x, points[0].y);
		for (int i = 1; i < points.Length; i++)
		{
			if (scroll != null)
			{
				// The scroll position moves opposite to the finger by the finger's share of the
				// whole strip. With 6 screens and a 720-pixel-wide screen the strip spans 5 × 720
				// = 3600 pixels, so a 360-pixel swipe to the left adds 0.1.
				scroll.GetComponent<ScrollRect>().horizontalNormalizedPosition -= (points[i].x - points[i - 1].x) / ((scroll.screens - 1) * Screen.width);
				Engine.Run(scroll.OnDrag);
			}
			Move(points[i].x, points[i].y);
		}
		Engine.Frame();
		Engine.Frame();
		if (scroll != null)
			Engine.Run(scroll.DragEnd);
		Release();
	}

	// Reaches a button only while it is active and its collider enabled.
	public bool Click(string name)
	{
		// Only the first object of that name that passes IsButton is clicked. Returning false
		// makes Execute print "no button".
		foreach (GameObject go in Engine.objects)
			if (go.name == name && IsButton(go))
			{
				Engine.Run(go.GetComponent<ClickBinding>().onClick);
				Engine.Frame();
				return true;
			}
		return false;
	}

	static bool IsButton(GameObject go)
	{
		// The binding is checked before collider, and Scenes.Clickable adds a Collider with every
		// ClickBinding.
		return go.activeInHierarchy && go.GetComponent<ClickBinding>() != null && go.collider.enabled;
	}

	public void Focus()
	{
		// The game loses focus and then regains it, with one frame each, so it sees a full leave
		// and return.
		Engine.Focus(false);
		Engine.Frame();
		Engine.Focus(true);
		Engine.Frame();
	}

	// Outside the game: the player likes the Facebook page or joins the VK group.
	public void Like(string id)
	{
		// One id feeds both networks, so a single like line serves whichever one the game checks.
		FB.likedPages.Add(id);
		VkApi.joinedGroups.Add(id);
	}

	public void Scene(string name)
	{
		Engine.Open(name);
		Engine.Frame();
	}

	public string Show()
	{
		// Lists, in this order: the scene, active labels, sprites with their screen points,
		// images, clickable buttons, GUI buttons with a point to tap, the AdMob state, and the
		// URLs opened since the previous show.
		StringBuilder text = new StringBuilder("scene " + Engine.sceneName + "\n");
		List<string> buttons = new List<string>();
		foreach (GameObject go in Engine.objects)
		{
			if (!go.activeInHierarchy)
				continue;
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.enabled)
				text.Append("label " + go.name + ": " + label.text + "\n");
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			if (sprite != null && sprite.sprite != null)
			{
				Vector3 at = ScreenPoint(sprite.transform.position, CameraOf(go));
				text.Append("sprite " + sprite.sprite.name + " (" + go.name + ") at " + Math.Round(at.x) + " " + Math.Round(at.y) + "\n");
			}
			Image image = go.GetComponent<Image>();
			if (image != null && image.sprite != null)
				text.Append("image " + go.name + ": " + image.sprite.name + "\n");
			if (IsButton(go))
				buttons.Add(go.name);
		}
		text.Append("buttons: " + string.Join(" ", buttons) + "\n");
		foreach (KeyValuePair<Rect, string> button in Engine.guiButtons)
			text.Append("gui \"" + button.Value.Replace("\n", " ") + "\": tap " + Math.Round(button.Key.x + button.Key.width / 2) + " " + Math.Round(Screen.height - button.Key.y - button.Key.height / 2) + "\n");
		AdmobAd admob = AdmobAd.Instance();
		text.Append("admob: banner " + (admob.bannerShown ? "shown" : "hidden") + ", interstitials shown " + admob.interstitialsShown + "\n");
		foreach (string url in Engine.openedUrls)
			text.Append("url " + url + "\n");
		// Cleared here, so each URL is listed by only one show.
		Engine.openedUrls.Clear();
		return text.ToString();
	}

	// Objects under a camera of their own (the ads container) are seen through it.
	static Camera CameraOf(GameObject go)
	{
		Transform root = go.transform;
		while (root.parent != null)
			root = root.parent;
		return root.GetComponent<Camera>() != null ? root.GetComponent<Camera>() : Camera.main;
	}

	public static Vector3 ScreenPoint(Vector3 world, Camera camera)
	{
		// With no camera the world point is returned unchanged.
		if (camera == null)
			return world;
		Vector3 center = camera.transform.position;
		// Maps an orthographic view onto the screen: the half-height is orthographicSize and the
		// half-width is that times aspect. With the camera at 0,0, size 5, aspect 0.5625 and a 720
		// by 1280 screen, world (1.1, -3.2) lands near (501, 230).
		return new Vector3(((world.x - center.x) / (camera.orthographicSize * camera.aspect) + 1) * Screen.width / 2,
		                   ((world.y - center.y) / camera.orthographicSize + 1) * Screen.height / 2, 0);
	}

	public void Dispose()
	{
		// Closes the ad service listener and detaches the engine's echo from this host's output.
		adService.Dispose();
		Engine.echo = null;
	}
}
