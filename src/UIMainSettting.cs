/*
 * Runs the main menu's settings frame: music and sound toggles, player name display, language
 * change, contact link, and moving progress between devices with a six-digit player code. Start
 * adds two event listeners that OnDestroy removes and caches countdown and bind components from
 * progressUIHandler, so that handler must be set before Start. OpenFrame tweens the frame in and,
 * from the tween's callback, registers CloseUI with the back-key handler; CloseFrame pops that
 * entry and closes.
 */
using Proto;
using UnityEngine;
using Utility;
using System.Text.RegularExpressions;
public class UIMainSettting : MonoBehaviour {

    public GameObject LanguageFrame;
    public UILabel lblBgmTxt,lblSoundTxt,machineCode,playerName;
	public Transform twObj;
	public GameObject mask;
    public UISprite bgmCheck, soundCheck;
    /// <summary>
    /// 02临时变量
    /// </summary>
    public ProgressUIHandler progressUIHandler;
    public LanguageSetUI languageSetUI;

    [HideInInspector]
    public PlayerCodeCountdown playerCodeCountdown;
    [HideInInspector]
    public BindNewOrLoadOld bindNewOrLoadOld;

    private void Start()
    {
        // Passing false leaves the name label untouched; the name is filled when the main panel
        // opens the frame with true.
        ShowSettingInfo(false);
        Singleton<EventManager>.Instance.AddEventListener(EventID.ChangeLanguage, ChangeLanguageDisplay);
        Singleton<EventManager>.Instance.AddEventListener(EventID.CountZero, OnCountZero);

        playerCodeCountdown = progressUIHandler.progressCode.GetComponent<PlayerCodeCountdown>();
        bindNewOrLoadOld = progressUIHandler.newOrOld.GetComponent<BindNewOrLoadOld>();
    }

    private void OnOpen()
    {
        // Refreshes the check marks each time the frame opens.
        SetSoundStatus();
    }

    private void SetSoundStatus()
    {
        // Each check mark is shown exactly when its saved flag is on.
        bgmCheck.enabled = GameSaveManager.Instance.localSettingData.MusicOpen;
        soundCheck.enabled = GameSaveManager.Instance.localSettingData.SoundOpen;
    }

