/*
 * Turns level save data into QR code textures on a background thread. GetLevelDataQRcode
 * serialises the data to JSON and queues it, and the worker thread started by the constructor
 * drains that queue. For each request the worker swaps configured names, gzips the text, writes
 * the bytes as run-length text and renders a 2048x2048 QR code as a color array. Finished arrays
 * go to a second locked queue, and the owner must call Update from Unity's main thread to turn
 * them into textures and invoke each callback. ClaseCreateQRcode empties both queues and ends the
 * worker loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;
using System.IO;
using ZXing;
using ZXing.Common;
using System.Text;
using ICSharpCode.SharpZipLib.Core;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;

public class CreateQRcode
{

    /// <summary>
    /// One pending request: the serialised level JSON and the callback that will receive its
    /// texture.
    /// </summary>
    public struct CreateBuffer
    {
        public string levelDataJson;
        public System.Action<Texture2D> callBack;
    }

     /// <summary>
     /// A rendered request waiting for Update: the QR color array and the caller's callback.
     /// </summary>
     public struct FinishCreateBuffer {
        public Color[]  colorBuffer;
        public System.Action<Texture2D> callBack;
    }

    Thread createThread;
    /// <summary>
    /// Keeps the worker loop alive; ClaseCreateQRcode clears it to end the loop.
    /// </summary>
    bool isUpdate;
    /// <summary>
    /// Requests queued by GetLevelDataQRcode and drained by the worker; the list itself serves as
    /// the lock object.
    /// </summary>
    List<CreateBuffer> createBuffer = new List<CreateBuffer>();
    /// <summary>
    /// Rendered results passed from the worker to Update, also locked on itself.
    /// </summary>
    List<FinishCreateBuffer> finishCreateBuffer = new List<FinishCreateBuffer>();

    List<Excel2Json.QRcodeStrMatConfig> natConfig = new List<Excel2Json.QRcodeStrMatConfig>();
    public CreateQRcode()
    {
        isUpdate = true;
        // Loaded before the thread starts so StringSimplify sees the name table from the first
        // request.
        natConfig = Utility.Singleton<ConfigDataManager>.Instance.GetConfigDataDictionary<Excel2Json.QRcodeStrMatConfig>();
        createThread = new Thread(ThreadUpdate);
        createThread.Start();
    }

    public void Update()
    {
        FinishCreateBuffer[] bufS = null;
        lock (finishCreateBuffer)
        {
            // Copying and clearing under the lock, then building textures outside it, keeps the
            // worker from waiting on texture work.
            bufS = finishCreateBuffer.ToArray();
            finishCreateBuffer.Clear();
        }
        for (int i = 0; i < bufS.Length; i++)
        {
            // Texture creation stays on Unity's main thread, so it happens here and not on the
            // worker; SetPixels fills the whole texture, so colorBuffer must hold 2048*2048
            // colors, the size requested from the encoder.
            Texture2D texture = new Texture2D(2048, 2048);
            texture.SetPixels(bufS[i].colorBuffer);
            texture.Apply();
            bufS[i].callBack(texture);
        }
    }

    void ThreadUpdate()
    {
        // Polls the request queue every 50 ms until isUpdate is cleared; a failing request is
        // logged and the rest of its batch and the loop keep going.
        while (isUpdate)
        {
            try
            {

                CreateBuffer[] bufS = null;
                lock (createBuffer)
                {
                    // Taking the whole batch and clearing it under one lock lets callers keep
                    // queueing while this batch is encoded.
                    bufS = createBuffer.ToArray();
                    createBuffer.Clear();
                }

                for (int i = 0; i < bufS.Length; i++)
                {
                    Color[] colors;
                    try
                    {
                        colors = CreateQRcodeForTxt(bufS[i].levelDataJson);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                        // A failed request is dropped and its callback is never invoked.
                        continue;
                    }
                    FinishCreateBuffer buff = new FinishCreateBuffer();
                    buff.colorBuffer = colors;
                    buff.callBack = bufS[i].callBack;
                    lock (finishCreateBuffer)
                    {
                        finishCreateBuffer.Add(buff);
                    }
                }
                // Skips the sleep once closing so the loop ends without a further wait.
                if (isUpdate)
                {
                    Thread.Sleep(50);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    //关闭生成二维码
    public void ClaseCreateQRcode()
    {
        lock (createBuffer)
        {
            // Pending requests and undelivered results are discarded, so their callbacks are never
            // called.
            createBuffer.Clear();
        }
        lock (finishCreateBuffer)
        {
            finishCreateBuffer.Clear();
        }
        isUpdate = false;
        if (createThread != null)
        {
            createThread = null;
        }
    }

    #region 编译二维码
    private byte[] GZipData(byte[] data, int CompressionLevel)
    {
        using (MemoryStream mStr = new MemoryStream())
        using (GZipOutputStream gStr = new GZipOutputStream(mStr))
        {
            gStr.Write(data, 0, data.Length);
            // Finish writes the gzip trailer; reading the stream before it would give incomplete
            // data.
            gStr.Finish();
            gStr.Close();

            // ToArray returns the written bytes only, not the rest of the internal buffer.
            byte[] bufferdata = mStr.ToArray();
            mStr.Close();
            return bufferdata;
        }
    }

    /// <summary>
    /// Writes each run of equal bytes as ",count_value" and a single byte inside the data as
    /// ",value"; the final run always carries a count. Example: [5,9,9,3] gives ",5,2_9,1_3". data
    /// must hold at least one byte, since data[0] is read first.
    /// </summary>
    private string GetStringForByte(byte[] data)
    {
        string strs = string.Empty;
        byte baseByte = data[0];
        int baseIndex = 1;

        for (int i = 1; i < data.Length; i++)
        {
            if (data[i] == baseByte)
            {
                baseIndex++;
            }
            else
            {
                if (baseIndex > 1)
                {
                    strs = strs + "," + baseIndex + "_" + baseByte;
                }
                else
                {
                    strs = strs + "," + baseByte;
                }
                baseByte = data[i];
                baseIndex = 1;
            }
        }
        strs = strs + "," + baseIndex + "_" + baseByte;
        return strs;
    }


    /// <summary>
    /// 二维码文本编译
    /// </summary>
    private Color[] CreateQRcodeForTxt(string json)
    {
        // Swaps configured names first; QRcodeScan.StringQR maps them back after decoding.
        json = StringSimplify(json);

        BitMatrix bit;
        // Encoding.ASCII turns any non-ASCII character into '?'.
        byte[] zipdata = GZipData(Encoding.ASCII.GetBytes(json), 7);
        Debug.Log(zipdata.Length);
        json = GetStringForByte(zipdata);
        
        Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
        hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");

        // The encoder gets the run-length text, not raw bytes, so the QR holds only digits, commas
        // and underscores.
        bit = new MultiFormatWriter().encode(json, BarcodeFormat.QR_CODE, 2048, 2048, hints);

        int width = bit.Width;
        int height = bit.Width;


        Color[] colors = new Color[width * height];

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {

                // Cell (i, j) lands at i*width + j; with width 2048, bit[1,5] fills index 2053.
                int indexFor = i * width + j;
                if (bit[i, j])
                {
                    colors[indexFor] = Color.black;
                }
                else
                {
                    colors[indexFor] = Color.white;
                }

            }

        }
        return colors;
    }

    /// <summary>
    /// 生成二维码
    /// </summary>
    public void GetLevelDataQRcode(CusLevelSaveInfo levelData, System.Action<Texture2D> callBack)
    {
        // Only queues the request; callBack runs later from Update once the worker has rendered
        // the code, and never if encoding fails or the queues are cleared first.
        CreateBuffer createBuff = new CreateBuffer();
        createBuff.levelDataJson = JsonUtility.ToJson(levelData);
        createBuff.callBack= callBack;
        lock (createBuffer)
        {
            createBuffer.Add(createBuff);
        }
    }
    #endregion


    /// <summary>
    /// Replaces each quoted unityString with its matcName, both in the escaped form \"X\" found
    /// inside nested JSON strings and in the plain form "X"; a row mapping A to B turns "A" into
    /// "B". Only whole quoted values match.
    /// </summary>
    private string StringSimplify(string json)
    {
        for (int i = 0; i < natConfig.Count; i++)
        {
            json = json.Replace(string.Format("\\\"{0}\\\"", natConfig[i].unityString), string.Format("\\\"{0}\\\"", natConfig[i].matcName));
            json = json.Replace(string.Format("\"{0}\"", natConfig[i].unityString), string.Format("\"{0}\"", natConfig[i].matcName));

        }
        return json;
    }

    /// <summary>
    /// Inverse of StringSimplify: maps each matcName back to unityString, parses the result as
    /// CusLevelSaveInfo and logs its levelDataJson field.
    /// </summary>
    public void LogRestoredLevelInfo(string json) {
        for (int i = 0; i < natConfig.Count; i++) {
            json = json.Replace(string.Format("\\\"{0}\\\"", natConfig[i].matcName), string.Format("\\\"{0}\\\"", natConfig[i].unityString));
            json = json.Replace(string.Format("\"{0}\"", natConfig[i].matcName), string.Format("\"{0}\"", natConfig[i].unityString));
        }
        var strc = JsonUtility.FromJson<CusLevelSaveInfo>(json);
        Debug.Log(strc.levelDataJson);
    }

}
