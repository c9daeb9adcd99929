/*
 * Drags a copy of the level's current block out of a UI button into the scene. OnDragStart checks
 * the level state and the cube budget from the parent PNLevel, then clones the block and locks the
 * character, camera and further drags. OnDrag cancels when the pointer comes back over the button.
 * OnDragEnd either adds the clone to the level's cube and block lists or tweens it back and
 * destroys it.
 */
using UnityEngine;
using Utility;
using static GlobalConfig;
using Excel2Json;
public class BlockBtn : UIDragDropItem 
{
	/// <summary>
	/// 需要拖拽背景的对象
	/// </summary>
	private GameObject mDragingCube;

    public GameObject DragingCube
    {
        get
        {
            return mDragingCube;
        }

        set
        {
            mDragingCube = value;
        }
    }
	/// <summary>
	/// Cube的基类
	/// </summary>
	private BlockBase mBlockBase;
	/// <summary>
	/// Set once the pointer leaves the button; coming back over the button while it is set cancels
	/// the drag.
	/// </summary>
	private bool isDragOut;
	protected override void Start()
	{
		pnLevel = transform.GetComponentInParent<PNLevel>();
	}
	PNLevel pnLevel;
	Vector3 startPos;
	protected override void OnDragStart()
	{
		if(Input.touchCount >= 2)
			return;
		if(UPDLevel.instance.canNotDragBlock)
			return;
		if(LevelLifeTime.Instance.levelCtrl.CurrentBlock.gameObject == null)
			return;
		if(LevelLifeTime.Instance.levelCtrl.characterControl.pathControl.isPathing)
			return;
		if(LevelLifeTime.Instance.levelCtrl.CurrentBlock.gameObject.GetComponent<BlockBase>() is BlockSleep)//睡觉关卡不能拖块
			return;
		
		// Example: perfect count 5, extra 3 and 8 cubes used leave 0, so no drag starts.
		if(pnLevel.TotalAbleCubeNum() <= 0)
			return;
		if(IsShowAddPaenl())
		{
			return;
		}	
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Click_7.ToString());
		if(pnLevel.IsLastOneCube())
			UPDLevel.instance.pnLevel.SetNoneIcon();
		LevelLifeTime.Instance.levelCtrl.characterControl.canNotMove = true;
		LevelLifeTime.Instance.levelCtrl.folCamera.canNotMove = true;
		UPDLevel.instance.canNotDragBlock = true;
		LevelLifeTime.Instance.SetAssistLineVisible(true);//显示辅助线
		
		// The clone starts at (-100, 0, 0); in gravity levels it takes the drag icon's rotation,
		// which PNLevel.ChangeBlockDir turns.
		mDragingCube = GameObject.Instantiate(LevelLifeTime.Instance.levelCtrl.CurrentBlock.gameObject,Vector3.left*100,Quaternion.identity);
		if(LevelLifeTime.Instance.levelCtrl.LevelData.LevelType == GlobalConfig.LevelType.Gravity)
			mDragingCube.transform.eulerAngles = pnLevel.cubeDrag.transform.eulerAngles;
		mBlockBase = mDragingCube.GetComponent<BlockBase>();
		mBlockBase.drag = true;
		mBlockBase.canNotMove = true;
		mDragingCube.SetActive(true);
		mBlockBase.SwitchFollowEffect(true);
		LevelLifeTime.Instance.levelCtrl.cubeCtrl.PlaceCube(mDragingCube.transform);

		startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		isDragOut = false;
	}

	protected override void OnDrag(Vector2 delta)
	{
		if(mDragingCube == null)
			return;
		mBlockBase.Dragging();
		if(UICamera.hoveredObject != gameObject && !isDragOut)
		{
			isDragOut = true;
		}
		if(UICamera.hoveredObject == gameObject && isDragOut)
		{
			isDragOut = false;
			UPDLevel.instance.canNotDragBlock = false;
			DeleteBlock();
			UPDLevel.instance.pnLevel.SetDragCubeIcon();
		}
	}
	
	private void DeleteBlock()
	{
		mBlockBase.drag = false;
		mBlockBase.DestroyProcess();
		mDragingCube = null;
	}

    protected override void OnDragEnd()
	{
		if(mDragingCube == null)
			return;
		// A clone with z of 100 or more is left as is and added to no list.
		if(mDragingCube.transform.position.z >= 100f)
			return;

		// A zero blockLimitPos means no limit; otherwise the clone must end within 0.5 units of it
		// in x and y, because the Vector2 conversion drops z.
		if(pnLevel.blockLimitPos != Vector3.zero)
		{
			if(Vector2.Distance(mDragingCube.transform.position,pnLevel.blockLimitPos) > 0.5f )
			{
				TweenPosition.Begin(mBlockBase.gameObject,0.3f,startPos,true).AddOnFinished(()=>{
					isDragOut = false;
					UPDLevel.instance.canNotDragBlock = false;
					DeleteBlock();
					UPDLevel.instance.pnLevel.SetDragCubeIcon();
				}).oneShot = true;
				return;
			}
		}

		LevelLifeTime.Instance.levelCtrl.cubeCtrl.allCubeList.Add(mBlockBase.GetComponent<Cube>());
		LevelLifeTime.Instance.levelCtrl.BlockList.Add(mBlockBase);
		mBlockBase.DragEndProcess(true);
		mDragingCube = null;
	
	}
	
	/// <summary>
	/// 是否完成放完所有方块
	/// </summary>
	/// <returns><c>true</c>, if perfect able cube is over was ised, <c>false</c> otherwise.</returns>
	public bool IsShowAddPaenl()
	{
		// Returns true, after opening the ads panel, only when the perfect count is reached, extra
		// cubes were not yet granted and the level is not a sleep level; OnDragStart then refuses
		// the drag.
		if(!pnLevel.PerfectAbleCubeIsOver())
			return false;
		if(UPDLevel.instance.isAddCubes)//已经获取过留空关卡，则不再获取
			return false;
		if(LevelLifeTime.Instance.levelCtrl.LevelData.LevelType == LevelType.Sleep)//睡觉关卡完美完成无视频
			return false;
		UPDLevel.instance.ShowAdsPanel();
		return true;
	}

	public void OnClickAddCube()
	{
		IsShowAddPaenl();
	}
}
