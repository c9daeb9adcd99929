/*
 * Base for the effects GridAminGroup starts; StartPaly and Stop do nothing until a subclass
 * overrides them.
 */
using LitJson;
using UnityEngine;

public class GridAminBasic  :MonoBehaviour{

    public virtual void StartPaly()
    {
    }
    public virtual void Stop()
    {
    }
}
