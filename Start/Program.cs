// The start: installs the game's files, runs the server stand-in, plays the boot scene and passes on touches.
using System;
using System.Globalization;
using System.IO;

public static class Program
{
	/// <summary>
	/// Reads one command per line until input ends, the user types quit, or the game asks to quit;
	/// each of these paths calls Phone.Quit before returning 0.
	/// </summary>
	public static int Main(string[] args)
	{
		Phone phone = new Phone(args.Length > 0 ? args[0] : "data");
		phone.Install();
		// Set only after Install, so log lines written during install are kept in phone.Lines but
		// not printed.
		phone.Print = Console.WriteLine;
		if (!phone.Boot()) Console.WriteLine("(the main menu did not come up)");
		Console.WriteLine("> tap PATH | touch PATH | type PATH TEXT | swipe up|down|left|right | tilt X | key NAME | pause | wait SECONDS | show PATH | quit");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// The line is split into at most three words, so the text for type keeps its spaces:
			// "type a/b hello world" gives w[2] "hello world".
			string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			string answer = null, rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : null;   // a path may hold spaces ("scroll view")
			switch (w[0])
			{
				case "tap": answer = rest != null ? phone.Tap(rest) : "tap PATH"; break;
				case "touch": answer = rest != null ? phone.Touch(rest) : "touch PATH"; break;
				case "type": answer = w.Length > 2 ? phone.Type(w[1], w[2]) : "type PATH TEXT"; break;
				case "key": answer = w.Length > 1 ? phone.Key(w[1]) : "key NAME"; break;
				case "pause": phone.Pause(); break;
				case "swipe": answer = phone.Swipe(w.Length > 1 ? w[1] : ""); break;
				case "wait":
					if (Number(w, out float s)) phone.Wait(s);
					else answer = "wait SECONDS";
					break;
				case "tilt":
					// Limited to -1..1 because Tilt takes the square root of 1 - x*x.
					if (Number(w, out float x) && Math.Abs(x) <= 1) phone.Tilt(x);
					else answer = "tilt X (-1 left to 1 right)";
					break;
				case "show": answer = rest != null ? phone.Show(rest) : "show PATH"; break;
				case "quit": phone.Quit(); return 0;
				default: answer = "unknown command: " + w[0]; break;
			}
			if (answer != null) Console.WriteLine(answer);
			if (UnityEngine.Engine.QuitRequested) { Console.WriteLine("(the game quit)"); break; }
		}
		phone.Quit();
		return 0;
	}

	static bool Number(string[] w, out float value)
	{
		value = 0;
		// Parses with the invariant culture, so "0.5" reads the same under any system locale; a
		// missing argument gives false.
		return w.Length > 1 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}
}
