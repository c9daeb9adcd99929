/*
 * GameMgr boots the game as a persistent singleton that survives scene loads. Start builds the
 * Android Java handles, runs asset bundle setup (which chains config loading into the asset load
 * panel), starts analytics, and schedules Facebook and ad setup on timers. StartGame then loads
 * language, save settings, audio and the default UI. ReLogin and ResetGame tear down the singleton
 * managers; ResetGame also destroys every persistent object and replays startup through a buffer
 * scene. The Java handles built in Start are shared by IsPermissionOpen and WXPayCall, so those
 * calls need Start to have run first.
 */
using System;
using System.Collections;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Utility;
using Debug = UnityEngine.Debug;

public class GameMgr : SingletonMonoBehaviour<GameMgr> {
    /// <summary>
    /// Applied to Application.targetFrameRate only in Start, so changing it later has no effect
    /// until it is applied again.
    /// </summary>
    public int targetFrame = 60;
    /// <summary> 当前处于第几个人登陆了，默认没有 </summary>
    public int curPlayerCode = -1;
    public long remainingSecond = -1;
    /// <summary> 是否是第一次启动游戏 </summary>
    public bool isFirst;
    public bool isAllULock;
    public int guideIndex = 0;
    public Font curFont;
    public UIAtlas curLanguageAtlas;

    /// <summary>
    /// The three handles stay null until Start assigns them; jo is the current Unity activity and
    /// is passed into the Java calls.
    /// </summary>
    AndroidJavaClass jc;
    AndroidJavaObject jo;
    AndroidJavaObject ajo;

    public string massge;
    [ContextMenu("testBill")]
    public void Test() {
        StartCoroutine(SendYanZheng());
    }

    /// <summary>
    /// Strips CR and LF from massge and posts it to the sandbox receipt endpoint; a null massge
    /// makes Replace throw before any request is sent.
    /// </summary>
    IEnumerator SendYanZheng() {
        // Waits one frame before doing the work.
        yield return 0;

        massge = massge.Replace("\n", string.Empty);
        massge = massge.Replace("\r", string.Empty);
        Debug.Log(massge);
        UnityWebRequest uwr = UnityWebRequest.Post("https://sandbox.itunes.apple.com/verifyReceipt",massge);

        AsyncOperation async = uwr.Send();

        yield return async;

        // A transport error and any status other than 200 both count as failure, and the response
        // body is logged in either case.
        if (uwr.isError || uwr.responseCode != (long)System.Net.HttpStatusCode.OK) {
            Debug.Log("亲求错误" + uwr.error + "  " +uwr.responseCode +"  "+ uwr.downloadHandler.text);
        }
        else {
            Debug.Log("成功"+uwr.downloadHandler.text);
        }
    }

    public bool adReady = false;
    public bool isRequest = false;
    public bool isLogin = false;
    public bool isGoOver = false;
    public System.Action action;

    public LanguageSettimngConfig languageSetting;

    public string itemPayTest;

    private int LoadCount;

    /// <summary>
    /// The player-side managers are disposed before InitSettingData, so settings are rebuilt from
    /// the saved data; a null guid keeps the GUID already stored.
    /// </summary>
    public void ReLogin(string guid) {
        Singleton<RTDataManager>.Instance.Dispose();
        Singleton<PlayerMgr>.Instance.Dispose();
        Singleton<CusLevelMgr>.Instance.Dispose();
        if (guid != null) {
            GameSaveManager.Instance.localSettingData.playerGUID = guid;
            GameSaveManager.Instance.SaveSetting();
        }
        Singleton<RTDataManager>.Instance.InitSettingData();
        UDPMain main = SingletonMonoBehaviour<UIManager>.Instance.GetPanelDecorator<UDPMain>(true);
        main.ResetMainScene2Start();
    }

    [ContextMenu("ResetGame")]
    public void ResetGame() {
        Singleton<RTDataManager>.Instance.Dispose();
        Singleton<PlayerMgr>.Instance.Dispose();
        Singleton<CusLevelMgr>.Instance.Dispose();
        Singleton<ConfigDataManager>.Instance.Dispose();
        Singleton<TimerManager>.Instance.Dispose();
        Singleton<EventManager>.Instance.Dispose();
        SingletonMonoBehaviour<AudioManager>.Instance.Dispose();
        // This includes GameMgr's own object, which Start registered, so the reset coroutine is
        // started on StaticUpdater rather than on this component.
        for (int i = 0; i < UtilTools.allDontDestroyOnLoad.Count; i++) {
            Destroy(UtilTools.allDontDestroyOnLoad[i].gameObject);
        }

        Singleton<StaticUpdater>.Instance.Dispose();
        Singleton<StaticUpdater>.Instance.StartCoroutine(ResetGameData());
    }

    IEnumerator ResetGameData() {
        // Passing through BufferScene while unused assets unload and one second elapses means
        // scene 0 loads fresh and startup runs again.
        SceneManager.LoadScene("BufferScene");
        yield return Resources.UnloadUnusedAssets();
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene(0);
    }

    [ContextMenu("md5")]
    public void TestMD5() {
        string source = "1486289492$1486289492@1486289492&221037&YOUR_WECHAT_APP_ID";
        UtilTools.GetMD5(source);

    }

