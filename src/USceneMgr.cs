using UnityEngine;
using Utility;

/// <summary>
/// Scene singleton whose Start and Update are empty.
/// </summary>
public class USceneMgr : SingletonMonoBehaviour<USceneMgr> {


    #region DontBelong

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion

}
