using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.IO;
using System.Text;
using Vuforia;




public abstract class AssetBundleDownloaderBaseThread : MonoBehaviour {
    //下载文件的长度
    protected long currentDownloadSize;
    protected long totalDownloadSize;

    protected long lastTotalDownloadSize;
    protected bool isPaused;
    protected bool isFileListDownloaded;
    protected bool isDownloadBegun;

    //用于下载的文件的地址
    private string assetBundleURL;
    private string streamingAssetsPathURL;
    private ResourceManager resourceManager;

    private List<DownloadInfo> assetBundleDownloadStatus = new List<DownloadInfo>();
    private List<HttpDownLoad> downloadList = new List<HttpDownLoad> ();
    public static AssetBundleDownloaderBaseThread instance;
    public ProgressBar progressBar;

    public int maxTimeout = 10;

    //存储一个action方法，在下次一边update是方法会被执行，执行之后移除
    //因为file.txt的下载放在后台线程中，要通过Thread安全的方式调用action方法
    public Dictionary<string, Action<HttpDownLoad>> actionTable = new Dictionary<string, Action<HttpDownLoad>> ();

    protected Dictionary<Action<HttpDownLoad>, HttpDownLoad> actionQueue = new Dictionary<Action<HttpDownLoad>, HttpDownLoad> ();
    protected bool needToResumeDownload;

    private const string existsAssetKey = "existsAssetKey";
    private float assetBundleSizeMB;

    public abstract string REMOTE_ASSETBUNDLE_URL {get;}

    private void Awake()
    {
        instance = this;
    }

    protected virtual void OnAssetBundleDownloadFinished() {
        Debug.Log("所有AssetBundle文件已经下载完毕");
        PlayerPrefs.SetString(existsAssetKey, "true");
    }

    protected virtual void OnAssetBundleDownloadBegin(string fileName, int progress, int total) { }

    protected virtual void OnAssetBundleDownloadProgress(string fileName, float totalProgress, float fileProgress) { }


    protected virtual void DebugMessage(string msg) {
        Debug.Log(msg);
    }

    //在start方法里播放wifi框，游戏打开的同时用户不会感到那么卡顿；
    private void Start()
    {
        actionTable.Add ("OnFileListDownloaded", OnFileListDownloaded);

        ShowWifiHint();
    }
    protected void OnBundleLoaded(string bundleName){
        ResourceManager.GetInstance().isAssetLoadedFinished = true;
        Debug.Log (Time.time + " " + bundleName + " loaded");
    }

    //显示wifi的提示框，若是wifi环境下进行下载，那么不显示，若不是wifi环境下，显示框
    //第一次进入该方法时用的是ar项目刚得到的files.txt，之后是下载到上下文件目录下的file.txt，两个file一样不一样；
    //在此过程中，会得到新ab包的总容量；同时判断是不是wifi环境，如果是则直接init下载；
    public void ShowWifiHint(){
        StartCoroutine(WifiInit());
    }

    IEnumerator WifiInit()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
            if (PlayerPrefs.GetString(existsAssetKey) == "true") {
                Init ();
                yield break;
            }

