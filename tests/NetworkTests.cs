using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class NetworkTests : IDisposable
{
	/// <summary>
	/// Stops the host after each test; xUnit calls Dispose once per test instance.
	/// </summary>
	public void Dispose() { Host.Stop(); }

	[Fact]
	public void VersionCodeRequestGoesThroughPHPHandlerToTheServer()
	{
		TestGame.Start();
		PHPConnectManager php = PHPConnectManager.Instance;
		Assert.True(php.IsConnected);
		string received = null;
		// The callback stores the reply, and the test waits up to five seconds for it.
		php.onVersionCodeReceive = delegate(string pCode) { received = pCode; };
		php.SendRequest_GetVersionCode();
		Assert.True(TestGame.RunUntil(() => received != null, 5f));
		string version = System.IO.File.ReadAllLines(System.IO.Path.Combine(Application.dataPath, "Server", "version.txt"))[0].Trim();
		Assert.Equal(Convert.ToHexString(System.Text.Encoding.UTF8.GetBytes(version)), received);	// the version text under Assets/Server, hex-coded
	}

	[Fact]
	public void RepliesOnlyCountOnceForAnIssuedConnectID()
	{
		TestGame.Start();
		PHPConnectManager php = PHPConnectManager.Instance;
		List<string> received = new List<string>();
		php.onUTCNowReceive = delegate(string pTime) { received.Add(pTime); };
		// A reply that names a connect ID never issued is dropped without calling the callback,
		// while an empty reply calls it with "Fail".
		php.PutUTCNow("12345;2026-01-01 00:00:00");	// never issued
		Assert.Empty(received);
		php.PutUTCNow(string.Empty);
		Assert.Equal(new[] { "Fail" }, received);
	}

	[Fact]
	public void AssetBundleVersionsComeFromTheDownloadedTables()
	{
		TestGame.Start();
		// A bundle listed in the downloaded tables reports its version, 1 for the city model, and
		// an unknown name reports 0.
		Assert.Equal(1, NetworkUpdateManager.Instance.GetAssetBundleVersion("MapCity_01"));
		Assert.Equal(0, NetworkUpdateManager.Instance.GetAssetBundleVersion("NoSuchBundle"));
	}

	/// <summary>A file:// folder holding a one-object bundle for each name, and a bundle manager of its own.</summary>
	private static string BundleFolder(params string[] pNames)
	{
		// A fresh folder named by a GUID under the temp path keeps tests from sharing files, and
		// each name gets a .unity3d file. The returned URL ends in a slash, so bundle names can be
		// appended to it.
		string dir = Path.Combine(Path.GetTempPath(), "bundles-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		foreach(string name in pNames) File.WriteAllText(Path.Combine(dir, name + ".unity3d"), ".\n");
		return "file://" + dir + "/";
	}

	private static AssetStreamingManager NewStreamingManager()
	{
		// Resets the engine and clears its level-load handler before adding a new streaming
		// manager on an object of its own.
		Engine.Reset();
		Engine.LoadLevelHandler = null;
		return new GameObject("AssetStreamingManager").AddComponent<AssetStreamingManager>();
	}

	[Fact]
	public void ACacheLoadWithNoneOfFiveVersionsCachedLoadsTheVersionItsPathNames()
	{
		string folder = BundleFolder("Tower_v1", "Tower_v2");
		AssetBundleLoader loader = new AssetBundleLoader();
		// Runs the cache load as a coroutine on the new manager for "Tower", with 6 as the last
		// argument and only the v1 and v2 files present; the test then expects the v1 file cached
		// as version 1.
		NewStreamingManager().StartCoroutine(loader.__LoadFromCacheAsync<UnityEngine.Object>("Tower", folder, 6));
		Assert.True(TestGame.RunUntil(() => loader.IsAssetObjectReady || loader.IsLoadError, 2f));
		Assert.True(Caching.IsVersionCached(folder + "Tower_v1.unity3d", 1));
	}

	[Fact]
	public void SceneDownloadsKeepTheirBundleAndAPlainNameEndsTheDownload()
	{
		string folder = BundleFolder("Arena");
		AssetStreamingManager streaming = NewStreamingManager();
		// A level loaded from the folder keeps its bundle in currSceneBundle, and a plain scene
		// name loads afterwards without leaving the download flag set.
		streaming.DownloadAndLoadLevel(folder + "Arena");
		Assert.True(TestGame.RunUntil(() => streaming.isCurrSceneLoaded && !streaming.isDownloading, 2f));
		Assert.NotNull(streaming.currSceneBundle);

		streaming.DownloadAndLoadLevel("Main");	// a scene built into the player
		Assert.True(TestGame.RunUntil(() => streaming.isCurrSceneLoaded && !streaming.isDownloading, 2f), "the download stayed busy");
	}

	[Fact]
	public void BundleRequestsEndEvenWhenMissingAndRepeatsShareTheAssets()
	{
		string folder = BundleFolder("Props");
		AssetStreamingManager streaming = NewStreamingManager();
		// A missing bundle and a plain name without a folder both end up flagged as loaded, so
		// neither leaves the manager busy.
		AssetBundleContainer missing = streaming.GetAssetBundleContainer(folder + "NoSuchBundle");
		Assert.True(TestGame.RunUntil(() => missing.isBundleLoaded, 2f), "a missing bundle kept the download busy");
		AssetBundleContainer plain = streaming.GetAssetBundleContainer("Props");
		Assert.True(TestGame.RunUntil(() => plain.isBundleLoaded && !streaming.isDownloading, 2f), "a plain name kept the download busy");

		// With the busy flag set by hand, two requests for the same path are made while a download
		// counts as running; once the flag clears, both finish and return the same asset object.
		streaming.isDownloading = true;	// while another download runs, the same bundle is asked for twice
		AssetBundleContainer first = streaming.GetAssetBundleContainer(folder + "Props");
		AssetBundleContainer again = streaming.GetAssetBundleContainer(folder + "Props");
		streaming.isDownloading = false;
		Assert.True(TestGame.RunUntil(() => first.isBundleLoaded && again.isBundleLoaded, 2f));
		Assert.NotNull(first.GetAsset("Props"));
		Assert.Same(first.GetAsset("Props"), again.GetAsset("Props"));
	}
}
