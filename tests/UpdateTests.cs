using System;
using System.IO;
using UnityEngine;
using Xunit;

public class UpdateTests
{
	const string RoleName = "mainmenu/menus/menurole/background/box/rolename";

	// The operator's release: the editor step on the game's sources with the first role's name changed and data.wl's
	// version (and the config's) bumped; the new config.wl goes on the server, data.wl too unless withFile is false.
	static string Publish(string root, bool withFile)
	{
		// Builds in a fresh root so the bundled sources stay unchanged for other tests.
		string src = Path.Combine(AppContext.BaseDirectory, "assets"), build = Game.NewRoot(), assets = Path.Combine(build, "assets");
		foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(assets, Path.GetRelativePath(src, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		string config = Path.Combine(assets, "views", "config.txt"), chars = Path.Combine(assets, "data", "DataCharacters.txt");
		// The leading newline limits the match to a line that starts with "data 1 ".
		File.WriteAllText(config, File.ReadAllText(config).Replace("version 1", "version 2").Replace("\ndata 1 ", "\ndata 2 "));
		File.WriteAllText(chars, File.ReadAllText(chars).Replace("1001\t经典阿拉蕾\t经典阿拉蕾", "1001\t经典阿拉蕾\t新版阿拉蕾"));
		Engine.Reset();
		DataBuilder.Build(Path.Combine(assets, "data"), Path.Combine(build, "data.wl"));
		ViewBuilder.Build(assets, Path.Combine(build, "android"), Path.Combine(build, "Data"));
		string web = Path.Combine(root, "web", "arale_android");
		// Overwrites the config.wl already on the server.
		File.Copy(Path.Combine(build, "android", "config.wl"), Path.Combine(web, "config.wl"), true);
		if (withFile) Upload(root, Path.Combine(build, "data.wl"));
		// Returned so a test can upload the same build later and compare bytes.
		return Path.Combine(build, "data.wl");
	}

	static void Upload(string root, string dataWl)
	{
		Directory.CreateDirectory(Path.Combine(root, "web", "arale_android", "ver1"));
		// Overwrites any data.wl uploaded earlier.
		File.Copy(dataWl, Path.Combine(root, "web", "arale_android", "ver1", "data.wl"), true);
	}

	static string Writable(string root, string file) { return Path.Combine(root, "files", "webresources", file); }

	// Each FileDownload hands its result to VersionManager ("Func!!!!") on a frame after its thread ends ("loadend2 ..."
	// is the thread's last line), then goes. The thread takes wall-clock time: the user waits at the device's pace.
	static void WaitForDownload(Phone phone)
	{
		// All three must hold: the result was handed back, the thread finished, and the component
		// is gone.
		Func<bool> done = () => phone.Lines.Contains("Func!!!!") && phone.Lines.Exists(l => l.StartsWith("loadend2"))
			&& UnityEngine.Object.FindObjectOfType<FileDownload>() == null;
		// Polls at most 300 times at 0.1 s each, so a download gets up to about 30 seconds before
		// the assert fails.
		for (int i = 0; i < 300 && !done(); i++) phone.Wait(0.1f);
		Assert.True(done(), "the download did not end");
	}

	// No FileDownload was started: none is running and none has handed back a result.
	static void NothingDownloaded(Phone phone)
	{
		Assert.Null(UnityEngine.Object.FindObjectOfType<FileDownload>());
		Assert.DoesNotContain("Func!!!!", phone.Lines);
	}

	[Fact]
	public void ANewerDataFileOnTheServerIsDownloadedAndUsedOnTheNextStart()
	{
		Phone phone = Game.Start();
		string root = phone.Root;
		Assert.Equal("经典阿拉蕾", Game.Label(RoleName));
		NothingDownloaded(phone);                                // the server holds the installed version
		phone.Quit();
		Publish(root, true);

		Phone again = Game.Boot(root);
		WaitForDownload(again);
		again.Quit();
		Assert.Contains("Change Config!!!", again.Lines);
		Assert.Contains("loadend True", again.Lines);
		Assert.Equal(File.ReadAllBytes(Path.Combine(root, "web", "arale_android", "ver1", "data.wl")), File.ReadAllBytes(Writable(root, "data.wl")));

		Phone third = Game.Boot(root);
		try
		{
			Assert.Equal("新版阿拉蕾", Game.Label(RoleName));
			// Runs the engine a little so that a download started at boot would show before the
			// check.
			Engine.Run(3);
			NothingDownloaded(third);                            // the writable copy is current
		}
		finally { third.Quit(); }
	}

	[Fact]
	public void AFailedDownloadLeavesTheInstalledFileAndIsRetriedOnTheNextStart()
	{
		Phone phone = Game.Start();
		string root = phone.Root;
		phone.Quit();
		string dataWl = Publish(root, false);   // the new config is up, its data.wl not yet

		Phone again = Game.Boot(root);
		try
		{
			WaitForDownload(again);
			Assert.Contains("loadend False", again.Lines);
			// A failed download must leave no writable data.wl behind.
			Assert.False(File.Exists(Writable(root, "data.wl")));
			Assert.Equal("经典阿拉蕾", Game.Label(RoleName));
		}
		finally { again.Quit(); }

		Upload(root, dataWl);
		Phone third = Game.Boot(root);
		WaitForDownload(third);
		third.Quit();
		Assert.Single(third.Lines, l => l == "Func!!!!");     // data.wl alone, under its own name
		Assert.Contains("loadend True", third.Lines);
		Assert.Equal(File.ReadAllBytes(dataWl), File.ReadAllBytes(Writable(root, "data.wl")));
	}
}
