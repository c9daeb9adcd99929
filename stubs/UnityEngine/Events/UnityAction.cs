// Stand-in of the Unity engine: UnityAction (the form that SceneManager.sceneLoaded takes).
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
