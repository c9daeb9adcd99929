using UnityEngine;

namespace Utility
{
    /// <summary>
    /// The base of a panel that UIManager opens from its prefab. UIManager calls the steps:
    /// PreInit and Init once when the panel is made, OnOpen each time it is shown, RenderUpdate
    /// every frame while it is shown, OnDestruct before it is destroyed.
    /// </summary>
    public class UIPanelDecorator : MonoBehaviour
    {
        /// <summary> 界面预制名 </summary>
        public string panelName;
        public PanelOpenType openType;
        /// <summary> 切换场景时保留 </summary>
        public bool isKeep;
        /// <summary> When a panel hidden with DelayDestroy is destroyed; below 0 none is due. </summary>
        internal float destroyTime = -1;

        protected virtual void PreInit()
        {
        }

        protected virtual void Init()
        {
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void RenderUpdate()
        {
        }

        protected virtual void OnDestruct()
        {
        }

        internal void InitPanel()
        {
            PreInit();
            Init();
        }

        internal void OpenPanel()
        {
            OnOpen();
        }

        internal void UpdatePanel()
        {
            RenderUpdate();
        }

        internal void DestructPanel()
        {
            OnDestruct();
        }
    }
}
