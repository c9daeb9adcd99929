/*
 * Runs the startup asset update behind a progress bar and then starts the game. Init begins the
 * update, RenderUpdate polls the update manager's schedule each frame to drive the slider, and
 * AssetFinish clears the manager so polling stops. When StartGame calls back, a required client
 * update ends in a store prompt and quit. Otherwise the panel tweens out and the main scene loads.
 */
using UnityEngine;
using Utility;

public class AssetLoadPanel : UIPanelDecorator {
	AssetUpdateManager assetUpdateManager;
	public UISlider progress;
	public GameObject progressObJ;

	public GameObject uiObj;
	public GameObject tweenAlpha;
	public UILabel massgeLabel;

	public bool isUpdateClient;

	public static void OpenPanel() {
		UIManager.Instance.OpenPanelFromBundle("AssetLoadPanel", PanelOpenType.PopUp, false);
	}

	protected override void Init() {
		base.Init();
		StartUpdate();
	}

	public void StartUpdate() {
		assetUpdateManager = new AssetUpdateManager();
		assetUpdateManager.callBackMassge = ShowMassge;

		// With no network the update is skipped and AssetFinish runs at once.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			assetUpdateManager.UpdateGameAsset(isDowClient => {
				if (isDowClient) {
					isUpdateClient = true;
					Debug.Log("需要下载最新版的客户端");
				}
				AssetFinish();
			});
		} else {
			AssetFinish();
		}
	}

	void SkipShop() {
		Application.OpenURL(GlobalConfig.androidStoreURL);
	}

	public void StartUpdateAsset() {
		if (!uiObj.activeSelf) {
			uiObj.SetActive(true);
			TweenerTools.Instance.OpenTween(null, uiObj.transform);
		}
	}

	void AssetFinish() {
		gameObject.SetActive(false);
		Debug.Log("更新完成");
		progressObJ.SetActive(false);
		assetUpdateManager = null;
		GameMgr.Instance.StartGame(() => {
			if (isUpdateClient) {
				int bodyID = 3002010;
				HintPanel.OpenHintPanel(bodyID, (isOk) => {
					if (isOk) {
						SkipShop();
					}
					// Quit runs whether or not the player accepted, so a required client update
					// never lets play continue.
					Application.Quit();
				}, 1005013, 1005014);
			} else {
				Debug.Log("StartUpdate");
				TweenerTools.Instance.CloseTween(() => {
					UIManager.Instance.HidePanel(this, PanelHideType.DelayDestroy);
				}, uiObj.transform);
				ChangeSceneController.Instance.SwitchScene(BaseScene.SceneId.Main);
			}
		});
	}

	protected override void RenderUpdate() {
		if (assetUpdateManager != null) {
			if (assetUpdateManager.schedule > 0 && !progressObJ.activeSelf) {
				progressObJ.SetActive(true);
			}
			progress.value = assetUpdateManager.schedule;
		}
	}

	public void ShowMassge(string message) {
		massgeLabel.text = message;
	}
}
