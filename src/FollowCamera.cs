/*
 * Drives an orthographic camera for a level: an intro move toward a point, one- or two-finger
 * panning, pinch zoom, and focusing on targets. The level loop calls OnUpdate once StartSet has
 * registered the camera. Every move or zoom passes through IsOutBorder, which clamps the position
 * to a band that depends on the map size and the current zoom, and then through CameraMove, which
 * shifts the background camera by the same delta. isStart and canNotMove gate all input.
 * CamareMoveEnd is the only place in this class that sets isStart to true, and ResetInfo sets it
 * back to false.
 */
using UnityEngine;
using System.Collections;
using Utility;

public class FollowCamera : MonoBehaviour , IUpdater {

    /// <summary>
    /// Set in Awake; the most recently awakened instance wins.
    /// </summary>
    public static FollowCamera Instance;
	
	/// <summary>
	/// Multiplied by Time.deltaTime to give the fraction of the remaining drag offset applied each
	/// frame, about 0.4 at 60 fps.
	/// </summary>
	public float MoveSmooth = 25.0f;
	[Range(0,12)]
	public int Offset=5;
	
	public float ScaleSmooth = 3.0f;
	/// <summary>
	/// Orthographic size reached by the intro lerp.
	/// </summary>
	public float ScreenSize = 5.0f;
	
	public AnimationCurve curve;
	
	/// <summary>
	/// When true, panning needs two fingers moving together. When false, panning uses the primary
	/// pointer, and a second finger hands control to pinch zoom.
	/// </summary>
	public bool twoPointMode;
    public Transform MTarget;
	public Camera bgCamera;
	private bool _isDrag;
	private Vector3 origin;
	private Vector3 endPos;
	private Camera _mainCamera;

    public float width;
    public float height;
	/// <summary>
	/// Parallax factor for bgCamera: 1 moves it exactly with the main camera, and 0.5 moves it half
	/// as far.
	/// </summary>
	public float num =1;
    public bool isStart = false;

	private bool _follow;
	private Vector3 lastDir;
	private Vector3 clampedPos;
    private Vector3 vec;
	
	private float smooth;
	private Vector3 startPos;
	/// <summary>
	/// cursorDown and cursorUp hold the press state; DragScreen always sets them as opposite
	/// values.
	/// </summary>
	private bool cursorUp = true;
    private bool cursorDown;
	
	private Vector3 startScreen;
	private Vector3 endScreen;
    /// <summary>
    /// Blocks panning and zooming even after isStart.
    /// </summary>
    public bool canNotMove;
	/// <summary>
	/// Current zoom target kept between 4 and 10 by Scale; SetOrthographicSize also writes it so
	/// pinch zoom continues from the last applied size.
	/// </summary>
	private float axis = 5;

    public Camera mainCamera
    {
        get
        {
            return _mainCamera;
        }
    }

    private float upY;//!<最高或最低点
    private float downY;//!<最低点


    void Awake()
    {
        _mainCamera = GetComponent<Camera>();
        Instance = this;
    }

    /// <summary>
    /// Must run before OnUpdate is ever called, because this is where the camera joins
    /// LevelLifeTime's update list; OffLine undoes it.
    /// </summary>
    public void StartSet()
    {
		twoPointMode = false;
        transform.position = new Vector3(width / 2, height / 2, -10);
        LevelLifeTime.Instance.AddUpdateCallback(this);
        mainCamera.orthographicSize = 8;
    }

	/// <summary>
	/// Leaves input locked until CamareMoveEnd runs again.
	/// </summary>
	public void ResetInfo()
	{
        transform.position = new Vector3(width / 2, height / 2, -10);
        mainCamera.orthographicSize = 8;
		axis = 5;
        inputAxis = 0;
        isStart = false;
        canNotMove = true;
	}

    /// <summary>
    /// 设置地图大小
    /// </summary>
    public void SetMapSize(float w, float h, GlobalConfig.LevelType type = GlobalConfig.LevelType.Normal)
    {
        width = w;
        height = h;

        // Balance levels take their vertical limits from the balance controller; other levels use
        // the map middle for both, so the vertical band is centred on height / 2.
        if (type == GlobalConfig.LevelType.Balance)
        {
            downY = LevelLifeTime.Instance.levelCtrl.BalanceCtrl.DownY;
            upY = LevelLifeTime.Instance.levelCtrl.BalanceCtrl.UpY;
        }
        else
        {
            downY = height/2;
            upY = height / 2;
        }
    }

