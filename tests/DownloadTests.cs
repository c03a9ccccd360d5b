// The download jobs: files.txt, the bundles checked by MD5, downloaded with progress, resumed,
// read into ResourceManager and loaded.
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds the scene in its own fresh data folder, points the proxy at a server or at a
/// dead port, and runs frames until a condition holds or a timeout passes.
/// </summary>
public class DownloadTests : SceneTest {
    /// <summary>
    /// Takes each line of the server's v5/files.txt up to its first '|' as a file name, so
    /// "bundle_dalletia.asset|hash|size" names bundle_dalletia.asset, and requires the local copy
    /// in dataDir to match it byte for byte; a listed file missing locally fails the read.
    /// </summary>
    private void AssertSameAsServer(string root) {
        foreach (string line in File.ReadAllLines(root + "/v5/files.txt")) {
            string name = line.Split('|')[0];
            Assert.Equal(File.ReadAllBytes(root + "/v5/" + name), File.ReadAllBytes(dataDir + "/" + name));
        }
    }

    [Fact]
    public void FirstStartOnWifiDownloadsEveryFileAndLoadsTheBundleAfterItsDependency() {
        Serve(samples);
        Start();
        Assert.True(RunUntil(Loaded));
        AssertSameAsServer(samples);
        Assert.Equal(1f, Get<Image>("Canvas/ProgressBar/Bar").fillAmount);
        Assert.Equal("true", PlayerPrefs.GetString("existsAssetKey"));
        Assert.True(GameController.instance.isAssetDownloadedFinished);
        string text = log.ToString();
        // The range runs from 0 to the index of the dalletia load, so the common bundle must be
        // logged, and logged first; if dalletia was never logged its index is -1 and no value can
        // pass.
        Assert.InRange(text.IndexOf("loaded: " + dataDir + "/bundle_common.asset"), 0, text.IndexOf("loaded: " + dataDir + "/bundle_dalletia.asset"));
    }

    [Fact]
    public void SecondStartRequestsNothingAndLoadsTheBundlesAgain() {
        Serve(samples);
        Start();
        Assert.True(RunUntil(Loaded));
        // With the proxy at a dead port, any request from the second start fails, so the load must
        // come from the local files alone; Restart also clears ResourceManager's instance so
        // Loaded reflects the new start.
        ServerDown();
        Restart();
        // Checked once, not through RunUntil, so the reload must finish within the single frame
        // Start runs.
        Assert.True(Loaded());
        Assert.True(GameController.instance.isAssetDownloadedFinished);
        Assert.NotNull(ResourceManager.GetInstance().LoadAsset("Chunjie"));
    }

    [Fact]
    public void StartOnMobileDataTellsTheSizeAndDownloadsOnInit() {
        // 3 * 1024 * 1024 = 3145728 bytes, which the hint is expected to show as 3.0M.
        Serve(ServerWithBigBundle(3 * 1024 * 1024));
        Start(true);
        Assert.True(RunUntil(() => Active("Canvas/WifiHintPanel")));
        Assert.Equal("继续使用AR资源约需要消耗3.0M流量", Get<Text>("Canvas/WifiHintPanel/Text (1)").text);
        // While the hint shows, the progress bar is scaled to zero and nothing has been
        // downloaded.
        Assert.Equal(Vector3.zero, Example.Find("Canvas/ProgressBar").transform.localScale);
        Assert.False(File.Exists(dataDir + "/bundle_dalletia.asset"));

        // Tapping Init is the confirmation; after it the bar returns to scale one.
        Run("tap GameController AssetBundleDownloader.Init");
        Assert.True(RunUntil(Loaded));
        Assert.Equal(Vector3.one, Example.Find("Canvas/ProgressBar").transform.localScale);
    }