            assetBundleURL = REMOTE_ASSETBUNDLE_URL + GetPlatformSuffix ();
            yield return StartCoroutine (DownLoadFilesTxt (assetBundleURL + "files.txt"));
            GameController.instance.WifiPanel.text = "继续使用AR资源约需要消耗" + assetBundleSizeMB.ToString ("0.0M流量");
            progressBar.transform.localScale = Vector3.zero;
        }
        else
            Init ();
    }

    public void Init() {
        //防止WIFI 睡眠重新刷新程序的情况下，防止一直下载；
        progressBar.transform.localScale = Vector3.one;

        if (PlayerPrefs.GetString(existsAssetKey) == "true") {
            resourceManager = ResourceManager.GetInstance();
            string[] bundleInfos = File.ReadAllLines (Application.persistentDataPath + "/files.txt");
            UpdateAssetBundleInfos (bundleInfos);
            OnAssetBundleDownloadFinished ();
            return;
        }

        GameController.instance.progressBar.SetActive (true);

        if (isPaused && needToResumeDownload) {
            DebugMessage ("正在开始断点续传");
        }
        else {
            DebugMessage ("开始下载");
        }


        if(useLocalAssetBundle){
            assetBundleURL = GetLocalAssetBundleURL() + GetPlatformSuffix();
        }else{
            //得到文件夹路径，注意debug和release的文件夹路径不一样，因为release时文件被打包到了apk中
            assetBundleURL = REMOTE_ASSETBUNDLE_URL + GetPlatformSuffix();
        }

        resourceManager = ResourceManager.GetInstance();

        StartDownload();//先开始下载files.txt
    }

    private bool useLocalAssetBundle = false;//选否以进行真正的下载

    private string GetLocalAssetBundleURL() {
        switch (Application.platform) {
        case RuntimePlatform.Android:
            return "jar:file://" + Application.dataPath + "!/assets/";
        case RuntimePlatform.IPhonePlayer:
            return "file:///" + Application.dataPath + "/Raw/";
        default:
            return "file:///" + Application.dataPath + "/StreamingAssets/";
        }
    }

    private string GetPlatformSuffix() {
    #if UNITY_IPHONE
        return "iOS/";
    #elif UNITY_ANDROID
        return "Android/";
    #elif UNITY_STANDALONE_WIN
        return "";
    #else
        return "";
    #endif
    }

    protected IEnumerator DownLoadFilesTxt(string url){
        WWW www = new WWW (url);
        yield return www;
        if(www.isDone && www.error == null){
            byte[] contents = www.bytes;
            string[] infos = Encoding.Default.GetString (contents).Split ('\n');
            assetBundleSizeMB = int.Parse( infos [0].Split ('|') [2]) / 1024f / 1024;
            print ("AB包大小为" + assetBundleSizeMB + "mb");
        }
    }

    protected void StartDownload() {
        //先下载上下文文件夹里的file.txt,及所有ab文件的包信息
        HttpDownLoad download = new HttpDownLoad ();
        string filesTxtUrl = assetBundleURL + "files.txt";
        File.Delete (Application.persistentDataPath + "/files.txt");//旧的file.txt不续传，整个重新下载

        download.DownLoad(filesTxtUrl, Application.persistentDataPath,QueueAction, maxTimeout * 1000);
        needToResumeDownload = true;
    }

    private void QueueAction(HttpDownLoad download){
        //记录要在下一次update改变的东西
        lock (actionQueue) {
            actionQueue.Add (OnFileListDownloaded,download);
        }
    }

    private void OnFileListDownloaded(HttpDownLoad download){
        Debug.Log ("OnFileListDownloaded");
        if (download.isDone) {
            isFileListDownloaded = true;
        }
        else {
            OnDownloadFailed();
        }
    }

    private void Update()
    {
        //若额外线程的下载list中有下一次更新的东西，则移除，将action事件发出
        lock (actionQueue) {
            if (actionQueue.Count > 0) {
                foreach (KeyValuePair<Action<HttpDownLoad>, HttpDownLoad> queueInfo in actionQueue) {
                    queueInfo.Key.Invoke (queueInfo.Value);

                }
                actionQueue.Clear ();
            }
        }

        //如果file.txt下载完成，方法被调用
        if (isFileListDownloaded && !isDownloadBegun) {
            StartCoroutine (CheckAllFiles ());
        }
    }

    //当file.txt下载结束后，开始读file.txt的内容，判断ab资源包的数量及md5值；若本地中已经存在该包，且md5码和服务器上的一致，则不下载，反之下载；
    private IEnumerator CheckAllFiles() {
        isDownloadBegun = true;
        totalDownloadSize = 0;


        string[] bundleInfos = File.ReadAllLines (Application.persistentDataPath + "/files.txt");
        foreach(string s in bundleInfos)
        {
            Debug.Log("bundleInfo:"+s);
        }


        //创建一个集合，里面存储的是远端总包信息
        assetBundleDownloadStatus = CreateAssetBundleDownloadStatusList(bundleInfos);

        for (int i = 0; i < bundleInfos.Length; i++) {
            //判断ab包内的文件是否需要更新
            CheckFile(bundleInfos, i);
        }

        int totalFileNeedUpdate = DownloadInfo.TotalFilesNeedUpdate(assetBundleDownloadStatus.ToArray());
        int fileUpdateProgress = 0;

        //断点续传
        if (isPaused && lastTotalDownloadSize > 0) {
            totalDownloadSize = lastTotalDownloadSize;
            isPaused = false;
        }
        else {
            lastTotalDownloadSize = totalDownloadSize;
        }

        //判断ab包信息是否和本地下载过的包信息相等或是否存在；
        for (int i = 0; i < assetBundleDownloadStatus.Count; i++) {
            if (!assetBundleDownloadStatus[i].isUpToDate) {
                fileUpdateProgress++;
                OnAssetBundleDownloadBegin(bundleInfos[i].Split('|')[0],  fileUpdateProgress, totalFileNeedUpdate);
                yield return StartCoroutine(DownloadToPersistentDataPath(assetBundleDownloadStatus[i]));
            }
        }
        //若中间断了，那么再下载一次，以后直接读取游戏上下文件目录即可；
        UpdateAssetBundleInfos(bundleInfos);
        OnAssetBundleDownloadFinished();
    }


    private void CheckFile(string[] bundleInfos, int i) {
        string[] fileInfo = bundleInfos[i].Split('|');
        string filePath = Application.persistentDataPath + "/" + fileInfo[0];

        //若当前包不存在，那么下载；并记录总大小；
        if (!File.Exists(filePath)) {
            Debug.Log("下载新文件"+fileInfo[0]+"，"+fileInfo[2]+"字节");
            totalDownloadSize += long.Parse(fileInfo[2]);

        }
        else {
            //如果文件存在，就检查md5码是否有更新
            Debug.Log("文件已存在，检查MD5编码："+fileInfo[0]);
            Debug.Log("md5file:"+Md5Checker.md5file(filePath));
            Debug.Log("new md5:"+fileInfo[1]);
            if (!Md5Checker.md5file(filePath).Equals(fileInfo[1])) {
                Debug.Log("MD5不一致，需要更新文件，"+fileInfo[2]+"字节");
                totalDownloadSize += long.Parse(fileInfo[2]);
            }

            // MD5 相等则不用下载，DownloadInfo里初始化状态为相等
            else {
                assetBundleDownloadStatus[i].isUpToDate = true;
            }
        }
    }


    private IEnumerator DownloadToPersistentDataPath(DownloadInfo info) {
        while (!Caching.ready) {
            yield return null;
        }

        int slashIdx = info.url.LastIndexOf('/');
        string fileName = info.url.Substring(slashIdx + 1);

        //开启线程下载ab内容
        HttpDownLoad download = new HttpDownLoad();
        download.DownLoad(info.url, Application.persistentDataPath, OnDownloadFinished, maxTimeout * 1000);
        lock (downloadList) {
            downloadList.Add(download);
        }

        Debug.Log("DownloadToPersistentDataPath：" + fileName);

        //调用HttpDownload内的DownLoad方法，通过WebReuset的方式进行下载；
        float lastDownloadProgress = 0;
        float timeoutCounter = 0;
        while (!download.isDone) {
            //下载方法node完成之后，进入此流程，检查进度
            if (download.progress > lastDownloadProgress) {
                lastDownloadProgress = download.progress;
                timeoutCounter = 0;
            }
            else {
                //没有在下载的过程中如果有检查有下载进度那么保证不会中断；
                timeoutCounter += Time.deltaTime;
                if (timeoutCounter > maxTimeout) {
                    download.Close();
                    OnDownloadFailed();
                }
            }

            //解决线程中不能直接使用UnityAPI的问题；
            //在update方法里通过unity给线程中传进度，使进度能够实时显示；
            float currentProgress = (currentDownloadSize + download.progress * info.fileSize) / totalDownloadSize;
            currentProgress = Mathf.Clamp01(currentProgress);
            OnAssetBundleDownloadProgress(fileName, currentProgress, download.progress);



            yield return null;

        }
        info.isUpToDate = true;
        currentDownloadSize += info.fileSize;
        OnAssetBundleDownloadProgress(fileName, Mathf.Clamp01((float)currentDownloadSize / totalDownloadSize), 1);

    }


    private void OnDownloadFinished(HttpDownLoad download){
        Debug.Log ("Finished");
        lock (downloadList) {
            if (downloadList.Contains (download)) {
                downloadList.Remove (download);
            }
        }
    }



    //创造assetBundleInfos,创造一个集合，将远端总包信息放在集合里；
    private List<DownloadInfo> CreateAssetBundleDownloadStatusList(string[] assetBundleFileList) {

        List<DownloadInfo> fileInfos = new List<DownloadInfo>();
        for (int i = 0; i < assetBundleFileList.Length; i++) {
            string[] fileInfo = assetBundleFileList[i].Split('|');
            DownloadInfo info = new DownloadInfo();
            info.url = assetBundleURL + fileInfo[0];
            info.fileSize = long.Parse(fileInfo[2]);
            fileInfos.Add(info);
        }
        Debug.Log("file.txt里的文件总数："+fileInfos.Count);
        return fileInfos;

    }

    //更新本地AssetBundleInfos
    private void UpdateAssetBundleInfos(string[] files) {
        for (int i = 0; i < files.Length; i++) {
            string[] fileInfo = files[i].Split('|');
            List<string> assets = new List<string>();
            List<string> dependencies = new List<string>();

            if (fileInfo[0].EndsWith(".manifest")) {
                string[] contents = File.ReadAllLines(Application.persistentDataPath + "/" + fileInfo[0]);
                bool scanAssets = false;
                bool scanDependencies = false;
                for (int j = 0; j < contents.Length; j++) {
                    if (contents[j].StartsWith("Assets:")) {
                        scanAssets = true;
                    }
                    else if (contents[j].StartsWith("Dependencies:")) {
                        scanAssets = false;
                        scanDependencies = true;
                    }
                    else {
                        if (scanAssets) {
                            string assetName = contents[j].TrimStart('-', ' ').ToLower();
                            assets.Add(assetName);
                        }
                        if (scanDependencies) {
                            string dependencyName = contents[j].Substring(contents[j].LastIndexOf('/') + 1);
                            dependencies.Add(dependencyName);
                        }
                    }
                }
                resourceManager.StoreAssetBundleInfo(fileInfo[0].Substring(0, fileInfo[0].LastIndexOf('.')), assets.ToArray(), dependencies.ToArray());
            }
        }
    }


    private bool IsAllAssetBundlesUpToDate() {
        for (int i = 0; i < assetBundleDownloadStatus.Count; i++) {
            if (!assetBundleDownloadStatus[i].isUpToDate) {
                return false;
            }
        }
        return true;
    }

	//用于删除包
    public static void DeleteAssetBundle() {
		string[] files = Directory.GetFiles (Application.persistentDataPath);
		for (int i = 0; i < files.Length; i++) {
			if (files [i].Contains ("bundle_")) {
				File.Delete (files[i]);
			}
		}
    }

    public void StopDownload() {
        isDownloadBegun = false;
        isFileListDownloaded = false;
        StopAllCoroutines();

        lock (downloadList) {
            for (int i = 0; i < downloadList.Count; ++i) {
                downloadList[i].Close();
            }
        }
    }

    protected virtual void OnDownloadFailed() {
        StopDownload();
        DebugMessage("下载失败，请检查网络连接后重试");
    }
}
