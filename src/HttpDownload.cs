/*
 * Downloads one URL into a folder on a background thread, resuming from whatever bytes the target
 * file already holds. DownLoad first gets the full remote length from GetLength, then requests
 * only the missing byte range and appends chunks while updating progress. Close only raises a flag
 * that the worker checks between chunks. The callback runs on the worker thread, so the owner in
 * this document queues it for Unity's Update, and polling coroutines read isDone and progress.
 */
using UnityEngine;
using System.IO;
using System.Net;
using System;
using System.Threading;

public class HttpDownLoad
{
    /// <summary>
    /// Set by Close from another thread and checked once per chunk, so a stop takes effect only
    /// after the current read returns.
    /// </summary>
    private bool isStop;
    /// <summary>
    /// Fraction of the full remote length now on disk, including bytes kept from earlier runs.
    /// </summary>
    public float progress
    {
        get;
        private set;
    }
    public bool isDone { get; private set; }

    private Thread thread;
    public void DownLoad(string url, string savePath, Action<HttpDownLoad> callBack, int maxTimeout = 10000)
    {
        isStop = false;
        thread = new Thread(()=>{
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            int slashIdx = url.LastIndexOf('/');
            string fileName = url.Substring(slashIdx + 1);
            // The file name is everything after the last slash, e.g. ".../Android/bundle_a" is
            // saved as savePath + "/bundle_a", so URLs ending in the same name share one file.
            string filePath = savePath + "/" + fileName;

            // OpenOrCreate keeps any partial file, and its length becomes the resume offset.
            FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write);
            long bytesDownloaded = fs.Length;

            long responseLength = GetLength(url);//得到远端ab包的大小，如果不存在就不下载；
            // A failed HEAD request, or a response with no length, gives a negative value and ends
            // the attempt as failed.
            if (responseLength < 0)
            {
                //下载出错
                fs.Close();
                isDone = false;
                if (callBack != null)
                {
                    callBack(this);
                }

                return;
            }


            Debug.Log(fileName+"已下载：" + bytesDownloaded);
            Debug.Log(fileName+":" + responseLength);
            // If the local file is already at least as long as the remote one, no request is made
            // and the download counts as complete, e.g. 4,000,000 bytes on disk against 4,000,000
            // remote.
            if (bytesDownloaded < responseLength)
            {
                fs.Seek(bytesDownloaded, SeekOrigin.Begin);
                Debug.Log ("Request");
                try
                {
                    Debug.Log ("Request Try");
                    HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                    request.Timeout = maxTimeout;
                    Debug.Log ("Request");
                    // Asks the server only for bytes from the current offset to the end.
                    request.AddRange(bytesDownloaded);
                    Debug.Log ("Add Range");
                    Stream ns;
                    byte[] buffer = new byte[1024 * 1024 * 2];
                    try
                    {
                        ns = request.GetResponse().GetResponseStream();
                        Debug.Log ("Get Response");
                        // .NET的响应流不支持读超时，靠协程里的超时计数
                        if (ns.CanTimeout) ns.ReadTimeout = maxTimeout;
                        int count = ns.Read(buffer, 0, buffer.Length);
                        Debug.Log ("First Read");
                        while (count > 0)
                        {
                            Debug.Log ("Into While");
                            // Bytes already written stay in the file, so a later DownLoad call
                            // resumes from them.
                            if (isStop)
                            {
                                Debug.Log(fileName+"下载中断,目前进度："+fs.Length);
                                break;
                            }

                            fs.Write(buffer, 0, count);
                            bytesDownloaded += count;
                            // e.g. 1,000,000 resumed bytes plus a 2,097,152-byte chunk out of
                            // 4,000,000 gives about 0.77.
                            progress = (float)bytesDownloaded / responseLength;


                            try
                            {
                                Debug.Log ("Into Stream");                          
                                ns = request.GetResponse().GetResponseStream();
                                if (ns.CanTimeout) ns.ReadTimeout = maxTimeout;
                                Debug.Log ("Stream Good");

                                count = ns.Read(buffer, 0, buffer.Length);
                            }
                            catch (Exception e) when (e is WebException || e is IOException)
                            {
                                //下载超时或连接中断，
                                isDone = false;
                                if (callBack != null)
                                {
                                    callBack(this);
                                }
                                Debug.LogError(e.Message);
                                break;
                            }
                        }
                        Debug.Log ("跳出循环");
                        ns.Close();
                        ns.Dispose();
                    }
                    catch (Exception e) when (e is WebException || e is IOException)
                    {
                        isDone = false;
                        if (callBack != null)
                        {
                            callBack(this);
                        }
                        Debug.LogError(e.Message);
                    }
                }
                catch (WebException e)
                {
                    isDone = false;
                    if (callBack != null)
                    {
                        callBack(this);
                    }
                    Debug.LogError(e.Message);
                }

            }
            else
            {
                //文件已经下载完毕
                progress = 1;
            }
            fs.Close();
            fs.Dispose();
            Debug.Log ("文件已关闭");
            // Success is reported only when progress reached exactly 1. A stop that leaves the
            // file short makes no callback at all, and each failure path above has already made
            // its own call.
            if (progress == 1)
            {
                isDone = true;
                if(callBack != null)
                {
                    callBack(this);
                }
            }
        });
        // A background thread does not keep the process alive when the app quits.
        thread.IsBackground = true;
        thread.Start();

    }

    private long GetLength(string url)
    {
        HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
        // This HEAD request uses a fixed 10-second timeout, not the caller's maxTimeout.
        request.Timeout = 10000;
        Debug.Log (request.Timeout);
        Debug.Log ("GetLength Request");
        request.Method = "HEAD";

        try
        {
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            Stream ns = response.GetResponseStream();
            Debug.Log ("GetLength Response");
            ns.Close();
            // Only the headers are needed, so the body stream is closed at once.
            return response.ContentLength;
        }
        catch (WebException e)
        {
            isDone = false;
            Debug.LogError(e.Message);
            return -1;

        }
    }

    /// <summary>
    /// Returns at once; the worker closes the file after it leaves its read loop.
    /// </summary>
    public void Close()
    {
        isStop = true;
    }
}
