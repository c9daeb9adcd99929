/*
 * Runs the in-level HUD: drag-block icon, used-versus-perfect cube counter, star status and hint
 * count. LevelLoadEnd sets up the icons and counter, and ProcessCurLevel restores the gold star
 * and re-arms the camera handler. CameMoveEnd starts play, and GameStart turns UI input back on.
 * BlockBtn reads the cube budget through PerfectAbleCubeIsOver, TotalAbleCubeNum and
 * IsLastOneCube, while SetBlockCount updates the counter and may break the star.
 */
using System;
using UnityEngine;
using Excel2Json;
using static GlobalConfig;
using Utility;
using DG.Tweening;
public class PNLevel : MonoBehaviour, IUIState
{
	/// <summary>
	/// 方块的背景图片
	/// </summary>
	public UISprite blockBg;
	/// <summary>
	/// 拖拽区域的图片
	/// </summary>
	public UISprite cubeDrag;
	/// <summary>
	/// 增加方块拖拽区域的图片
	/// </summary>
	public UISprite cubeAdd;

	/// <summary>
	/// 通关要求方块数目
	/// </summary>
	public UISprite cubePassCount;

	/// <summary>
	/// 星星的图标
	/// </summary>
	public UISprite starStatu;

	/// <summary>
	/// 通关要求计数
	/// </summary>
	public UILabel passCount;



	/// <summary>
	/// Pooled star-breaking effect, placed beside the star icon in Awake and hidden until
	/// AlaterStar runs.
	/// </summary>
	IPoolObject fxstar_broken;

	/// <summary>
	/// 方块的数量
	/// </summary>
	public int blockCount; 
	/// <summary>
	/// 完美过关所需的最少方块
	/// </summary>
	public int perfectPassCountNum;
	/// <summary>
	/// 方块的名字
	/// </summary>
	public string blockName;

	#region 动画

	public UITweener twLftBut;
	public UITweener twRitBut;
	public UITweener otherBtn;
	public UITweener passCountObj;

	public GameObject tipBtn;

	//提示按钮
	public UILabel hintCount;
	#endregion
	bool isPlayFx;
	public int extrCubeNum = 3;
	public GameObject showLineBtn;
	TweenGroup twennGroup;
    /// <summary>
    /// 不显示动画
    /// </summary>
    public bool isNotShowTween;

    public GameObject blockCountObj;

	void Awake()
	{
		Singleton<EventManager>.Instance.AddEventListener(EventID.SomethingChanged,OnHintCountChange);
		Singleton<EventManager>.Instance.AddEventListener(EventID.LevelLoadEnd, OnLevelLoadEnd);
		Singleton<EventManager>.Instance.AddEventListener(EventID.CameMoveEnd, CameraAnimEnd);
		Singleton<EventManager>.Instance.AddEventListener(EventID.GameStart, OnCameraAnimEnd);

		Singleton<ObjectPoolManager>.Instance.Acquire("FX_UI_star_broken", (IPoolObject pool) => {
			fxstar_broken = pool;
			fxstar_broken.myTran.gameObject.SetActive(false);
			fxstar_broken.myTran.SetParent(starStatu.transform.parent);
			fxstar_broken.myTran.position = starStatu.transform.position;
			fxstar_broken.myTran.localScale = Vector3.one;
		},starStatu.transform);
		Singleton<EventManager>.Instance.AddEventListener(EventID.ProcessCurLevel,ProcessCurLevel);
	}
	 
	private void CameraAnimEnd(object[] data)
	{
		// Removes itself so it reacts to one camera move per level; ProcessCurLevel adds it back.
		Singleton<EventManager>.Instance.RemoveEventListener(EventID.CameMoveEnd, CameraAnimEnd);
		// With guideIndex not 0 the base info is shown first and play starts in its callback;
		// otherwise movement is enabled and GameStart sent at once.
		if(GameSaveManager.Instance.gameData.guideIndex != 0)
		{
			UPDLevel.instance.ShowBaseInfo(()=>{
				BeginPlay();
			});
		}
		else
		{
			LevelLifeTime.Instance.levelCtrl.characterControl.canNotMove = false;
			Singleton<EventManager>.Instance.DispatchEvent (EventID.GameStart);	
		}
	}

	private void BeginPlay()
	{
		LevelLifeTime.Instance.levelCtrl.characterControl.canNotMove = false;
		Singleton<EventManager>.Instance.DispatchEvent (EventID.GameStart);	
	}