    /// <summary>
    /// Facebook setup is scheduled for about 2 s and ad setup for about 5 s after Start, so
    /// Facebook is set up first.
    /// </summary>
    private void Start() {

        jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");        
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ajo = new AndroidJavaObject("fb001.fb.com.adworks.MyMainActive");
        Debug.Log("开始测试22");
        ajo.Call("Test11");
        ajo.Call("reportWithConversionId", jo, "YOUR_CONVERSION_ID", "YOUR_CONVERSION_LABEL", "0.00", false);
        InitBundle();
        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "testSDK");
        Debug.Log(Vector2.Dot(new Vector2(0.49f, 0.49f), new Vector2(1, 1)));
        Application.targetFrameRate = targetFrame;
        // Registering here keeps the object across scene loads and puts it on the list that
        // ResetGame destroys.
        UtilTools.SetDontDestroyOnLoad(gameObject);
        Shader.WarmupAllShaders();
        Singleton<TimerManager>.Instance.AddTimer(5f, () => {
            Singleton<ADSManager>.Instance.Init();
        }, Timer.TimerType.Suspendable, 1);

        Singleton<TimerManager>.Instance.AddTimer(2, () => {
            FB.Init();
        }, Timer.TimerType.Suspendable, 1);

        Singleton<AndroidReturnKeyCtrl>.Instance.Init();

        SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask("asda.asset", (obj, userData) => {
        }, null);
    }

    /// <summary>
    /// Returns the state as it was at the time of the call and does not wait for the user; the
    /// prompt only triggers insertDataToSDCard if the user confirms.
    /// </summary>
    public bool IsPermissionOpen() {
        var isPermissionOpen = ajo.Call<bool>("isPermissionOpen",jo);
        if (!isPermissionOpen) {
            HintPanel.OpenHintPanel(3002014, isOk => {
                if (isOk) {
                    ajo.Call("insertDataToSDCard", jo);
                }
            }, 1005013, 1005014);
        }
        return isPermissionOpen;
    }

    public void InitAndroid() {
        
    }


    /// <summary>
    /// Runs in this order once the assets manager is ready: ConfigDataManager.Init, then
    /// GameConfigManager.LoadConfig, then the asset load panel opens.
    /// </summary>
    public void InitBundle() {
        Debug.Log("开始");
        SingletonMonoBehaviour<AssetsManagerFor5>.Instance.InitAssetsManagerFor5();
        SingletonMonoBehaviour<AssetsManagerFor5>.Instance.OnAssetsManagerReady = () => {
            Singleton<ConfigDataManager>.Instance.Init(() => {
                Singleton<GameConfigManager>.Instance.LoadConfig(() => {
                    AssetLoadPanel.OpenPanel();
                });
            });
        };            

    }

    //  加载初始化数据  
    public void StartGame(System.Action callBack) {
        // The steps run in order: asset config, the language asset, setting data, audio, then
        // default UI. callBack is passed to InitDefUI and is never called here directly.
        SingletonMonoBehaviour<AssetsManagerFor5>.Instance.LoadAssetConfig(() => {
            // A missing language asset is logged but does not stop setup; languageSetting stays
            // null.
            SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask("LanguageSettimng.asset", (obj, userData) => {
                languageSetting = obj as LanguageSettimngConfig;
                if (languageSetting == null) {
                    Debug.LogError("没有加载到LanguageSettimng");
                }
                Singleton<RTDataManager>.Instance.InitSettingData();
                // isFirst is true only when no save file exists.
                SingletonMonoBehaviour<GameMgr>.Instance.isFirst = !GameSaveManager.Instance.IsSaveExist();
                // The title BGM plays only after the MainScene audio config has loaded;
                // CommonAudio is requested without a callback.
                SingletonMonoBehaviour<AudioManager>.Instance.AddAudionSettingConfig("MainScene", config => {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AudionClipName.MainTitle.ToString(), GamePart.MainScene);
                });
                SingletonMonoBehaviour<AudioManager>.Instance.AddAudionSettingConfig("CommonAudio");
                SingletonMonoBehaviour<UIManager>.Instance.InitDefUI(callBack);
            }, null);
        });
    }
    

    void  OnApplicationPause(bool pauseStatus) {

        Singleton<EventManager>.Instance.DispatchEvent(EventID.ApplicationPause, pauseStatus);
        // The analytics session ends in the background and starts again on resume.
        if (pauseStatus) {
            TalkingDataGA.OnEnd();
        } else {
            TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "testSDK");
        }
    }

    private void Update() {
        // Left Control must be held while A is pressed in that frame; each press adds 10 stamina.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.A)) {
            Singleton<PlayerMgr>.Instance.StaminaMgr.AddStamina(10);
        }
        // Only acts when the current level controller is an EditorLevelCtrl.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Q) && LevelLifeTime.Instance != null && LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl) {
            ((EditorLevelCtrl)LevelLifeTime.Instance.levelCtrl).SaveTipData();
        }
    }

    public void OnApplicationQuit() {
        Singleton<SystemTime>.Instance.Close();
    }

    public void SetAppName(string lasetPackName, string targetAppName) {
    }

    /// <summary>
    /// Flags a mismatch in either direction between PlayerMgr.isInternet and reachability; for
    /// example, isInternet true while reachability is NotReachable shows hint 1005066 and returns
    /// true.
    /// </summary>
    private bool CheckInternetAbnormal() {
        if ((Singleton<PlayerMgr>.Instance.isInternet && Application.internetReachability == NetworkReachability.NotReachable)
            || (!Singleton<PlayerMgr>.Instance.isInternet && Application.internetReachability != NetworkReachability.NotReachable)) {
            BubblingHintPanel.ShowBubbilingHint(1005066);
            return true;
        }
        return false;
    }

    public void WXPayCall(params object[] objs) {
        // Forwards the arguments unchanged to the activity's SendPayToWX; jo must already be set
        // by Start.
        jo.Call("SendPayToWX", objs);
    }

    public void WXPayCallBack(string code) {
        // The result code is only logged, one second after the callback arrives.
        Singleton<TimerManager>.Instance.AddTimer(1f, ()=> {
            Debug.Log("微信支付结果：" + code);
        }, Timer.TimerType.Suspendable, 1);

    }
}
