/*
 * Gate that faces the level's gate gravity and opens for the player only under that gravity.
 * OnStart reads the direction from the custom editor's level data when the editor manager exists,
 * and otherwise from the running level. The gate is rotated 180°, -90° or 90° for Up, Left or
 * Right. Any other value keeps the prefab's rotation.
 */
using UnityEngine;

public class Gate_Gravity : Gate {

    protected override void OnStart()
    {
        base.OnStart();
        GlobalConfig.Gravity gravity = GlobalConfig.Gravity.Up;
        if (CustomEditorLevelManager.instance != null)
        {
            gravity = CustomEditorLevelManager.instance.cusLevelInfo.levelData.gateGravity;
        }
        else
        {
            gravity = LevelLifeTime.Instance.levelCtrl.LevelData.gateGravity;
        }

        switch (gravity)
        {
            case GlobalConfig.Gravity.Up:
                transform.eulerAngles = new Vector3(0, 0, 180);
                break;
            case GlobalConfig.Gravity.Left:
                transform.eulerAngles = new Vector3(0, 0, -90);
                break;
            case GlobalConfig.Gravity.Right:
                transform.eulerAngles = new Vector3(0, 0, 90);
                break;
        }
    }

    protected override void EnterDoor(Collision2D coll)
    {
        // The player must be under the same gravity as the gate before the base entry checks run.
        if (LevelLifeTime.Instance.levelCtrl.gravityConvter.CurGravity != LevelLifeTime.Instance.levelCtrl.LevelData.gateGravity)
        {
            return;
        }
        base.EnterDoor(coll);
    }
}
