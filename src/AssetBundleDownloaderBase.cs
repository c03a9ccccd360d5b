using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.IO;
using Vuforia;



public abstract class AssetBundleDownloaderBase : MonoBehaviour {
	[Tooltip("是否使用本地文件进行加载调试")]
    public bool useLocalAssetBundle = false;//选否以进行真正的下载


    //用于下载的文件的地址
    private string assetBundleURL;
    private string streamingAssetsPathURL;
    private ResourceManager resourceManager;

    private List<DownloadInfo> assetBundleDownloadStatus = new List<DownloadInfo>();
    protected long currentDownloadSize;
    protected long totalDownloadSize;


    public abstract string REMOTE_ASSETBUNDLE_URL {get;}

    protected virtual void OnAssetBundleDownloadFinished() {
        Debug.Log("所有AssetBundle文件已经下载完毕");
    }

    protected virtual void OnAssetBundleDownloadBegin(string fileName, int progress, int total) { }

    protected virtual void OnAssetBundleDownloadProgress(string fileName, float totalProgress, float fileProgress) { }


    protected virtual void DebugMessage(string msg) {
        Debug.Log(msg);
    }


    private void Start() {
        Init();
    }

    private void Init() {
        DebugMessage("开始初始化");

        //得到文件夹路径，注意debug和release的文件夹路径不一样，因为release时文件被打包到了apk中
        if(useLocalAssetBundle)
        {
            assetBundleURL = GetLocalAssetBundleURL() + GetPlatformSuffix();
        }
        else
        {

            assetBundleURL = REMOTE_ASSETBUNDLE_URL + GetPlatformSuffix();}

        resourceManager = ResourceManager.GetInstance();

        StartCoroutine(CheckAllFiles());
    }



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

    private IEnumerator CheckAllFiles() {
        totalDownloadSize = 0;
        while (!Caching.ready) {
            yield return null;
        }

        using (WWW www = new WWW(assetBundleURL + "files.txt")) {
            yield return www;
            if (www.error != null) {
                DebugMessage("下载出错:" + www.error);
                throw new Exception("下载出错:" + www.error);
            }

            FileStream fs = new FileStream(Application.persistentDataPath + "/files.txt", FileMode.Create);
            fs.Write(www.bytes, 0, www.bytes.Length);
            fs.Close();

            DebugMessage("files.txt 创建成功");
            string[] bundleInfos = File.ReadAllLines(Application.persistentDataPath + "/files.txt");
            foreach(string s in bundleInfos)
            {
                Debug.Log("bundleInfo:"+s);
            }
            assetBundleDownloadStatus = CreateAssetBundleDownloadStatusList(bundleInfos);
            for (int i = 0; i < bundleInfos.Length; i++) {
                DebugMessage("正在检查文件:" + (i+1) + "/" + bundleInfos.Length);
                yield return StartCoroutine(CheckFile(bundleInfos, i));
            }

            int totalFileNeedUpdate = DownloadInfo.TotalFilesNeedUpdate(assetBundleDownloadStatus.ToArray());
            int fileUpdateProgress = 0;
            DebugMessage("有"+totalFileNeedUpdate+"个文件要重新下载，总大小："+totalDownloadSize);
            for (int i = 0; i < assetBundleDownloadStatus.Count; i++) {
                if (!assetBundleDownloadStatus[i].isUpToDate) {
                    fileUpdateProgress++;
                    OnAssetBundleDownloadBegin(bundleInfos[i].Split('|')[0],  fileUpdateProgress, totalFileNeedUpdate);
                    yield return StartCoroutine(DownloadToPersistentDataPath(assetBundleDownloadStatus[i]));
                }
            }
            UpdateAssetBundleInfos(bundleInfos);
            OnAssetBundleDownloadFinished();

        }
    }


    private IEnumerator CheckFile(string[] bundleInfos, int i) {
        string[] fileInfo = bundleInfos[i].Split('|');
        string filePath = Application.persistentDataPath + "/" + fileInfo[0];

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

        yield break;
    }



    //下载文件
    private IEnumerator DownloadToPersistentDataPath(DownloadInfo info) {
        while (!Caching.ready) {
            yield return null;
        }

        int slashIdx = info.url.LastIndexOf('/');
        string fileName = info.url.Substring(slashIdx + 1);

        using (WWW www = new WWW(info.url)) {

            while (!www.isDone) {//此处检查是否下载完成
                float currentProgress = (currentDownloadSize + www.progress * info.fileSize) / totalDownloadSize;
                currentProgress = Mathf.Clamp01(currentProgress);
                OnAssetBundleDownloadProgress(fileName, currentProgress, www.progress);
                yield return null;
            }
            if (www.error != null) {
                throw new Exception("下载出错:" + www.error);
            }


            FileStream fs = new FileStream(Application.persistentDataPath + "/" + fileName,FileMode.Create);
            fs.Write(www.bytes, 0, www.bytes.Length);
            fs.Close();

            info.isUpToDate = true;
            currentDownloadSize += www.bytesDownloaded;
        }
    }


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


    public static void DeleteAssetBundle() {
		string[] files = Directory.GetFiles (Application.persistentDataPath);
		for (int i = 0; i < files.Length; i++) {
			if (files [i].Contains ("bundle_")) {
				File.Delete (files[i]);
			}
		}
    }
}
