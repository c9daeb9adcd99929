/*
 * Reads a QR code from a pixel buffer and rebuilds level data from its text. While isScan is set,
 * Update starts a coroutine every half second that decodes the buffer at screen size; a hit passes
 * the first result's text to the stored callback, stops scanning and hides cameraTexture. TestScan
 * builds the reader, decodes testTexture and routes the text through GetStringForByte, which
 * reverses CreateQRcode's run-length text, decompresses it, restores configured names and loads a
 * LevelData. DecodeQR relies on barcodeReader and data being set first.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using ZXing;
using System.IO;
using System.Text;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

public class QRcodeScan : MonoBehaviour
{
    public Texture2D testTexture;
    /// <summary>
    /// Pixels handed to DecodeQR; the width and height passed with them must describe this buffer.
    /// </summary>
    Color32[] data;

    bool isScan = false;
    public UITexture cameraTexture;

    private BarcodeReader barcodeReader;

    private float timer;

    private Action<string> callBack;


    /// <summary>
    /// Screen size captured in Start and used as the buffer dimensions on the Update path.
    /// </summary>
    int w;
    int h;
    private void Start()
    {
        w = Screen.width;
        h = Screen.height;

        // StringQR reads this table, so text decoded before Start has run gets no names restored.
        natConfig = Utility.Singleton<ConfigDataManager>.Instance.GetConfigDataDictionary<Excel2Json.QRcodeStrMatConfig>();


    }

    private void Update()
    {
        if (isScan)
        {
            timer += Time.deltaTime;
            // Allows at most one attempt per half second of frame time, about every 30 frames at
            // 60 fps.
            if (timer > 0.5f)
            {
                StartCoroutine(ScanQRcode());
                timer = 0;
            }

        }
    }

    private void OnGUI()
    {
        if (isScan)
        {
            
        }
    }

    IEnumerator ScanQRcode()
    {

        // Decoding runs as soon as the coroutine starts; the yield only ends the coroutine at end
        // of frame.
        DecodeQR(w, h);
        yield return new WaitForEndOfFrame();
    }



    /// <summary>
    /// 从扫描结果解析byte
    /// </summary>
    private void GetStringForByte(string data)
    {
        string[] strSs = data.Split(',');
        List<byte> bytes = new List<byte>();
        // Starts at 1 because the encoded text begins with a comma, leaving element 0 empty.
        // Example: ",5,2_9,1_3" expands to [5,9,9,3]. A malformed token makes int.Parse or
        // byte.Parse throw, and a value above 255 overflows byte.Parse.
        for (int i = 1; i < strSs.Length; i++)
        {
            if (strSs[i] == string.Empty)
            {
                continue;
            }
            var strS = strSs[i].Split('_');
            if (strS.Length > 1)
            {
                int leng = int.Parse(strS[0]);
                byte b = byte.Parse(strS[1]);
                for (int z = 0; z < leng; z++)
                {
                    bytes.Add(b);
                }
            }
            else
            {
                byte b = byte.Parse(strS[0]);
                bytes.Add(b);
            }
        }
        string zipS = JYZip(bytes.ToArray());
        zipS = StringQR(zipS);
        Debug.Log(zipS);
        LevelData levelData = ScriptableObject.CreateInstance<LevelData>();
        // FromJsonOverwrite fills the new ScriptableObject in place.
        JsonUtility.FromJsonOverwrite(zipS, levelData);
        Debug.Log(levelData.baseDataList.Count);
    }

    /// <summary>
    /// 测试
    /// </summary>
    [ContextMenu("TEST")]
    public void TestScan()
    {

        barcodeReader = new BarcodeReader();
        barcodeReader.ResultFound += (resy) =>
        {
            Debug.Log("resy" + resy.RawBytes.Length);
        };
        barcodeReader.ResultPointFound += (point) =>
        {
            Debug.Log("point");
        };

        callBack = (dataJson) =>
        {
            GetStringForByte(dataJson);
        };

        data = testTexture.GetPixels32();
        DecodeQR(testTexture.width, testTexture.height);

    }

    private void DecodeQR(int width, int height)
    {
        barcodeReader.AutoRotate = true;
        barcodeReader.Options.CharacterSet = "UTF-8";
        // A new list on each call limits decoding to QR and keeps repeated calls from piling up
        // entries.
        barcodeReader.Options.PossibleFormats = new List<BarcodeFormat>();
        barcodeReader.Options.PossibleFormats.Add(BarcodeFormat.QR_CODE);

        // DecodeMultiple returns null when nothing is found; only the first result is used.
        var results = barcodeReader.DecodeMultiple(data, width, height);
        if (results != null)
        {
            Debug.Log(results[0].RawBytes.Length);
            if (callBack != null)
            {
                callBack(results[0].Text);
            }

            isScan = false;
            cameraTexture.gameObject.SetActive(false);
        }
        else {
            Debug.Log("无wu");
        }

    }

    #region 解压缩

    /// <summary>
    /// Reads data as a zip archive and returns the first entry's content as UTF-8 text.
    /// </summary>
    public string JYZip(byte[] data)
    {
        Debug.Log(data.Length);
        MemoryStream mStrSource = new MemoryStream(data);
        ZipInputStream zipIn = new ZipInputStream(mStrSource);
        ZipEntry et = zipIn.GetNextEntry();
        MemoryStream mStr = new MemoryStream();
        int size = 0;
        byte[] bufferGZip = new byte[2048 - 1];
        while ((size = zipIn.Read(bufferGZip, 0, bufferGZip.Length)) > 0)
        {
            mStr.Write(bufferGZip, 0, size);
        }
        mStr.Flush();
        zipIn.Close();
        mStrSource.Close();
        mStr.Close();
        // ToArray still works after the MemoryStream is closed.
        string sa = UTF8Encoding.UTF8.GetString(mStr.ToArray());
        Debug.Log(sa);
        return sa;
    }

    #endregion
    /// <summary>
    /// Inverse of CreateQRcode.StringSimplify: each quoted matcName, escaped or plain, becomes its
    /// unityString.
    /// </summary>
    public string StringQR(string json)
    {
        for (int i = 0; i < natConfig.Count; i++)
        {
            json = json.Replace(string.Format("\\\"{0}\\\"", natConfig[i].matcName), string.Format("\\\"{0}\\\"", natConfig[i].unityString));
            json = json.Replace(string.Format("\"{0}\"", natConfig[i].matcName), string.Format("\"{0}\"", natConfig[i].unityString));
        }
        return json;
    }

    public void TestScan2()
    {
        StartScan((str) =>
        {
            Debug.Log(str);
        });
    }

    public void StartScan(Action<string> callBack)
    {
        // Only stores the callback and replaces any earlier one; the scanning state is left
        // unchanged.
        this.callBack = callBack;
    }

    List<Excel2Json.QRcodeStrMatConfig> natConfig = new List<Excel2Json.QRcodeStrMatConfig>();
}
