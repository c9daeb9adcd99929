/*
 * The overlay used by the guides. It hands out pooled fingers, shows plain and arrow hint bubbles,
 * and moves a pointer marker. It highlights an NGUI object by moving its widgets into backPanel
 * and recording where they came from. CloseLasetPanel puts every recorded object back and hides
 * backPanel. Set3DCameraInfo pauses the level and copies the main camera onto a separate world
 * camera.
 */
using Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuideUIPanel : UIPanelDecorator
{
    public UIPanel defaultPanel;
    public GuideFinger fingerObj;

    public GuideHintMassage massageHint;


    public GuideHintMassageArrow massgeArrow;
    public Action onClickMengBan = null;
    public UIPanel backPanel;

    public UISprite bgSprite;
    public bool isOnClickBg = false;

    public GameObject zhishi;
    public Camera word3DCamera;
    private string fingerObjName;
    public static LoadResourceTask OpenGuidePanel(Action loadCallBack)
    {
        return UIManager.Instance.OpenPanelFromBundle("GuideUIPanel", PanelOpenType.PopUp, false, (upd =>
        {
            if (loadCallBack != null)
            {
                loadCallBack.Invoke();
            }
        }));
    }
    protected override void Init()
    {
        // The name is cached here so CloseGuide can close the finger pool by name.
        fingerObjName = fingerObj.name;
    }
    protected override void OnDestruct()
    {
        Singleton<ObjectPoolManager>.Instance.ClosePool(fingerObj.name);
    }
    public GuideFinger GetFinger()
    {
        // Each call takes a finger from the pool under defaultPanel. Callers return it with
        // RecycleFinger.
        GuideFinger finger = (GuideFinger)Singleton<ObjectPoolManager>.Instance.Acquire(fingerObj.gameObject, defaultPanel.transform);
        finger.transform.localScale = Vector3.one;
        finger.gameObject.SetActive(true);
        return finger;
    }

    public void SetZhiShiPos(Vector3 pos)
    {
        zhishi.SetActive(true);
        zhishi.transform.localPosition = pos;
    }

    public void CloseZhiShi()
    {
        zhishi.SetActive(false);
    }

    public void RecycleFinger(GuideFinger finger)
    {
        if (finger == null)
            return;
        Singleton<ObjectPoolManager>.Instance.Recycle(finger);
        finger.gameObject.SetActive(false);
    }
    public void ShowMassge(string massge, Vector3 pos)
    {
        // Clears any follow target first, so LateUpdate does not override the fixed position set
        // below.
        massageHint.Cloae();
        massageHint.gameObject.SetActive(true);
        massageHint.ShowMassge(massge);
        massageHint.transform.localPosition = pos;
    }
    public void ShowMassge(string massge, Transform target)
    {
        // This overload does not change localPosition, because the bubble's LateUpdate moves it
        // onto the target.
        massageHint.gameObject.SetActive(true);
        massageHint.ShowMassge(massge);
        massageHint.SetTarget(target);
    }


    public void CloasMassge()
    {
        massageHint.gameObject.SetActive(false);
        massageHint.Cloae();
    }

    public void ShowMassgeArrow(string massge, Vector3 pos,Vector3 xz)
    {
        massgeArrow.gameObject.SetActive(true);
        massgeArrow.ShowMassge(massge);
        massgeArrow.SetVe3(pos,xz);
    }

    public void ShowMassgeArrow(string massge, Transform target, Vector3 xz)
    {
        massgeArrow.gameObject.SetActive(true);
        massgeArrow.ShowMassge(massge);
        massgeArrow.SetVe3(target.position,xz);
        massgeArrow.SetTarget(target);
    }

    public void CloasMassgeArrow()
    {
        massgeArrow.gameObject.SetActive(false);
        massgeArrow.Cloae();
    }
    /// <summary>
    /// 可以把对应的object 的面板深度调整到新面板上
    /// </summary>
    /// <param name="go"></param>
    public void SetNGUIObjDepth(GameObject go)
    {
        // Sets the return-key pause, and CloseLasetPanel clears it.
        Singleton<AndroidReturnKeyCtrl>.Instance.isPause = true;
        NguiDephInfo nguiDephInfo = new NguiDephInfo();
        // The original parent is recorded so HuiFu can put the object back.
        nguiDephInfo.lasetRoot = go.transform.parent.gameObject;
        UIWidget[] objs = go.transform.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < objs.Length; i++)
        {
            // Only the first widget's panel is recorded, and on restore every child widget is
            // added to that panel.
            if (nguiDephInfo.lasetPanel == null)
            {
                nguiDephInfo.lasetPanel = objs[i].panel;
            }
            objs[i].RemoveFromPanel();

            backPanel.AddWidget(objs[i]);
            // Marking the transform as changed makes NGUI recompute the widget under its new
            // panel.
            objs[i].transform.hasChanged = true;
            objs[i].ParentHasChanged();
        }
        go.transform.SetParent(backPanel.transform);
        nguiDephInfo.myObj = go;
        backPanel.gameObject.SetActive(true);
        // Calls build up in this list. One CloseLasetPanel restores all of them.
        currNGUIDephInfo.Add(nguiDephInfo);
    }

    public List<NguiDephInfo> currNGUIDephInfo = new List<NguiDephInfo>();
    public struct NguiDephInfo
    {
        public GameObject lasetRoot;
        public UIPanel lasetPanel;
        public GameObject myObj;
    }

    /// <summary>
    /// Clears the pause and restores every highlighted object, even if none were recorded.
    /// </summary>
    public void CloseLasetPanel()
    {
        Singleton<AndroidReturnKeyCtrl>.Instance.isPause = false;
        for (int i = 0; i < currNGUIDephInfo.Count; i++)
        {
            HuiFu(currNGUIDephInfo[i]);
        }
        currNGUIDephInfo.Clear();
        backPanel.gameObject.SetActive(false);
    }

    void HuiFu(NguiDephInfo nguiInfo)
    {
        // Widgets are collected before reparenting. Each one is taken off backPanel and added back
        // to its recorded panel.
        UIWidget[] objs = nguiInfo.myObj.transform.GetComponentsInChildren<UIWidget>();
        nguiInfo.myObj.transform.SetParent(nguiInfo.lasetRoot.transform);
        for (int i = 0; i < objs.Length; i++)
        {
            backPanel.RemoveWidget(objs[i]);
            objs[i].RemoveFromPanel();
            objs[i].panel = nguiInfo.lasetPanel;
            nguiInfo.lasetPanel.AddWidget(objs[i]);
            objs[i].transform.hasChanged = true;
            objs[i].ParentHasChanged();
        }
    }

    public void OnClickMengBan()
    {
        // Taps on the backdrop do nothing unless isOnClickBg is set. The callback runs at most
        // once and is then cleared.
        if (!isOnClickBg)
            return;
        if (onClickMengBan != null)
        {
            onClickMengBan.Invoke();
        }
        onClickMengBan = null;
        CloseLasetPanel();
    }







    public void Set3DCameraInfo()
    {
        LevelLifeTime.Instance.pauseGame = true;
        backPanel.gameObject.SetActive(true);
        // Copies the main camera's size and position once at call time. Later camera moves are not
        // followed.
        word3DCamera.orthographicSize = CurrMainCamera.mainCamera.orthographicSize;
        word3DCamera.transform.position = CurrMainCamera.mainCamera.transform.position;
        word3DCamera.gameObject.SetActive(true);
    
    }
    public void Cloas3DCamera()
    {
        LevelLifeTime.Instance.pauseGame = false;
        backPanel.gameObject.SetActive(false);
        word3DCamera.gameObject.SetActive(false);
    }


    public void CloseGuide()
    {
        // Closes the finger pool and hides both hint bubbles. Highlighted objects are left where
        // they are.
        Singleton<ObjectPoolManager>.Instance.ClosePool(fingerObjName);
        CloasMassgeArrow();
        CloasMassge();
    }
}
