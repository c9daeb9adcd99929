/*
 * Gathers every GridAminBasic on this object and its children, inactive ones included, once in
 * Awake; ShowAmin then calls StartPaly on each in that order.
 */
using UnityEngine;
/// <summary>
/// 修改自己动态到开启动画
/// </summary>
public class GridAminGroup : MonoBehaviour
{
    public GridAminBasic[] gridAminBasic;
    public void Awake()
    {
        gridAminBasic = transform.GetComponentsInChildren<GridAminBasic>(true);
    }
    public void ShowAmin()
    {
        for (int i = 0; i < gridAminBasic.Length; i++)
        {
            gridAminBasic[i].StartPaly();
        }
    }
}
