// The engine's part of a device: installs the game's files, runs the server stand-in, opens the boot scene,
// plays frames and passes on the user's touches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class Phone
{
	public readonly string Root;                 // the data folder
	public GameServer.Server Server;
	public readonly List<string> Lines = new List<string>();   // what the game logs, in order
	public Action<string> Print = delegate { };

	static string Assets { get { return Path.Combine(AppContext.BaseDirectory, "assets"); } }
	string DataPath { get { return Path.Combine(Root, "Data"); } }
	string StreamingAssets { get { return Path.Combine(DataPath, "StreamingAssets"); } }
	string Android { get { return Path.Combine(StreamingAssets, "android"); } }
	string Web { get { return Path.Combine(Root, "web"); } }

	public Phone(string root)
	{
		Root = Path.GetFullPath(root);
		Engine.Log += (type, text) =>
		{
			string line = (type == LogType.Log ? "" : type + ": ") + text;
			Lines.Add(line);
			Print(line);
		};
	}

	// The editor step, as Unity's build made the installed files; and the server's deployment.
	public void Install()
	{
		Engine.Reset();
		Engine.SetPaths(DataPath, StreamingAssets, Path.Combine(Root, "files"));
		Directory.CreateDirectory(Android);
		File.Copy(Path.Combine(Assets, "network.txt"), Path.Combine(Android, "network.txt"), true);
		DataBuilder.Build(Path.Combine(Assets, "data"), Path.Combine(Android, "data.wl"));
		ViewBuilder.Build(Assets, Android, DataPath);
		Engine.Reset();

		string urlBase = GameServer.Server.Setting(Path.Combine(Android, "network.txt"), "URL_BASE");
		Directory.CreateDirectory(Path.Combine(Web, "arale_android"));
		Directory.CreateDirectory(Path.Combine(Web, "res"));
		string webConfig = Path.Combine(Web, "arale_android", "config.wl");   // the server's first deployment; later the operator publishes there
		if (!File.Exists(webConfig)) File.Copy(Path.Combine(Android, "config.wl"), webConfig);
		File.WriteAllText(Path.Combine(Web, "res", "url.txt"), urlBase + "res/ad.png&" + urlBase + "res/ad.html");
		File.WriteAllBytes(Path.Combine(Web, "res", "ad.png"), new byte[0]);
	}

	// Starts the server stand-in and opens the boot scene; plays until the name dialog (first start), the sign-in panel
	// or the main menu is up.
	public bool Boot(float maxSeconds = 120)
	{
		Server = new GameServer.Server(Path.Combine(Android, "network.txt"), Web);
		Server.StorePath = Path.Combine(Root, "server.json");
		Server.Start();
		Engine.Reset();
		Engine.SetPaths(DataPath, StreamingAssets, Path.Combine(Root, "files"));
		ViewBuilder.Load(Path.Combine(Assets, "views", "boot.txt"));
		Engine.Play();
		return Engine.RunUntil(MenuUp, maxSeconds);
	}

	public static bool MenuUp()
	{
		return GameObject.Find("uiloading") == null && (Find("otherui/set_name") != null || Find("otherui/qiandao") != null || Find("mainmenu") != null
			|| Find("otherui/exchange_fail") != null);   // an offline start: the network failure's message, then the main menu
	}

	// The user leaves the game: the scene closes (the game saves in OnDestroy), then the server stops.
	public void Quit()
	{
		Engine.Quit();
		if (Server != null) Server.Stop();
		Server = null;
	}

	// ---------- the touch screen's part ----------

	// A step "name#n" is the n-th active one of same-named siblings (rows of a list), e.g. "grid/cell(Clone)#2".
	public static GameObject Find(string path)
	{
		string[] steps = path.Split('/');
		int i = Array.FindIndex(steps, s => s.Contains('#'));
		string head = i < 0 ? path : string.Join("/", steps, 0, i);
		GameObject go = GameObject.Find(head);
		if (go == null) go = GameObject.Find("1280_720(Clone)/" + head);
		for (; go != null && i >= 0 && i < steps.Length; i++)
		{
			string[] nameAt = steps[i].Split('#');
			int n = 1;
			if (nameAt.Length > 1) int.TryParse(nameAt[1], out n);
			GameObject row = null;
			foreach (Transform c in go.transform)
				if (c.name == nameAt[0] && c.gameObject.activeInHierarchy && --n == 0) { row = c.gameObject; break; }
			go = row;
		}
		return go;
	}

	// The click that NGUI would deliver to that object.
	public string Tap(string path)
	{
		GameObject go = Find(path);
		if (go == null) return "no such object on screen: " + path;
		UICamera.Notify(go, "OnClick", null);
		Engine.Step();
		return null;
	}

	// A finger pressed and lifted on the screen where the object is: raw input that the game reads itself (Input and its
	// own raycasts), as on a screen covered by a mask, e.g. the tutorial's highlighted buttons. NGUI's click is Tap.
	public string Touch(string path)
	{
		GameObject go = Find(path);
		if (go == null) return "no such object on screen: " + path;
		Camera cam = NGUITools.FindCameraForLayer(go.layer);
		if (cam == null) return "no camera shows " + path;
		Collider c = go.GetComponent<Collider>();
		Vector2 at = cam.WorldToScreenPoint(c != null ? c.bounds.center : go.transform.position);
		Engine.Touch(0, at, TouchPhase.Began);
		Engine.Step();
		Engine.Touch(0, at, TouchPhase.Ended);
		Engine.Step();
		return null;
	}

	public string Type(string path, string text)
	{
		GameObject go = Find(path);
		UIInput input = go == null ? null : go.GetComponent<UIInput>();
		if (input == null) return "no input field on screen: " + path;
		input.value = text;
		Engine.Step();
		return null;
	}

	public string Swipe(string dir)
	{
		Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f), by;
		switch (dir)
		{
			case "up": by = new Vector2(0, 200); break;
			case "down": by = new Vector2(0, -200); break;
			case "left": by = new Vector2(-200, 0); break;
			case "right": by = new Vector2(200, 0); break;
			default: return "swipe up|down|left|right";
		}
		Engine.Touch(0, from, TouchPhase.Began);
		Engine.Step();
		Engine.Touch(0, from + by * 0.5f, TouchPhase.Moved);
		Engine.Step();
		Engine.Touch(0, from + by, TouchPhase.Ended);
		Engine.Step();
		return null;
	}

	// A key of the device for one frame (the back key is Escape).
	public string Key(string name)
	{
		KeyCode key;
		if (!Enum.TryParse(name, true, out key)) return "no such key: " + name;
		Engine.Key(key);
		Engine.Step();
		return null;
	}

	// The phone held tilted: x from -1 (left) to 1 (right), as Input.acceleration.x gives it; 0 holds it level.
	public void Tilt(float x)
	{
		Engine.Acceleration = new Vector3(x, 0f, -(float)Math.Sqrt(1 - x * x));
	}

	// The user switches to another app and comes back.
	public void Pause()
	{
		Engine.SendApplicationPause(true);
		Engine.Step();
		Engine.SendApplicationPause(false);
		Engine.Step();
	}

	// The user waits: frames pass at the device's pace, so the wall clock that the game also reads (SystemTime, the
	// lucky wheel's DateTime.Now) moves with the game's time.
	public void Wait(float seconds)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		int n = (int)Math.Round(seconds / Engine.FrameTime);
		for (int i = 0; i < n; i++)
		{
			int ahead = (int)(i * Engine.FrameTime * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0) System.Threading.Thread.Sleep(ahead);
			Engine.Step();
		}
	}

	// The labels under an object, one a line: path = text (a digit-sprite number shows its value).
	public string Show(string path)
	{
		GameObject go = Find(path);
		if (go == null) return "no such object on screen: " + path;
		StringBuilder sb = new StringBuilder();
		Show(go.transform, path.Substring(path.LastIndexOf('/') + 1), sb);
		return sb.ToString().TrimEnd('\n');
	}

	static void Show(Transform t, string path, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return;
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(label.text)) sb.Append(path).Append(" = ").Append(label.text).Append('\n');
		wlNumber number = t.GetComponent<wlNumber>();
		if (number != null) sb.Append(path).Append(" = ").Append(number.num).Append('\n');
		foreach (Transform c in t) Show(c, path + "/" + c.name, sb);
	}
}