    private void ChangeLanguageDisplay(params object[] obj)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        // Set first, then SetPlayerName replaces it with a localised text when the name is empty.
        playerName.text = Singleton<PlayerMgr>.Instance.playerName;
        SetPlayerName();
    }
    public void Contact()
    {
        Application.OpenURL(GlobalConfig.contectUrl);
    }
    public void OnClickModifyPlayerName()
    {
        PlayerNameInputPanel.OpenPlayerNameInputPanel(pName => {
            playerName.text = pName;
            // Once a non-empty name is stored, the name button's parent collider is disabled so
            // the name cannot be edited again.
            if (!string.IsNullOrEmpty(Singleton<PlayerMgr>.Instance.playerName))
                playerName.transform.parent.GetComponent<BoxCollider>().enabled = false;
        });
    }
    //设置并显示当前游戏信息
    public void ShowSettingInfo(bool isSetName)
    {
        if (isSetName)
        {
            SetPlayerName();
        }
    }

    private void SetPlayerName()
    {

        // An existing name locks the button; with no name a localised text by id is shown and the
        // button stays clickable.
        if (!string.IsNullOrEmpty(Singleton<PlayerMgr>.Instance.playerName))
        {
            playerName.transform.parent.GetComponent<BoxCollider> ().enabled = false;
            playerName.text = Singleton<PlayerMgr>.Instance.playerName;
        }
        else
        {
            playerName.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(1005056);
        }

    }

    private void OnCountZero(object[] obj)
    {
        // At zero the countdown stops and its description switches to another localised text.
        playerCodeCountdown.countdown.enabled = false;
        playerCodeCountdown.countdownDesc.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(3001028);
    }

    /// <summary>
    /// Reads the current flag to decide the action; the flag itself is changed inside the
    /// audio manager before SetSoundStatus reads it.
    /// </summary>
    public void OnClickSwitchBGM()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        if (GameSaveManager.Instance.localSettingData.MusicOpen)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopBgm();
        }
        else
        {
            SingletonMonoBehaviour<AudioManager>.Instance.RecoverBgm(GamePart.MainScene);
        }
        // Runs after the audio call so the check marks show the flag the audio manager just
        // changed.
        SetSoundStatus();
        GameSaveManager.Instance.SaveGameData();
    }
    public void OnClickSwitchSound()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        if (GameSaveManager.Instance.localSettingData.SoundOpen)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopSound();
        }
        else
        {
            SingletonMonoBehaviour<AudioManager>.Instance.RecoverSound();
        }
        SetSoundStatus();
        GameSaveManager.Instance.SaveGameData();
    }

    public void OnClickChangeLanguage()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
        languageSetUI.OnOpen();
    }

    /// <summary>
    /// 打开设置界面
    /// </summary>
    public void OpenFrame()
    {
        mask.SetActive(true);
		Singleton<TweenerTools>.Instance.OpenTween (()=>{
			// Pushed only once the open tween calls back, after which a back press runs CloseUI.
			Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush(CloseUI);
		},twObj,true);
		OnOpen ();
    }

    /// <summary>
    /// 关闭设置界面
    /// </summary>
    public void CloseFrame()
    {
		// Pops the back-key entry before closing; when the back key itself calls CloseUI, this pop
		// is not made here.
		Singleton<AndroidReturnKeyCtrl> .Instance.OnlyPop();
        CloseUI();
    }

	public void CloseUI()
	{
		mask.SetActive(false);
		Singleton<TweenerTools>.Instance.CloseTween(()=>{},twObj);
	}

    protected bool IsNumeric(string code)
    {
        // Accepts exactly six digits, e.g. "012345" passes while "12345" and "12a456" fail.
        if (code != string.Empty && Regex.IsMatch(code, @"^[0-9]{6}$"))
        {
            Debug.Log("匹配通过！确实是6位的整数字符串");
            return true;
        }
        else
        {
            Debug.Log("匹配失败");
            return false;
        }
    }

    public void OnClickTransferProgress()
    {
        string code = progressUIHandler.playerCodeInput.text;//玩家输入的参数
        // Only a matching code is sent; int.Parse drops a leading zero, e.g. "012345" becomes
        // 12345.
        if (IsNumeric(code))
        {
            Singleton<GameProgressControl>.Instance.TransferProgressWithCode(result => {
                // Success closes both the load UI and this frame; results other than Succeed and
                // Failure show nothing.
                if (result == GameProgressControl.HandleResult.Succeed)
                {
                    progressUIHandler.CloseLoadUI();
                    CloseFrame();
                }
                else if (result == GameProgressControl.HandleResult.Failure)
                {
                    BubblingHintPanel.ShowBubbilingHint(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007142));
                }
            }, int.Parse(code));
        }
        else
        {
            BubblingHintPanel.ShowBubbilingHint(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007142));
        }
    }

    public void OnClickGetPlayerCode()
    {
        GetPlayerCode();
    }

    /// <summary>
    /// With isOpen true the code is refreshed on the code UI already shown; false also opens that
    /// UI after success.
    /// </summary>
    private void GetPlayerCode(bool isOpen = true)
    {
        playerCodeCountdown.countdown.enabled = true;
        playerCodeCountdown.countdownDesc.text = Singleton<RTDataManager>.Instance.GetLanguageTxtById(3001024);
        // All UI input is blocked until the response callback re-enables it, whatever the result.
        UICamera.ignoreAllEvents = true;
        Singleton<NetworkSendManager>.Instance.SendGetPlayerCode(response => {
            if (response.resultCode == (int)ResultCode.Succeed)
            {
                PlayerCodeResponse playerCodeResponse = (PlayerCodeResponse)response;
                progressUIHandler.playerCodeValue.text = playerCodeResponse.playerCode.ToString();
                SingletonMonoBehaviour<GameMgr>.Instance.curPlayerCode = playerCodeResponse.playerCode;
                // A new code is shown, stored in GameMgr and starts the countdown with 300.
                playerCodeCountdown.BeginCountdown(300);
                if (!isOpen)
                {
                    progressUIHandler.OpenPlayerCodeUI();
                }
            }
            else if (response.errorCode == (int)ErrorCode.ServerBusy)
            {
                Debug.LogWarning("ServerBusy");
                BubblingHintPanel.ShowBubbilingHint(Singleton<RTDataManager>.Instance.GetLanguageTxtById(1007142));
            }
            UICamera.ignoreAllEvents = false;
        });
    }

    public void OnClickBind()
    {
        Singleton<GameProgressControl>.Instance.ForceBindFacebook(result => {
            // Success shows a hint by id; failure shows nothing.
            if (result == GameProgressControl.HandleResult.Succeed)
            {
                Debug.Log("绑定成功..");
                BubblingHintPanel.ShowBubbilingHint(1007141);
            }
            else if (result == GameProgressControl.HandleResult.Failure)
            {

            }
        }, false);
    }

    public void OnClickImport()
    {
        progressUIHandler.OpenLoadUI();
    }

    public void OnClickChangeDev()
    {
        // Fetches a code and then opens the code UI, unlike OnClickGetPlayerCode.
        GetPlayerCode(false);
    }

    private void OnDestroy()
    {
        // Removes both listeners added in Start.
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.ChangeLanguage, ChangeLanguageDisplay);
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.CountZero, OnCountZero);
    }
}
