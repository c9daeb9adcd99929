/*
 * Base level logic driven by a level controller. Init stores the controller, and it must run
 * before the other methods because they all read it. ResetCurLevel tears down every block, and
 * LevelStart sets up the follow camera before reporting that level logic init has ended.
 */
using Utility;

public class LevelLogicBasic{
    protected LevelCtrl levelCtrl;
    
    public LevelLogicBasic()
    {
        
    }

    public void Init(LevelCtrl levelCtrl ) {

        this.levelCtrl = levelCtrl;

        
    }

    public virtual void Update() {
        
    }

    public virtual void Release() {
        
    }

    public virtual void ResetCurLevel()
    {
        // Each block is reset, removed from the cube controller's cube list and destroyed.
        // BlockList itself is emptied once, after the loop.
        for (int i = levelCtrl.BlockList.Count - 1; i >= 0 ; i--)
        {
            var block = levelCtrl.BlockList[i];
            block.ResetInfo();
            levelCtrl.cubeCtrl.allCubeList.Remove(block.GetComponent<Cube>());
            UnityEngine.Object.Destroy(block.gameObject);
        }

        levelCtrl.BlockList.Clear();
    }

    public virtual void LevelStart()
    {
        // A zero start position means there is no camera intro, so the camera simply follows the
        // player instead of animating from the stored position.
        if (levelCtrl.LevelData.camraSatrtPos != UnityEngine.Vector3.zero)
        {
            UnityEngine.Debug.Log("LevelStart");
            FollowCamera.Instance.ScreenSize = levelCtrl.LevelData.targetSize;
            FollowCamera.Instance.StartAnim(levelCtrl.LevelData.camraSatrtPos, 1f);
        }
        else
        {
            FollowCamera.Instance.SetMtarget(levelCtrl.Player.transform);
        }
        
        levelCtrl.LevelLogidInitEnd();
        LevelLifeTime.Instance.levelCtrl.characterControl.ReCheckStandingCube();
    }

    
}
