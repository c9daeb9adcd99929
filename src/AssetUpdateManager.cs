/*
 * Brings the game's downloaded asset packages up to the server's latest version. UpdateGameAsset
 * starts a coroutine that reads the local issue version, first from the persistent data folder and
 * otherwise from the bundled streaming-assets copy, and then downloads the server's
 * UpdateList.txt. GetVerList turns that list into a queue of package names newer than the local
 * version; a "client" entry reports that the whole client needs updating instead. Otherwise the
 * packages are downloaded and unzipped one at a time into the update folder, and only after the
 * last one is the new version written to the persistent folder. The callback gets true only for a
 * client update.
 */
using Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.IO;

public class AssetUpdateManager
{
	/// <summary>
	/// Root for the written version file and the update folder; the constructor sets it to the
	/// persistent data folder.
	/// </summary>
	public string path;
	public Action<string> callBackMassge;

	private string localVerPath;
	private int newestVer;
	private int currLoacdVer;
	/// <summary>
	/// Package names still to install, in list order; UpdateAsset takes them from the front.
	/// </summary>
	private List<string> updateStrList = new List<string>();
	private Action<bool> updateCallBack;
	private ResourceDownloadHttpManager.DownloadDataBuffer downloadBuffer;
	private ZipTool.AsyncUnZip asyncUnZip;
	/// <summary>
	/// First holds the downloaded server list text, then is overwritten with the version line
	/// written after a finished update.
	/// </summary>
	private string versionMessage;

	public AssetUpdateManager()
	{
		path = Application.persistentDataPath;
		Debug.Log(path);
		localVerPath = UtilTools.CombineString(Application.streamingAssetsPath, "/VersionConfig.text");
	}

	/// <summary>
	/// 进度
	/// </summary>
	public float schedule
	{
		// Download progress wins while a download runs; each stage's field is cleared on success,
		// so the value moves on to unzip progress and then to 0.
		get
		{
			if (downloadBuffer != null)
				return downloadBuffer.schedule;
			else if (asyncUnZip != null)
				return asyncUnZip.schedule;
			return 0;
		}
	}


	/// <summary>
	/// 更新资源
	/// </summary>
	/// <param name="callBack"></param>
	public void UpdateGameAsset(Action<bool> callBack)
	{
		// Every later exit reports through this stored callback, so a new call replaces the
		// listener of one still running.
		updateCallBack = callBack;
		InitVersion();
	}

