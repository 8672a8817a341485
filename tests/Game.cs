// Starts the game as the start does (install, server stand-in, boot scene) in a fresh data folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share static state (Engine and the Instance singletons), so the assembly runs them one
/// at a time.
/// </summary>
public static class Game
{
	// A first start: installs the game, registers the new player, signs in and closes the reward: the main menu.
	public static Phone Start()
	{
		Phone phone = Boot(NewRoot());
		Tap(phone, "otherui/set_name/button");
		Wait(phone, () => Phone.Find("otherui/qiandao") != null);
		Tap(phone, "otherui/qiandao/gameobject/close_btn");
		Wait(phone, () => Phone.Find("otherui/exchang_suc") != null);
		Tap(phone, "otherui/exchang_suc/sub_bg/btn-down");
		Wait(phone, () => Phone.Find("mainmenu/money_bar") != null);
		return phone;
	}

	public static string NewRoot()
	{
		// Each call gives a new folder under the temp path, named with a 32-digit Guid, so a test
		// never starts on another test's saved data.
		return Path.Combine(Path.GetTempPath(), "arale-test-" + Guid.NewGuid().ToString("N"));
	}

	public static Phone Boot(string root)
	{
		Phone phone = new Phone(root);
		phone.Install();
		Assert.True(phone.Boot(), "the boot did not reach the first screen");
		return phone;
	}

	public static void Tap(Phone phone, string path)
	{
		// phone.Tap gives null when the tap went through; any other value fails the test and is
		// shown.
		Assert.Null(phone.Tap(path));
	}

	public static void Wait(Phone phone, Func<bool> done, float seconds = 30)
	{
		Assert.True(Engine.RunUntil(done, seconds), "timed out");
	}

	public static string Label(string path)
	{
		GameObject go = Phone.Find(path);
		Assert.NotNull(go);
		wlNumber number = go.GetComponent<wlNumber>();
		// A wlNumber's value wins over the UILabel text. A label with neither component throws.
		return number != null ? number.num.ToString() : go.GetComponent<UILabel>().text;
	}
}
