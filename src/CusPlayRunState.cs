using UnityEngine;
using Utility;

/// <summary>
/// This class has no behaviour.
/// </summary>
public class CusPlayRunState : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
