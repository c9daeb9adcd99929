/*
 * Shows every sock placed under one parent object: ShowSocks turns the parent on, then turns on
 * each child that has a Socks component, so socks hidden after a click appear again.
 */
using UnityEngine;
using Utility;

public class FestivalSpawn : MonoBehaviour
{

    //可以生成袜子的父物件
    public GameObject socksObjs;
    private int spawnProbability = 100; //生成袜子的机率
    private Timer spawnTimer;           //生成袜子的计时器
    public uint maxSpawnCount = 10;

    void Awake()
    {

    }

    void OnDestroy()
    {

    }

    public void ShowSocks()
    {
        int num = UnityEngine.Random.Range(1,101);
        
        // The parent must be active first, or active children would still stay hidden in the
        // scene.
        socksObjs.SetActive(true);
        for (int i = 0; i < socksObjs.transform.childCount; i++)
        {
            Transform tran = socksObjs.transform.GetChild(i);
            Socks socks = tran.GetComponent<Socks>();
            if (socks != null)
            {
                socks.SocksActive(true);
            }
        }

    }
}