	void Start()
	{
		// Fills the hint label before any SomethingChanged event arrives.
		OnHintCountChange (null);
	}

	public void OnDestroy()
	{
		Singleton<EventManager>.Instance.RemoveEventListener(EventID.CameMoveEnd,CameraAnimEnd);
		Singleton<EventManager>.Instance.RemoveEventListener(EventID.ProcessCurLevel,ProcessCurLevel);
		Singleton<EventManager>.Instance.RemoveEventListener(EventID.SomethingChanged,OnHintCountChange);
		Singleton<EventManager>.Instance.RemoveEventListener(EventID.LevelLoadEnd, OnLevelLoadEnd);
		Singleton<EventManager>.Instance.RemoveEventListener(EventID.GameStart, OnCameraAnimEnd);

	}

	void ProcessCurLevel(params object[] data)
	{
		if(fxstar_broken != null)
		{
			fxstar_broken.myTran.gameObject.SetActive(false);
		}
		starStatu.spriteName = "Icon_Star_G_s";
		// Removing before adding keeps a single registration even if the handler is still
		// attached.
		Singleton<EventManager>.Instance.RemoveEventListener(EventID.CameMoveEnd,CameraAnimEnd);
		Singleton<EventManager>.Instance.AddEventListener(EventID.CameMoveEnd, CameraAnimEnd);
	}

	void OnCameraAnimEnd(object[] obj)
	{
		IgnoreEvent (false);
	}

	void OnHintCountChange(object[] obj)
	{
		hintCount.text = GameSaveManager.Instance.gameData.hintCount.ToString ();
	}

	public void IgnoreEvent(bool isIgnore)
	{
		// UI events are switched first; the return-key pause handler is pushed only outside
		// non-challenge editor runs and when guideIndex is not 0.
		UICamera.ignoreAllEvents = isIgnore;
		if(LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl && CustomEditorLevelManager.instance.runLevelType != CustomEditorLevelManager.RunLevelType.Challenge)
		{
			return;
		}
		if(GameSaveManager.Instance.gameData.guideIndex != 0)
		{
			Singleton<AndroidReturnKeyCtrl>.Instance.UniquePush (UPDLevel.instance.DisplayPausePanel);
		}
	}