	/// <summary>
	/// 初始化版本
	/// </summary>
	public void InitVersion()
	{
		// This runs even when the server list failed to download; GetVerList then sees null or
		// text left from an earlier call, and isUpdate false makes UpdateAsset report false.
		Singleton<StaticUpdater>.Instance.StartCoroutine(LoadLocalVerFile(isUpdate =>
		{
			GetVerList(versionMessage);

			if (updateStrList.Count <= 0)
			{ 
				updateCallBack.Invoke(false); 

				return;
			}
			for(int i = 0; i < updateStrList.Count; i++)
			{
				// One "client" entry anywhere in the queue overrides asset updating.
				if (updateStrList[i].Equals("client"))
				{
					updateCallBack.Invoke(true);//需要更新客户端
					return;
				}
			}

			UpdateAsset(isUpdate);
		}));
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <param name="isUpdate"></param>
	private void UpdateAsset(bool isUpdate)
	{
		if (isUpdate == false)
		{
			updateCallBack.Invoke(false);
			return;
		}
      
		UnityEngine.Debug.Log("开始更新" + updateStrList.Count);
		if (updateStrList.Count > 0)
		{
			SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<AssetLoadPanel>(true);
			string dataName = updateStrList[0];
			// Removing the name before starting means each recursive call through the continuation
			// takes the next package; the recursion ends in the else branch once the queue is
			// empty.
			updateStrList.RemoveAt(0);

			StartUpdate(dataName, () =>
			{
				UpdateAsset(isUpdate);
			});
		}
		else
		{
			// Written only after every package is installed, so a later start reads newestVer from
			// here instead of the bundled copy.
			string writePath = path + "/VersionConfig.text";
			versionMessage = "issueVerion=" + newestVer;
			File.WriteAllText(writePath, versionMessage);
			updateCallBack.Invoke(false);
			UnityEngine.Debug.Log(writePath + "    " + versionMessage);
		}
	}

	/// <summary>
	/// 开始更新  
	/// </summary>
	/// <param name="dataName"></param>
	/// <param name="callBack"></param>
	private void StartUpdate(string dataName, Action callBack)
	{
		
		string urlPath = string.Format("UpdateAsset/{0}/{1}", SingletonMonoBehaviour<AssetsManagerFor5>.Instance.manifestName, dataName);
        string loacdPath = path + AssetsManagerFor5.updateFolder;
        
		if (Directory.Exists(loacdPath) == false)
		{
			Directory.CreateDirectory(loacdPath);
		}
		SetMasssge("下载资源");
		downloadBuffer = Singleton<ResourceDownloadHttpManager>.Instance.DownloadData(urlPath, data =>
		{
			// A package that fails to download or unpack ends the update before the version is
			// written, so the next start fetches it again.
			if (data == null)
			{
				updateCallBack.Invoke(false);
				return;
			}
			downloadBuffer = null;
			SetMasssge("解压资源");

			asyncUnZip = Singleton<ZipTool>.Instance.UnFileZipData(data, fileData =>
			{
				if (fileData == null)
				{
					updateCallBack.Invoke(false);
					return;
				}
				fileData.Begin();
				while (fileData.Next())
				{
					// Entries whose resolved path leaves the update folder are logged and skipped
					// rather than written.
					string filePath = GetPathInFolder(loacdPath, fileData.Key);
					if (filePath == null)
					{
						Debug.LogError("Skipped zip entry outside asset folder: " + fileData.Key);
						continue;
					}
					// A bundle is a folder on the stand-in, so an entry's folder may not exist yet.
					Directory.CreateDirectory(Path.GetDirectoryName(filePath));
					File.WriteAllBytes(filePath, fileData.Value);
				}
				asyncUnZip = null;
                callBack();
                
			});
		});
	}

	IEnumerator LoadLocalVerFile(Action<bool> callBack)
	{
		string verPath = path + "/VersionConfig.text";
		if (File.Exists(verPath))
		{
			// A previously written version file takes precedence over the bundled one.
			GetLoacVison(File.ReadAllText(verPath)); 
		}
		else
		{
			WWW www = new WWW(localVerPath);
			yield return www;
			// A non-empty error aborts with false before the server list is fetched.
			if (www.error != null && www.error != string.Empty)
			{
				Debug.LogError(www.error);
				callBack(false);
				yield break;
			}
			GetLoacVison(www.text);
			www.Dispose();
		} 

		// Reached with either source parsed; currLoacdVer stays unchanged if no issueVerion line
		// was found.
		DownloadServerVer(callBack);//下载总的配置文件
	}

	/// <summary>
	/// 解析本地配置文件
	/// </summary>
	/// <param name="configData"></param>
	private void GetLoacVison(string configData)
	{
		// Reads key=value lines; only issueVerion is used, and if it appears more than once the
		// last one wins. A value that is not an integer makes int.Parse throw.
		string[] datas = configData.Split('\n');

		for (int i = 0; i < datas.Length; i++)
		{
			string s = datas[i].Replace("\r", string.Empty);
			if (s != null && s != string.Empty)
			{
				if (s.Contains("="))
				{
					string[] ss = s.Split('=');
					if (ss[0].Equals("issueVerion"))
					{
						currLoacdVer = int.Parse(ss[1]);
					}
				}
			}
		}
	}

	public void GetVerList(string configData)
	{
        
		updateStrList.Clear();
		if (configData == null)
		{
			return;
		}

		string[] datas = configData.Split('\n');

		bool overtake = false;
		for (int i = 1; i < datas.Length; i++)
		{
			string s = datas[i].Replace("\r", string.Empty);
			if (s != null && s != string.Empty)
			{
				if (s.Contains("="))
				{
					string[] ss = s.Split('=');
					int verTemp = int.Parse(ss[0]);
					if (overtake == true)
					{
						updateStrList.Add(ss[1]);//需要更新 

						newestVer = verTemp;
					}
					else
					{
						if (verTemp == currLoacdVer)
						{
							overtake = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 比对服务器资源
	/// </summary>
	/// <param name="callBack"></param>
	private void DownloadServerVer(Action<bool> callBack)
	{
		SetMasssge("比对资源");
		string urlPath = string.Format("UpdateAsset/{0}/UpdateList.{1}", SingletonMonoBehaviour<AssetsManagerFor5>.Instance.manifestName, "txt");

		downloadBuffer = Singleton<ResourceDownloadHttpManager>.Instance.DownloadData(urlPath, data =>
		{
			downloadBuffer = null;
			if (data == null)
			{
				callBack(false);
				return;
			}

			versionMessage = Encoding.UTF8.GetString(data);
			callBack(true);
		});
	}

	private static string GetPathInFolder(string folder, string entryName)
	{
		try
		{
			// The trailing separator keeps a sibling such as .../upd2 from passing as inside
			// .../upd.
			string baseFull = Path.GetFullPath(folder);
			if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseFull.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				baseFull += Path.DirectorySeparatorChar;
			// The entry name is appended with no separator added: folder /a/upd and entry /../x
			// resolve to /a/x, which fails the prefix test and yields null. Any exception from
			// path resolution also gives null.
			string full = Path.GetFullPath(folder + entryName);
			return full.StartsWith(baseFull, StringComparison.Ordinal) ? full : null;
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Forwards the stage text to callBackMassge when a listener is set.
	/// </summary>
	private void SetMasssge(string massage)
	{
		if (callBackMassge != null)
			callBackMassge(massage);
	} 
}