	private Timer _timer;

    /// <summary>
    /// 游戏开始的镜头动画
    /// </summary>
	public void StartAnim(Vector3 pos,float delay=1f)
	{
		StartCoroutine(CamLerpToTargetPos(pos,delay));
	}

	/// <summary>
	/// Forces z to -10 so the camera stays in front of the 2D scene.
	/// </summary>
	IEnumerator CamLerpToTargetPos(Vector3 pos,float delay=1f)
	{
		yield return new WaitForSeconds(delay);
		startPos=pos;
        startPos.z = -10;
		smooth=0;
        // Restarts the lerp from smooth = 0; LerpToStart adds 1/30 per tick.
        _timer = new Timer(1, LerpToStart, Timer.TimerType.Suspendable, 30);
        TimerManager.Instance.AddTimer(_timer);
		// The move is treated as finished after 0.7 s of real time, not when the lerp ends.
		yield return new WaitForSeconds(0.7f);
		CamareMoveEnd();
	}

    /// <summary>
    /// 镜头运动结束
    /// </summary>
    public void CamareMoveEnd()
    {
        EventManager.Instance.DispatchEvent(EventID.CameMoveEnd);
        // The event fires on every call, but input is unlocked, dragging of blocks allowed and
        // balance borders enabled only on the first call after a reset.
        if (!isStart)
        {
            UPDLevel.instance.canNotDragBlock = false;

            if (LevelLifeTime.Instance.levelCtrl.LevelData.LevelType == GlobalConfig.LevelType.Balance)
            {
                LevelLifeTime.Instance.levelCtrl.BalanceCtrl.BorderEnable();
            }
            isStart = true;
            canNotMove = false;
        }
    }
	
	void LerpToStart()
	{
        if (mainCamera == null)
	    {
            // The camera is gone, so its lerp timer is removed to stop further ticks.
            TimerManager.Instance.RemoveTimer(_timer);
	        return;
	    }
        // smooth grows each tick while the lerp starts from the camera's current position, so each
        // step covers a growing share of what remains. After about 30 ticks smooth reaches 1 and
        // the camera lands on startPos.
        smooth += 1f / 30;
	    Vector3 result = Vector3.Lerp(mainCamera.transform.position, startPos , smooth);
        // Zooming through SetOrthographicSize also re-clamps the position for the new size, which
        // can move the camera before the line below sets the lerped position.
        SetOrthographicSize(Mathf.Lerp(mainCamera.orthographicSize , ScreenSize , smooth));
		Vector3 moved = result-transform.position;
		transform.position = result;
		if (bgCamera != null)
		    bgCamera.transform.position +=  moved * num;
	}

	public void SetMtarget(Transform tran)
	{
        MTarget = tran;
        Vector3 center = new Vector3(width / 2, height / 2, 0);
        Vector3 target = MTarget.position;
        float dis = Vector3.Distance(center, target);
        // Aims 60% of the way from the target toward the map centre. With centre (10, 5) and
        // target (0, 5) the distance is 10 and the camera heads for (6, 5).
        Vector3 aimPos = target + (center - target).normalized * (dis * 0.6f);
        StartAnim(aimPos, 1f);
	}

	
    /// <summary>
    /// Called every frame by LevelLifeTime through IUpdater; panning is handled before zooming.
    /// </summary>
    public void OnUpdate()
	{
		if(!isStart)
			return;
		DragScreen ();
		Scale ();
	}

    float inputAxis = 0;
    void Scale()
    {
        // No zooming while a drag is in progress or input is locked.
        if (isMoving || canNotMove || !mainCamera.isActiveAndEnabled)
        {
            return;
        }
        //2指触控
        if (Input.touchCount == 2)
        {
            // Two fingers whose deltas point the same way count as a pan, not a pinch.
            if (Vector2.Dot(Input.GetTouch(0).deltaPosition, Input.GetTouch(1).deltaPosition) >= 0.6f)
            {
                return;
            }

            inputAxis = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            // _touchDistance holds the previous frame's finger spacing. If the fingers closed,
            // axis grows and the view zooms out; if they spread, it zooms in. A 20-pixel move of
            // the first finger changes axis by 0.2.
            if (_touchDistance > inputAxis)
            {
                axis += 0.01f * Input.GetTouch(0).deltaPosition.magnitude;
            }
            else
            {
                axis -= 0.01f * Input.GetTouch(0).deltaPosition.magnitude;
            }

            _touchDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
        }

        // Runs every frame even without touches, so the size and the border clamp are re-applied
        // continuously.
        axis = Mathf.Clamp(axis, 4, 10);
        SetOrthographicSize(axis);
    }

