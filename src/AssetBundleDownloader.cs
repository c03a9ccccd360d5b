/*
 * Connects the threaded bundle downloader to the scene UI. It supplies the remote root, locks the
 * download button while files download and re-enables it with a retry label on failure, and sends
 * progress and status text to the progress bar. When every bundle is on disk, it flags
 * GameController and asks ResourceManager to load one bundle. It stops downloads on pause or
 * disable, and on resume restarts through Init only if the download had started and hasn't
 * finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleDownloader : AssetBundleDownloaderBaseThread {
    public Button downloadButton;

    /// <summary>
    /// The base appends the platform folder and then "files.txt" or a bundle name, so this value
    /// must end with a slash.
    /// </summary>
    override public string REMOTE_ASSETBUNDLE_URL {
        get {
            return "http://ar-bundles.example/v5/";
        }
    }

    protected override void OnAssetBundleDownloadFinished() {
        // The base call first stores the completion flag in PlayerPrefs, so later Init calls skip
        // downloading.
        base.OnAssetBundleDownloadFinished();
        GameController.instance.isAssetDownloadedFinished = true;

        ResourceManager.GetInstance ().LoadAssetBundle ("bundle_dalletia.asset", OnBundleLoaded);
    }

    protected void OnBundleLoaded(string bundleName){
        ResourceManager.GetInstance().isAssetLoadedFinished = true;
        Debug.Log (Time.time + " " + bundleName + " loaded");
    }

    protected bool downloadStopped = false;
    protected override void OnAssetBundleDownloadBegin(string fileName, int progress, int total) {
        base.OnAssetBundleDownloadBegin(fileName, progress, total);
        downloadButton.interactable = false;
    }

    protected override void OnAssetBundleDownloadProgress(string fileName, float totalProgress, float fileProgress) {
        base.OnAssetBundleDownloadProgress(fileName, totalProgress, fileProgress);
        progressBar.UpdateProgress(totalProgress);
    }

    /// <summary>
    /// Shows status text on the progress bar, resetting the bar to zero.
    /// </summary>
    protected override void DebugMessage(string msg) {
        progressBar.UpdateProgress(0.0f, msg);
    }

    protected override void OnDownloadFailed() {
        base.OnDownloadFailed();
        downloadButton.interactable = true;
        downloadButton.GetComponentInChildren<Text>().text = "重试下载";
    }

    protected bool isFirstPause = true;

    protected void OnApplicationPause(bool pause)
    {

        print ("切入切出");

        // The first pause callback is ignored, so only later switches out of or into the app stop
        // or restart downloads.
        if (isFirstPause) {
            isFirstPause = false;
            return;
        }

        if(pause){
            Debug.Log("PAUSE");
            StopDownload();
            downloadStopped = true;
            // isPaused makes the next CheckAllFiles reuse lastTotalDownloadSize, keeping the
            // overall progress scale.
            isPaused = true;
        }
        else{
            Debug.Log("isDownloadBegun:"+isDownloadBegun);
            // Init fetches files.txt again, and HttpDownLoad resumes partial bundle files from
            // their current length.
            if(!GameController.instance.isAssetDownloadedFinished&&needToResumeDownload){
                Debug.Log("FOCUS");
                Init();
            }


            downloadStopped = false;
        }

    }

    protected void OnDisable() {
        StopDownload();
    }
}
