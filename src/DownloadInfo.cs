/*
 * Holds one entry per files.txt line: the bundle URL, its expected size, and whether the local
 * copy already matches. TotalFilesNeedUpdate counts the entries still pending.
 */
using UnityEngine;


[System.Serializable]
public class DownloadInfo  {
    public string url;
    public bool isUpToDate;
    public long fileSize; 


    public static int TotalFilesNeedUpdate(DownloadInfo[] fileInfos) {
        int total = 0;
        for (int i = 0; i < fileInfos.Length; i++) {
            if (!fileInfos[i].isUpToDate) {
                total++;

            }
        }
        return total;
    }
}
