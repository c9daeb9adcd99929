/*
 * Handles a click on one sock: it places the open effect at the sock and hides the sock, then,
 * while the shared isHit flag is false, may roll a reward, send it to the server and raise
 * OnGetSocks on success.
 */
using Utility;
using Proto;

public class Socks : UnityEngine.MonoBehaviour
{
    //袜子的移动组件
    public TweenPosition tw;

    //开启袜子需要的袜子对象
    [System.NonSerialized]
    public SocksPoolObj socksPoolObj;

    //是否命中袜子
    public static bool isHit = false;

    //移动回调
    private EventDelegate eventDelegate;

    //打开袜子的特效
    private UnityEngine.Transform effOpen;
    //拖尾特效
    private UnityEngine.Transform effTrail;
    //该脚本物件的父物件
    private UnityEngine.Transform parent;

    //袜子被点击
    public void OnClickSocks()
    {
         if( effOpen==null)
         {
             Singleton<ObjectPoolManager>.Instance.Acquire("eff_open_socks", x => { this.effOpen = x.myTran; this.effOpen.position = transform.position; }, transform.parent);
         }
         else
         {
             effOpen.position=transform.position;
         }

        SocksActive(false);
        // isHit is static, so every sock shares it; after one hit, later clicks send nothing, and
        // no shown code clears it.
        if (isHit == false )
        {
            // Range(1,101) gives 1 to 100, so rolls 1 to 69 hit, a 69 percent chance.
            if (UnityEngine.Random.Range(1, 101) < 70)
            {
                //命中袜子
                isHit = true;
                int _getNum =  UnityEngine.Random.Range(1,11);
                Singleton<NetworkSendManager>.Instance.SendSocksReward(_getNum, response =>
                {
                    if (response.resultCode == (int)GlobalConfig.protocolResult.Success)
                    {
                        //领取成功,派发事件
                        Singleton<EventManager>.Instance.DispatchEvent(EventID.OnGetSocks, _getNum);
                    }


                });
            }
        }
    }

    //袜子的激活状态
    public void SocksActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
