/*
 * Compresses and decompresses data with SharpZipLib: the GZip helpers run synchronously, while
 * UnFileZipData extracts a zip archive on a new thread into a map from entry name to bytes. Each
 * worker adds its AsyncUnZip to finishedUnZips under a lock, and UpdateCallBack, hooked into the
 * render update when the singleton is built, drains that list so callbacks run inside the render
 * update rather than on the worker.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using Utility;
public class ZipTool : Singleton<ZipTool>
{
    public List<AsyncUnZip> finishedUnZips = new List<AsyncUnZip>();
    public ZipTool()
    {
        // Workers reach finishedUnZips through Singleton<ZipTool>.Instance, so the queue and its
        // drain belong to this one registered instance.
        Singleton<StaticUpdater>.Instance.AddRenderUpdateCallBack(UpdateCallBack);
    }
    /// <summary>
    /// 压缩
    /// </summary>
    /// <param name="CompressionLevel">压缩级别1-9</param>
    public string GZipData(string data, int CompressionLevel)
    {
        // UTF-8 bytes are gzipped and turned into Base64 text; reversing means Base64-decoding,
        // UnZipData, then UTF-8 decoding.
        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(data);
        buffer = GZipData(buffer, 7);
        data = Convert.ToBase64String(buffer);
        return data;
    }
    /// <summary>
    /// 压缩
    /// </summary>
    public byte[] GZipData(byte[] data, int CompressionLevel)
    {
        MemoryStream mstream = new MemoryStream();
        GZipOutputStream gstream = new GZipOutputStream(mstream);
        gstream.Write(data, 0, data.Length);
        // Finish writes the gzip trailer before close; MemoryStream.ToArray still returns the
        // bytes after the stream is closed.
        gstream.Finish();
        gstream.Close();
        byte[] outputData = mstream.ToArray();
        mstream.Close();
        return outputData;
    }
    /// <summary>
    /// 解压缩
    /// </summary>
    public byte[] UnZipData(byte[] data)
    {
        MemoryStream mstream = new MemoryStream(data);
        GZipInputStream gstream = new GZipInputStream(mstream);
        Debug.Log(gstream.Available);
        MemoryStream outMs = new MemoryStream();
        int n = 0;
        byte[] buf = new byte[512];

        try
        {
            // Reads 512 bytes at a time until Read returns 0; a read failure is logged and the
            // bytes decoded so far are returned.
            while ((n = gstream.Read(buf, 0, buf.Length)) != 0)
            {
                outMs.Write(buf, 0, n);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        outMs.Flush();
        gstream.Close();
        mstream.Close();
        outMs.Close();
        return outMs.ToArray();
    }

    /// <summary>
    /// Runs on the render update. It fires every queued archive callback under the same lock the
    /// worker threads use to enqueue, taking each off the queue before it runs so each callback
    /// fires once, even one that throws.
    /// </summary>
    void UpdateCallBack()
    {
        lock (Singleton<ZipTool>.Instance.finishedUnZips)
        {
            while (Singleton<ZipTool>.Instance.finishedUnZips.Count > 0)
            {
                AsyncUnZip au = Singleton<ZipTool>.Instance.finishedUnZips[0];
                Singleton<ZipTool>.Instance.finishedUnZips.RemoveAt(0);
                au.CallBack();
            }
        }
    }
    public AsyncUnZip UnFileZipData(byte[] data, Action<Map<string, byte[]>> callBack)
    {
        return new AsyncUnZip(data, callBack);
    }
    public class AsyncUnZip
    {
        /// <summary>
        /// Starts empty; replaced by the full map after a successful run or set to null on failure.
        /// </summary>
        private Map<string, byte[]> mapData = new Map<string, byte[]>();
        /// <summary>
        /// Fraction of the current entry read so far, written by the worker thread.
        /// </summary>
        public float schedule;
        System.Threading.Thread thread;
        private byte[] unData;
        private Action<Map<string, byte[]>> callBack;
        private string error = null;
        public AsyncUnZip(byte[] data, Action<Map<string, byte[]>> callBackEnd)
        {
            unData = data;
            callBack = callBackEnd;
            // Work begins at construction; the caller gets back an object whose callback fires
            // later from UpdateCallBack.
            thread = new System.Threading.Thread(ThreadUpdate);
            thread.Start();
        }
        void CloasUnZip()
        {
            callBack = null;
        }
        /// <summary>
        /// Worker-thread body. It enqueues itself for the main thread; on any exception it logs and
        /// stores error, and the callback gets null in place of the map.
        /// </summary>
        void ThreadUpdate()
        {
            try
            {
                Map<string, byte[]> map = new Map<string, byte[]>();
                MemoryStream memstream = new MemoryStream(unData);
                ZipInputStream zipstream = new ZipInputStream(memstream);
                ZipEntry theEntry;
                while ((theEntry = zipstream.GetNextEntry()) != null)
                {
                    // Entries with an empty name, and folder entries, are skipped.
                    if (!theEntry.Name.Equals(string.Empty) && theEntry.IsFile)
                    {
                        // e.g. after 512 KB of a 2 MB entry, schedule is 0.25; readLength restarts
                        // at 0 for each entry.
                        float entryLength = zipstream.Length;
                        float readLength = 0;
                        System.IO.MemoryStream streamWriter = new System.IO.MemoryStream();
                        int size;
                        // A new 1 MB buffer is allocated for each file entry.
                        byte[] data = new byte[1024 * 1024];
                        while ((size = zipstream.Read(data, 0, data.Length)) > 0)
                        {
                            streamWriter.Write(data, 0, size);
                            readLength += size;
                            schedule = readLength / entryLength;
                        }
                        streamWriter.Flush();
                        map.Add(theEntry.Name,streamWriter.ToArray());
                        streamWriter.Close();
                        streamWriter.Dispose();
                    }
                }
                // The map is published only after every entry is read, so CallBack does not see a
                // partly filled map.
                mapData = map;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                error = e.ToString();
                mapData = null;
            }
            // Both the success and the failure path reach this enqueue.
            lock (Singleton<ZipTool>.Instance.finishedUnZips)
            {
                Singleton<ZipTool>.Instance.finishedUnZips.Add(this);
            }
        }
        public void CallBack()
        {
            // Called by UpdateCallBack inside its lock, during the render update.
            callBack(mapData);
        }
    }
}
