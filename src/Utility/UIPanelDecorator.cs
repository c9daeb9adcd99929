namespace Utility
{
    /// <summary>
    /// The base of a panel that UIManager opens from its prefab. Beside the steps of an Entity
    /// (PreInit when made, Init before its first frame, RenderUpdate each frame while shown,
    /// OnDestruct when destroyed), UIManager calls OnOpen each time the panel is shown.
    /// </summary>
    public class UIPanelDecorator : Entity
    {
        /// <summary> 界面预制名 </summary>
        public string panelName;
        public PanelOpenType openType;
        /// <summary> 切换场景时保留 </summary>
        public bool isKeep;
        /// <summary> When a panel hidden with DelayDestroy is destroyed; below 0 none is due. </summary>
        internal float destroyTime = -1;

        protected virtual void OnOpen()
        {
        }

        internal void OpenPanel()
        {
            OnOpen();
        }
    }
}