    [Fact]
    public void ServerDownOffersARetryThatCompletes() {
        // No Serve here, so the proxy still points at the dead port the constructor chose.
        Start();
        Assert.True(RunUntil(() => Get<Text>("Canvas/DownloadButton/Text").text == "重试下载"));
        Assert.True(Get<Button>("Canvas/DownloadButton").interactable);
        Assert.Equal("下载失败，请检查网络连接后重试", Get<Text>("Canvas/ProgressBar/Text").text);

        // Serve swaps the proxy to the live server before the retry tap, so the retry reaches it.
        Serve(samples);
        Run("tap GameController AssetBundleDownloader.Init");
        Assert.True(RunUntil(Loaded));
        AssertSameAsServer(samples);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AFileListGetThatFailsAfterItsHeadOffersARetryThatCompletes(bool drop) {
        // Either way HEAD reports the full length; with drop false the GET answers 500, with drop
        // true it sends 10 bytes and aborts after 500 ms.
        ServeFailingGet(drop);
        Start();
        Assert.True(RunUntil(() => Get<Text>("Canvas/DownloadButton/Text").text == "重试下载"));

        Serve(samples);
        Run("tap GameController AssetBundleDownloader.Init");
        Assert.True(RunUntil(Loaded));
        AssertSameAsServer(samples);
    }

    [Fact]
    public void StartOnMobileDataWithTheServerDownShowsTheHintWithoutAnError() {
        Start(true);
        Assert.True(RunUntil(() => Active("Canvas/WifiHintPanel")));
        // The captured error log must hold no exception text, even though the size request fails.
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void PauseStopsTheDownloadAndResumeContinuesItFromWhereItStopped() {
        // 64 MiB keeps the download running long enough to pause it midway.
        int size = 64 * 1024 * 1024;
        string root = ServerWithBigBundle(size);
        string partial = dataDir + "/bundle_dalletia.asset";
        Serve(root);
        Start();
        Assert.True(RunUntil(() => File.Exists(partial) && new FileInfo(partial).Length > 0));
        Run("pause");
        Thread.Sleep(500);
        // Two samples 500 ms apart must be equal, so writing has stopped, and the range 1 to size
        // - 1 proves the file is partial.
        long stopped = new FileInfo(partial).Length;
        Thread.Sleep(500);
        Assert.Equal(stopped, new FileInfo(partial).Length);
        Assert.InRange(stopped, 1, size - 1);

        Run("resume");
        // The longer 60 s limit allows for the large file; the byte comparison then proves the
        // resumed file is whole.
        Assert.True(RunUntil(Loaded, 60));
        AssertSameAsServer(root);
    }

    [Theory]
    [InlineData(null, true)]
    [InlineData(5, true)]
    [InlineData(6, false)]
    public void AVersionBelowSixDeletesTheBundles(int? stored, bool deleted) {
        Downloaded();
        if (stored == null) {
            File.Delete(dataDir + "/PlayerPrefs.txt");
        }
        else {
            PlayerPrefs.SetInt("version", stored.Value);
        }
        Start(true);
        Assert.Equal(deleted, !File.Exists(dataDir + "/bundle_dalletia.asset"));
        Assert.True(File.Exists(dataDir + "/files.txt"));
        Assert.Equal(deleted ? "false" : "true", PlayerPrefs.GetString("existsAssetKey"));
        Assert.Equal(6, PlayerPrefs.GetInt("version"));
    }

    [Fact]
    public void AfterAVersionResetTheServersNewFileListIsDownloadedWhole() {
        // The local files.txt is the sample one, but the server's differs in its first line, and
        // the whole new list must replace it.
        Downloaded();
        PlayerPrefs.SetInt("version", 5);
        string root = ServerWithBigBundle(3 * 1024 * 1024);
        Serve(root);
        Start();
        Assert.True(RunUntil(Loaded));
        Assert.Equal(File.ReadAllBytes(root + "/v5/files.txt"), File.ReadAllBytes(dataDir + "/files.txt"));
        AssertSameAsServer(root);
    }

    [Fact]
    public void DeleteAssetBundleOfEitherBaseDeletesTheBundleFiles() {
        Downloaded();
        AssetBundleDownloaderBaseThread.DeleteAssetBundle();
        // Order sorts the paths so the comparison does not rest on directory order; only files.txt
        // and PlayerPrefs.txt may remain.
        Assert.Equal(new[] { dataDir + "/files.txt", dataDir + "/PlayerPrefs.txt" }, Directory.GetFiles(dataDir).Order());
        // An empty bundle is recreated so the other class's DeleteAssetBundle has something to
        // remove.
        File.WriteAllText(dataDir + "/bundle_common.asset", "");
        AssetBundleDownloaderBase.DeleteAssetBundle();
        Assert.False(File.Exists(dataDir + "/bundle_common.asset"));
    }

    [Fact]
    public void TheManifestGivesLowerCaseAssetNamesAndDependencyFileNames() {
        File.WriteAllLines(dataDir + "/files.txt", new[] { "bundle_dalletia.asset.manifest|0|1", "bundle_common.asset|0|1", "bundle_dalletia.asset|0|1" });
        // The manifest names the asset in mixed case and its dependency by an absolute path from
        // elsewhere; the test expects lookup by "MIXED" to give "mixed" and the dependency to load
        // from dataDir by file name.
        File.WriteAllLines(dataDir + "/bundle_dalletia.asset.manifest", new[] { "Assets:", "- Assets/Prefabs/MiXeD.prefab", "Dependencies:", "- D:/Build/AssetBundles/bundle_common.asset" });
        File.WriteAllText(dataDir + "/bundle_dalletia.asset", "");
        File.WriteAllText(dataDir + "/bundle_common.asset", "");
        // Version 6 with existsAssetKey "true" makes the start treat the files as already
        // downloaded, so no server is needed.
        PlayerPrefs.SetInt("version", 6);
        PlayerPrefs.SetString("existsAssetKey", "true");
        Start();
        Assert.True(Loaded());
        Assert.Equal("mixed", ResourceManager.GetInstance().LoadAsset("MIXED").name);
        Assert.Contains("loaded: " + dataDir + "/bundle_common.asset", log.ToString());
    }
}
