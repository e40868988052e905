using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NetworkTests : IDisposable
{
	public void Dispose() { Host.Stop(); }

	[Fact]
	public void VersionCodeRequestGoesThroughPHPHandlerToTheServer()
	{
		TestGame.Start();
		PHPConnectManager php = PHPConnectManager.Instance;
		Assert.True(php.IsConnected);
		string received = null;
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
		php.PutUTCNow("12345;2026-01-01 00:00:00");	// never issued
		Assert.Empty(received);
		php.PutUTCNow(string.Empty);
		Assert.Equal(new[] { "Fail" }, received);
	}

	[Fact]
	public void AssetBundleVersionsComeFromTheDownloadedTables()
	{
		TestGame.Start();
		Assert.Equal(1, NetworkUpdateManager.Instance.GetAssetBundleVersion("MapCity_01"));
		Assert.Equal(0, NetworkUpdateManager.Instance.GetAssetBundleVersion("NoSuchBundle"));
	}
}
