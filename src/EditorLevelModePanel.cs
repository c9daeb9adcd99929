/*
 * Drives the level editor's tool bar. It switches the editor between select, brush and eraser
 * modes through CustomEditorLevelManager and keeps the mode toggle group's highlight in step. It
 * also edits the level name. OpenPanel must run before ShowTween does anything, because it arms
 * the one-shot entry tween and subscribes to level type changes. Those changes refill the name
 * field from the current level info. The skin button plays two position tweens forward or back
 * together.
 */
using UnityEngine;
using Utility;

public class EditorLevelModePanel : MonoBehaviour
{
    public BrushPanel brushPanel;
	public MenuPanel menuPanel;
	public UISprite eraserIcon;
	public GameObject brushButtonObj;
	public GameObject skinButtonObj;
	public UIInput levelNameInput;
	public LoadLevelPanel loadLevelPanel;
	public UITweener[] uiTweener;
	public TweenPosition brushTween;
	public TweenPosition fixationWidgetTween;
	public int jqID;
	public ToggleGurop modeGurop;
	public NewLevelPanel newLevelPanel;

	public string inputName{
		get{
			return levelNameInput.value;
		}
	}

	/// <summary>
	/// Every mode switch sets this flag, so OnClickEraser always flips relative to the mode
	/// actually in use.
	/// </summary>
	bool isEraser;
    bool isShowSkinButton;
	bool isPlayTween;
    public void OpenPanel ()
	{
		gameObject.SetActive (true);

		// Removing before adding keeps a single subscription when the panel is opened repeatedly;
		// OnDestroy removes it for good.
		EventManager.Instance.RemoveEventListener(EventID.LevelTypeAlter,LevelTypeAlter);
		EventManager.Instance.AddEventListener(EventID.LevelTypeAlter,LevelTypeAlter);

		// Lets ShowTween play the entry tweens once per opening.
		isPlayTween = true;
		isEraser = false;
		modeGurop.HindAllTc ();
	}

	public void CloasePanel ()
	{
		gameObject.SetActive (false);
	}

	public void ShowTween(){

		if(!isPlayTween)
			return;

		isPlayTween = false;
		// ResetToBeginning before PlayForward makes each replay start from the first frame rather
		// than where the last play stopped.
		for (int i = 0; i < uiTweener.Length; i++) {
			uiTweener[i].ResetToBeginning();
			uiTweener[i].PlayForward();
		}
	}

	public void Update(){
		
	}

	public void OnDestroy(){
		EventManager.Instance.RemoveEventListener(EventID.LevelTypeAlter,LevelTypeAlter);
	}

	void LevelTypeAlter (params object[] data)
	{
		levelNameInput.label.text = CustomEditorLevelManager.instance.cusLevelInfo.levelName;
		levelNameInput.value = CustomEditorLevelManager.instance.cusLevelInfo.levelName;
	}

	public void AlterLevelNaem(){
		// An empty name is not kept: the field is restored from the stored level name. Any other
		// edit marks the level unsaved.
		if(levelNameInput.value == string.Empty){
			levelNameInput.label.text = CustomEditorLevelManager.instance.cusLevelInfo.levelName;
			levelNameInput.value = CustomEditorLevelManager.instance.cusLevelInfo.levelName;
		}else{
			CustomEditorLevelManager.instance.cusLevelInfo.isSave = false;
		}
	}
	
	public void OnClickEraser ()
	{
		isEraser = !isEraser;
		if (isEraser) {
			EraserMode ();
		} else {
			BrushMode ();
		}
	}

	public void OnShowSkin(){
        isShowSkinButton = !isShowSkinButton;
        if (isShowSkinButton) {
            brushTween.PlayForward();
            fixationWidgetTween.PlayForward();
        } else {
			fixationWidgetTween.PlayReverse();
			brushTween.PlayReverse();
        }
	}

	public void SelecMode ()
	{
		brushPanel.SelectWidget(null);
		CustomEditorLevelManager.instance.AlaterMode(CustomEditorLevelManager.ModeType.Select);
		modeGurop.HindAllTc ();
		isEraser = false;
	}

	public void BrushMode ()
	{
		CustomEditorLevelManager.instance.AlaterMode(CustomEditorLevelManager.ModeType.Brush);
		isEraser = false;
		modeGurop.HindAllTc ();
	}
	
	public void EraserMode ()
	{
		brushPanel.SelectWidget(null);
		isEraser = true;
		CustomEditorLevelManager.instance.AlaterMode(CustomEditorLevelManager.ModeType.Eraser);
		// Only eraser mode leaves a toggle highlighted, the child whose index is 2; select and
		// brush clear all highlights.
		modeGurop.SelectTc(2);
	}

	public void Undo ()
	{
		CustomEditorLevelManager.instance.UndoCode ();
	}

	public void ShowGrid(){
		// Flips the grid renderer's object between shown and hidden.
		CustomEditorLevelManager.instance.gridRend.gameObject.SetActive(!CustomEditorLevelManager.instance.gridRend.gameObject.activeSelf);
	}
}