    /// <summary> 设置摄像机的缩放大小 </summary>
    public void SetOrthographicSize(float size)
    {
        // The border depends on the size, so the position is clamped again after the size changes.
        Vector3 currPos = transform.position;
        mainCamera.orthographicSize = size;
        axis = size;

        if (IsOutBorder(currPos))
        {
            currPos = clampedPos;
        }

        CameraMove(currPos);
    }

    public bool TouchOnUI()
    {

        RaycastHit hit;
        UICamera.MouseOrTouch pointer = UICamera.controller;
        pointer.pos = Input.mousePosition;
        UICamera.Raycast(pointer);

        // Reports UI only when the physics ray from the UI camera hits within 100 units; the NGUI
        // raycast just fills pointer.current.
        bool hitUI = Physics.Raycast(UICamera.currentCamera.ScreenPointToRay(Input.mousePosition), out hit, 100);
        if (hitUI)
        {
            // This one UI element does not count as UI, so a press on it can still start a pan.
            if (pointer.current.transform.name == "SkinCloseBack")
                return false;
            return true;
        }
        return false;
    }

    private float _touchDistance;
	void DragScreen()
	{
		if (!isStart || canNotMove || !mainCamera.isActiveAndEnabled)
	    {
	        return;
	    }
        // In two-finger mode, fingers moving apart or toward each other cancel the pan so Scale
        // can take over.
        if (twoPointMode && Input.touchCount == 2)
        {
            float dir =Vector2.Dot(Input.GetTouch(0).deltaPosition, Input.GetTouch(1).deltaPosition);

            if (dir < 0.6f)
            {
                cursorUp = true;
                cursorDown = false;
                isMoving = false;
                _isDrag = false;
                return;
            }
        }

        // In one-finger mode, a second finger ends any pan and leaves this frame to zooming.
        if (!twoPointMode && Input.touchCount == 2)
        {
            if (isMoving)
            {
                cursorUp = true;
                cursorDown = false;
                isMoving = false;
            }
            return;
        }
		// The two-finger press starts on the frame both fingers are down; otherwise a mouse or
		// primary touch press starts it, unless it lands on UI.
		if (twoPointMode&&cursorUp)
		{
            if (Input.touchCount == 2)
            {
                cursorDown = true;
                cursorUp = false;
                isMoving = true;
            }
		}
		else if (Input.GetMouseButtonDown(0))
        {
		    if (TouchOnUI())
		    {
		        return;
		    }
            cursorDown = true;
            cursorUp = false;
            isMoving = true;
            
        }

        // In two-finger mode, lifting any finger ends the press; otherwise releasing the primary
        // button does.
        if (twoPointMode && cursorDown)
        {
            if (Input.touchCount < 2)
            {
                cursorUp = true;
                cursorDown = false;
                isMoving = false;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            cursorUp = true;
            cursorDown = false;
            isMoving = false;
        }

        CameraDrag();
	}

    private bool isMoving
    {
        get
        {
            return _isMoving;
        }
        set
        {
            _isMoving = value;
        }
    }

    private bool _isMoving;
    /// <summary>
    /// 镜头拖动功能
    /// </summary>
	void CameraDrag()
	{
		// A pan begins only on a press that is not on a Block-tagged 2D collider or on UI, so
		// blocks can still be dragged.
		if (!_isDrag && cursorDown)
		{
            
		    Ray r = mainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(r.origin, r.direction, 100);
		    if (hit.collider != null)
		    {
		        if (hit.collider.CompareTag("Block"))
		        {
		            return;
		        }
		    }


		    if (TouchOnUI())
		    {
		        return;
		    }
		    _isDrag = true;
		    // A user pan cancels any intro lerp that is still running.
		    if (_timer != null)
		        TimerManager.Instance.RemoveTimer(_timer);
		    startScreen = Input.mousePosition;
		    // The world point under the press, which NormalDrag keeps pulling back under the
		    // finger.
		    origin = mainCamera.ScreenToWorldPoint(startScreen);
		}

		
		// On release the drag stops; endPos records the world point of the last drag position.
		if (_isDrag && cursorUp)
		{
			_isDrag = false;
			endPos = mainCamera.ScreenToWorldPoint (endScreen);
		}

		if (_isDrag)
		{
			NormalDrag (Input.mousePosition);
		    inputEnd = endScreen;
		    endScreen = Input.mousePosition;
		}
	}

    Vector3 inputStart;
    Vector3 inputEnd;

	void NormalDrag(Vector3 targetPos)
	{
		// The world point now under the pointer, read before the camera moves this frame.
		Vector3 currPos = mainCamera.ScreenToWorldPoint (targetPos);
		lastDir = origin - currPos;

        // Moving by origin - currPos would put origin back under the pointer; lerping by
        // MoveSmooth * Time.deltaTime covers only part of that each frame, and because the camera
        // moves, currPos shifts toward origin on later frames.
        Vector3 newPos = Vector3.Lerp(transform.position, transform.position + lastDir, MoveSmooth * Time.deltaTime);

        if (IsOutBorder(newPos))
        {
            newPos = clampedPos;
        }

	    CameraMove(newPos);
	}

    /// <summary>
    /// 摄像机移动
    /// </summary>
    void CameraMove(Vector3 target)
    {
        // The delta is taken before the assignment so bgCamera can follow by the same amount times
        // num.
        Vector3 moved = target - transform.position;
        transform.position = target;
        if (bgCamera != null)
        {
            bgCamera.transform.position += moved*num;
        }
    }

	/// <summary> 验证摄像机是否超出区域 </summary>
	bool IsOutBorder (Vector3 v)
	{

        // Horizontal band is width / 2 ± (5 - (size - 5)) = width / 2 ± (10 - size). For width 20
        // and size 8, x stays in [8, 12]; at size 4 it widens to [4, 16].
        float marginX = (_mainCamera.orthographicSize - 5)*1.0f-5;
        float minBorderX = width / 2 + marginX;
        float maxBorderR = width / 2 - marginX;

	    // When size is above 10 the bounds cross, and both collapse to width / 2 - marginX.
	    if (minBorderX > maxBorderR)
	    {
	        minBorderX = maxBorderR;
	    }

        clampedPos = v;

        // Vertical band is the range downY..upY widened by 5 - (size - 5) / 2 on each side. At
        // size 8 the margin is 3.5 below downY and above upY.
        float marginY = (_mainCamera.orthographicSize - 5) * 0.5f - 5;
        float minBorderY = downY + marginY;
        float maxBorderD = upY - marginY;

	    if (minBorderY > maxBorderD)
	    {
	        minBorderY = maxBorderD;
	    }



		clampedPos.x = Mathf.Clamp(v.x,minBorderX,maxBorderR);
        clampedPos.y = Mathf.Clamp(v.y, minBorderY, maxBorderD);

		// When true, callers move to clampedPos.
		return clampedPos!=v;
	}

    /// <summary> 聚集到目标 </summary>
	public void FocalToTarget(Transform trans , float focalSize , System.Action callBack)
	{
        StartCoroutine(FocalCamaer(new Vector3(trans.position.x , trans.position.y , transform.position.z) , focalSize , callBack));
    }
    /// <summary> 聚集到目标 </summary>
    public void FocalToTarget(Vector3 pos, float focalSize, System.Action callBack)
    {
        StartCoroutine(FocalCamaer(pos, focalSize, callBack));
    }
	private IEnumerator FocalCamaer(Vector3 movePos , float focalSize , System.Action callBack)
	{
		float _time = 0f;
		Vector3 fromPos = transform.position;
		float startFocal = _mainCamera.orthographicSize;
		// _time grows by three times the frame time, so the move and zoom take about a third of a
		// second; Unity's Lerp clamps t, so an overshoot past 1 lands exactly on the end values.
		while (_time < 1f)
		{   
			_time += Time.deltaTime * 3;
			transform.position = Vector3.Lerp(fromPos , movePos , _time);
			// Setting the size re-clamps the position, so the final spot can be the clamped
			// version of movePos.
			SetOrthographicSize(Mathf.Lerp(startFocal , focalSize , _time));
            yield return null;
		}

        if (callBack != null)
            callBack();
	}

    /// <summary>
    /// Counterpart of StartSet: stops update callbacks, any intro timer and any running focus or
    /// intro coroutine.
    /// </summary>
    public void OffLine()
    {
        LevelLifeTime.Instance.RemoveUpdateCallback(this);
        if (_timer != null)
        TimerManager.Instance.RemoveTimer(_timer);
        StopAllCoroutines();
    }
}
