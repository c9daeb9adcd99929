/*
 * Reads a key=value text file from StreamingAssets on a coroutine and keeps the isOnline flag and
 * the two server strings it holds. LoadConfig starts the coroutine on the StaticUpdater singleton.
 * The properties hold file values only after the coroutine finishes, and the callback runs only
 * when the load succeeds.
 */
using System.Collections;
using Utility;
using UnityEngine;

public class GameConfigManager : Utility.Singleton<GameConfigManager>
{
	string gameConfigPath = string.Empty;
	private bool m_isOnline;
	private string m_logicServer;
	private string m_assetServer;



	public GameConfigManager():base()
	{
		gameConfigPath = UtilTools.CombineString(Application.streamingAssetsPath , "/GameConfig.text");
	}
	public bool isOnline
	{
		get { return m_isOnline; }
		set { m_isOnline = value;}
	}


	public string logicServer
    {
        get { return m_logicServer;}
    }

	public string assetServer
	{
		get {return m_assetServer;}
	}

	public void LoadConfig(System.Action  callBack)
	{
		Singleton<StaticUpdater>.Instance.StartCoroutine(Load(callBack));
	}

	IEnumerator Load(System.Action callBack)
	{
		Debug.Log (gameConfigPath);
		WWW loader = new WWW(gameConfigPath);
		while (!loader.isDone)
		{
			yield return 0;
		}		
		if(!string.IsNullOrEmpty(loader.error))
        {
			Debug.LogError(Application.streamingAssetsPath + "文件不存在" + gameConfigPath);
			Debug.LogError(loader.error);
			yield break;
		}
		string[] lines = loader.text.Split('\n');

		for (int i = 0; i < lines.Length; i++)
		{
			if (lines[i] == null || lines[i] == string.Empty)
				continue;

			if (lines[i].IndexOf("//") == 0)
				continue;
			// Strips carriage returns so that Windows line endings do not stay attached to the
			// values.
			lines[i] = lines[i].Replace("\r", string.Empty);
			// Only the text between the first and second '=' is kept, so 'logicServer=a=b' yields
			// 'a'. Unknown keys are ignored.
			string[] keyValue = lines[i].Split('=');
			if(keyValue[0].Equals("isOnline"))
            {
                m_isOnline = bool.Parse(keyValue[1]);
            }
            else if(keyValue[0].Equals("logicServer"))
			{
				m_logicServer =keyValue[1];
			}else if(keyValue[0].Equals("assetServer"))
			{
				m_assetServer = keyValue[1];
			}
		}

		if(callBack!=null){
			callBack();
			Debug.Log("完成");
		}
		Debug.Log("完成");
    }

}