	public void AlaterStar()
	{
		// An active effect means the star is already broken, so the fall plays once until
		// ProcessCurLevel hides it.
		if(fxstar_broken.myTran.gameObject.activeInHierarchy)
			return;
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.StarFall2.ToString(), true);
		fxstar_broken.myTran.gameObject.SetActive(true);
        fxstar_broken.ResetData();
        fxstar_broken.ActiveObj();
		Vector3 pos = starStatu.transform.localPosition;
		// The star jumps up 100 units and tweens back to its place over 0.5 seconds.
		starStatu.transform.localPosition += new Vector3(0,100,0);
		TweenPosition.Begin(starStatu.gameObject,0.5f,pos,false);
		starStatu.spriteName = "Icon_Star_S_s";
	}

	/// <summary>
	/// 是否完成放完所有方块
	/// </summary>
	/// <returns><c>true</c>, if perfect able cube is over was ised, <c>false</c> otherwise.</returns>
	public bool PerfectAbleCubeIsOver()
	{
		int usedNum = LevelLifeTime.Instance.levelCtrl.UsedCubeNum;
		// True once used cubes reach the perfect count: with 5 required, 4 used gives false and 5
		// gives true.
		if(perfectPassCountNum > usedNum)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 最大限度可以放的方块
	/// </summary>
	/// <returns>The max cube number.</returns>
	public int TotalAbleCubeNum()
	{
		// Example: perfect 5 plus extra 3 with 6 used leaves 2.
		int maxNum = perfectPassCountNum + extrCubeNum;
		return maxNum - LevelLifeTime.Instance.levelCtrl.UsedCubeNum;
	}

	/// <summary>
	/// 是否是最后一块
	/// </summary>
	/// <returns><c>true</c>, if last one cube was ised, <c>false</c> otherwise.</returns>
	public bool IsLastOneCube()
	{
		// BlockBtn shows the empty icon when this last allowed cube is taken.
		if(TotalAbleCubeNum() == 1)
			return true;
		return false;
	}

	string bbcRed = "[FF0000FF]";
	string bbcWhite = "[FFFFFFFF]";
	string bbcEndStr = "[-]";

	/// <summary>
	/// Zero means no limit; otherwise BlockBtn sends back any cube dropped more than 0.5 units from
	/// it.
	/// </summary>
	public Vector3 blockLimitPos;

	
	public void OnLevelLoadEnd(params object[] data)
	{
		blockName = ConvertArtName.GetBlockSprName(ConvertArtName.ArtNameType.BlockSpr, -1);
		cubeDrag.spriteName = blockName;
		cubePassCount.spriteName = blockName;
		SetDragCubeIcon ();
		
		// Clears any rotation ChangeBlockDir added during the previous level.
		cubeDrag.transform.localRotation = Quaternion.identity;
		perfectPassCountNum = LevelLifeTime.Instance.levelCtrl.LevelData.GoldNum;
		passCount.text = bbcWhite + LevelLifeTime.Instance.levelCtrl.UsedCubeNum + bbcEndStr + "/" + perfectPassCountNum;
		
		SetBlockCount();

		if(LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl)
		{
			tipBtn.SetActive(false);
			showLineBtn.transform.localPosition = new Vector3(610,-273,0);
		}
		else
		{
			tipBtn.SetActive(true);
		}

		cubeAdd.enabled = false;

	}

	public void SetDragCubeIcon()
	{
		cubeDrag.spriteName = blockName;
		// Fixed at 75 by 75 because SetNoneIcon resizes the sprite with MakePixelPerfect.
		cubeDrag.width = 75;
		cubeDrag.height = 75;
	}
	public void SetAddCubeIcon()
	{
		cubeAdd.enabled = true;
	}

	public void SetNoneIcon()
	{
		cubeDrag.spriteName = "Icon_Game_no";
		cubeDrag.MakePixelPerfect();
		cubeAdd.enabled = false;
	}

	public void SetBlockCount()
	{
		int currentNum = LevelLifeTime.Instance.levelCtrl.UsedCubeNum;

		// At exactly the perfect count the add-cube icon appears unless extra cubes were already
		// granted; the star breaks only past that count after a grant, e.g. 6 used of 5 with cubes
		// added runs AlaterStar and turns the label red.
		if(currentNum == perfectPassCountNum)//完美刚好足够
		{
			if(!UPDLevel.instance.isAddCubes)//视频奖励关卡
			{
				SetAddCubeIcon();
			}
		}else if(PerfectAbleCubeIsOver() && UPDLevel.instance.isAddCubes)//有添加过
		{
			AlaterStar();
		}
		
		if (currentNum > perfectPassCountNum)//超限
		{
			passCount.text = bbcRed + currentNum + bbcEndStr + "/" + perfectPassCountNum;
		}
		else
		{
			passCount.text = bbcWhite + currentNum + bbcEndStr + "/" + perfectPassCountNum;
		}
	}

	public void ShowButtonAnim(bool isShow,Action callBack = null)
	{
        // With tweens disabled nothing plays and callBack is never invoked.
        if (isNotShowTween)
            return;

        if (callBack != null)
        {
            // The group is built before the four tweeners play and started after, holding
            // callBack.
            twennGroup = new TweenGroup(callBack);
            twennGroup.AddTween(twLftBut);
            twennGroup.AddTween(twRitBut);
            twennGroup.AddTween(otherBtn);
			twennGroup.AddTween(passCountObj);
        }

        twLftBut.Play(isShow);
        twRitBut.Play(isShow);
        otherBtn.Play(isShow);
		passCountObj.Play(isShow);

        if (callBack != null)
        {
            twennGroup.Start();
        }
	}

	public void ShowTwRitBut()
	{
		twRitBut.Play(true);
	}

	public void ResetButtonAnim()
	{
		twLftBut.ResetToBeginning();
		twRitBut.ResetToBeginning();
		otherBtn.ResetToBeginning();
		passCountObj.ResetToBeginning();
	}

	public void OnOpen()
    {
    }

    public void OnHided()
    {
		Debug.Log("OnHided: "+this);
    }

    public void Switch(bool isOpen)
    {
        gameObject .SetActive(isOpen);

        if(isOpen)
        {
            OnOpen();
        }
        else
        {
            OnHided();
        }
    }

    public void ChangeBlockDir(Vector3 offset)
    {
        // Adds offset to the icon's local rotation over 0.6 seconds; gravity-level drags copy this
        // angle to the dragged block.
        cubeDrag.transform.DORotate(offset, 0.6f, RotateMode.LocalAxisAdd);
    }

    public void ResetInfo()
    {
        OnLevelLoadEnd(null);
    }
}
