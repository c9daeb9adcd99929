/*
 * Parameter bundle for two platforms, cur and oth, holding horizontal and vertical positions, the
 * location states around each, a reached state, the fixedPowerX value and the ignHor flag.
 */
using UnityEngine;




public struct PlatformLocPar

{

    public float horPos1;

    public float horPos2;

    public float verOthPos;

    public float verCurPos;

    public float fixedPowerX;

    public GlobalConfig.PlatformLocationState aroundCurLoc;

    public GlobalConfig.PlatformLocationState aroundOthLoc;

    public ILocationState aroundCur;

    public ILocationState aroundOth;

    public Platform cur;

    public Platform oth;

    public bool ignHor;

    public ILocationState reachedState;

}
