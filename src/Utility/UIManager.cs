using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Opens, finds and hides the panels. A panel is the bundle prefab "name.prefab", made under
    /// the root of its UILayer on this object, which is kept across scenes; each root has its own
    /// camera (UICameraType). A panel opened again is the same object shown again.
    /// </summary>
    public class UIManager : SingletonMonoBehaviour<UIManager>
    {
        public Camera rootNormalCamera;
        public LoadingLevelPanel loadingLevelPanel;
        public NetWorkAwaitPanel netWorkAwaitObj;
        /// <summary> Seconds that a panel hidden with DelayDestroy is kept for reuse. </summary>
        public float delayDestroyTime = 5f;

        private Transform[] layerRoots;
        private UICamera[] uiCameras;
        private List<UIPanelDecorator> panels = new List<UIPanelDecorator>();

        void Awake()
        {
            string[] layers = Enum.GetNames(typeof(UILayer));
            layerRoots = new Transform[layers.Length];
            uiCameras = new UICamera[layers.Length];
            for (int i = 0; i < layers.Length; i++)
            {
                GameObject root = new GameObject(layers[i]);
                root.transform.SetParent(transform, false);
                root.AddComponent<Camera>();
                uiCameras[i] = root.AddComponent<UICamera>();
                layerRoots[i] = root.transform;
            }
            rootNormalCamera = layerRoots[(int)UICameraType.Normal].GetComponent<Camera>();

            Transform top = layerRoots[(int)UILayer.UITopMost];
            loadingLevelPanel = NewChild("LoadingLevelPanel", top).AddComponent<LoadingLevelPanel>();
            loadingLevelPanel.gameObject.SetActive(false);
            netWorkAwaitObj = NewChild("NetWorkAwaitPanel", top).AddComponent<NetWorkAwaitPanel>();
            netWorkAwaitObj.colliderObj = NewChild("colliderObj", netWorkAwaitObj.transform);
            netWorkAwaitObj.colliderObj.SetActive(false);
            netWorkAwaitObj.renderObj = NewChild("renderObj", netWorkAwaitObj.transform);
            netWorkAwaitObj.renderObj.SetActive(false);
        }

        GameObject NewChild(string childName, Transform parent)
        {
            GameObject go = new GameObject(childName);
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Opens the panel: an open or hidden one is shown again at once, otherwise its prefab
        /// loads (the returned task) and the panel is made. callBack gets the panel after its
        /// OnOpen; its Init runs before its first frame. isKeep keeps it across scene switches.
        /// </summary>
        public LoadResourceTask OpenPanelFromBundle(string panelName, PanelOpenType openType, bool isKeep = false, Action<UIPanelDecorator> callBack = null)
        {
            UIPanelDecorator panel = FindPanel(panelName);
            if (panel != null)
            {
                ShowPanel(panel, openType);
                if (callBack != null)
                {
                    callBack(panel);
                }
                return null;
            }
            return SingletonMonoBehaviour<AssetsManagerFor5>.Instance.AddAssetTask(panelName + ".prefab", (obj, userData) =>
            {
                GameObject go = obj as GameObject;
                if (go == null)
                {
                    return;
                }
                // Opened meanwhile by a task of the same frame (the same instance or another one,
                // not needed).
                UIPanelDecorator made = FindPanel(panelName);
                if (made == null)
                {
                    made = AddPanel(go, panelName, openType, isKeep);
                }
                else
                {
                    if (made.gameObject != go)
                    {
                        Destroy(go);
                    }
                    ShowPanel(made, openType);
                }
                if (callBack != null)
                {
                    callBack(made);
                }
            }, null);
        }

        /// <summary>
        /// The open panel of type T, hidden ones too (not those closed with DelayDestroy). isOpen
        /// loads none: a panel that is not there is null either way.
        /// </summary>
        public T GetPanelDecorator<T>(bool isOpen = false) where T : UIPanelDecorator
        {
            for (int i = 0; i < panels.Count; i++)
            {
                T panel = panels[i] as T;
                if (panel != null && panel.destroyTime < 0)
                {
                    return panel;
                }
            }
            return null;
        }

        UIPanelDecorator FindPanel(string panelName)
        {
            panels.RemoveAll(p => p == null);
            for (int i = 0; i < panels.Count; i++)
            {
                if (panels[i].panelName == panelName)
                {
                    return panels[i];
                }
            }
            return null;
        }

        UIPanelDecorator AddPanel(GameObject go, string panelName, PanelOpenType openType, bool isKeep)
        {
            UIPanelDecorator panel = go.GetComponent<UIPanelDecorator>();
            go.name = panelName;
            panel.panelName = panelName;
            panel.isKeep = isKeep;
            panels.Add(panel);
            SetLayer(panel, openType);
            ShowPanel(panel, openType);
            return panel;
        }

        /// <summary>
        /// TopMost and OpenGuide panels go to their own layer, the others to the UI layer: a
        /// StandAlone panel below the panels there, a PopUp above them. OpenInvisible makes the
        /// panel without showing it.
        /// </summary>
        void SetLayer(UIPanelDecorator panel, PanelOpenType openType)
        {
            UILayer layer = UILayer.UI;
            if (openType == PanelOpenType.TopMost)
            {
                layer = UILayer.UITopMost;
            }
            else if (openType == PanelOpenType.OpenGuide)
            {
                layer = UILayer.UIGuide;
            }
            panel.openType = openType;
            panel.transform.SetParent(layerRoots[(int)layer], false);
            if (openType == PanelOpenType.StandAlone)
            {
                panel.transform.SetAsFirstSibling();
            }
            else
            {
                panel.transform.SetAsLastSibling();
            }
        }

        void ShowPanel(UIPanelDecorator panel, PanelOpenType openType)
        {
            panel.destroyTime = -1;
            if (openType == PanelOpenType.OpenInvisible)
            {
                panel.gameObject.SetActive(false);
                return;
            }
            SetLayer(panel, openType);
            panel.gameObject.SetActive(true);
            panel.OpenPanel();
        }

        public void HidePanel(string panelName, PanelHideType hideType)
        {
            HidePanel(FindPanel(panelName), hideType);
        }

        /// <summary>
        /// Hide keeps the panel for the next open, Destroy ends it now, DelayDestroy hides it and
        /// ends it after delayDestroyTime unless it is opened again before.
        /// </summary>
        public void HidePanel(UIPanelDecorator panel, PanelHideType hideType)
        {
            // Already destroyed, for instance by a scene switch.
            if (panel == null)
            {
                return;
            }
            switch (hideType)
            {
                case PanelHideType.Hide:
                    panel.gameObject.SetActive(false);
                    break;
                case PanelHideType.Destroy:
                    DestroyPanel(panel);
                    break;
                case PanelHideType.DelayDestroy:
                    panel.gameObject.SetActive(false);
                    panel.destroyTime = Time.unscaledTime + delayDestroyTime;
                    break;
            }
        }

        void DestroyPanel(UIPanelDecorator panel)
        {
            panels.Remove(panel);
            Destroy(panel.gameObject);
        }

        /// <summary>
        /// On a scene switch: destroys the panels but the kept ones and keepName, the one that the
        /// next scene shows first.
        /// </summary>
        public void ClearPanels(string keepName)
        {
            UIPanelDecorator[] all = panels.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i] != null && !all[i].isKeep && all[i].panelName != keepName)
                {
                    DestroyPanel(all[i]);
                }
            }
        }

        void Update()
        {
            UIPanelDecorator[] all = panels.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                UIPanelDecorator panel = all[i];
                if (panel == null)
                {
                    panels.Remove(panel);
                }
                else if (panel.destroyTime >= 0 && Time.unscaledTime >= panel.destroyTime)
                {
                    DestroyPanel(panel);
                }
            }
        }

        /// <summary>
        /// The default UI: the panel that the Main scene shows first (as UDPMain.PanelSwitch
        /// opens it).
        /// </summary>
        public void InitDefUI(Action callBack)
        {
            OpenPanelFromBundle(BaseScene.GetScene(BaseScene.SceneId.Main).firstPanel, PanelOpenType.StandAlone, false, main =>
            {
                if (callBack != null)
                {
                    callBack();
                }
            });
        }

        /// <summary> UI input on the normal layer on again. </summary>
        public void OpenUICamareEvent()
        {
            uiCameras[(int)UICameraType.Normal].enabled = true;
        }

        /// <summary> No UI input on the normal layer (the guide layer still gets it). </summary>
        public void CloseUICamareEvent()
        {
            uiCameras[(int)UICameraType.Normal].enabled = false;
        }

        /// <summary>
        /// The UI position over a world position: through the screen point of the main camera.
        /// </summary>
        public Vector3 WorldToUIWorld(Vector3 worldPos)
        {
            Vector3 screenPos = CurrMainCamera.mainCamera.WorldToScreenPoint(worldPos);
            screenPos.z = 0;
            Vector3 uiPos = rootNormalCamera.ScreenToWorldPoint(screenPos);
            uiPos.z = 0;
            return uiPos;
        }
    }
}
