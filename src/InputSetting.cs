/*
 * Limits a UIInput's length by weight: characters below 127 count 1 and others count 2. For
 * example, with maxCount 5, "ab中文" becomes "ab中", because the count reaches 6 at 文. currStr stops
 * the onChange fired by writing input.value from reprocessing the same text.
 */
using System.Text;
using UnityEngine;



/// <summary>
/// 自定义输入框
/// </summary>
public class InputSetting : MonoBehaviour
{
    private UIInput input;
    public int maxCount;
    private int currCount = 0;
    private string currStr = string.Empty;
   
    private void Awake()
    {
        input = GetComponent<UIInput>();
        input.onChange.Add(new EventDelegate(GaiBian));

    }

    void GaiBian()
    {
        if (currStr.Equals(input.value))
            return;
        char[] chs = input.value.ToCharArray();
        int count = 0;
        StringBuilder buidler = new StringBuilder();
        for (int i = 0; i < chs.Length; i++)
        {
            if (chs[i] < 127)
            {
                count++;
            }
            else
            {
                count += 2;
            }
            if (count <= maxCount)
            {
                buidler.Append(chs[i]);
            }
            else
                break;

        }
        currStr = buidler.ToString();
        if(!(currStr.Equals(input.value)))
            input.value = currStr;
    }

}
