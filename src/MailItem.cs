using UnityEngine;

/// <summary>
/// Holds the title and body labels of one mail entry; it sets no text itself.
/// </summary>
public class MailItem : MonoBehaviour
{
    public UILabel title;
    public UILabel content;

	// Use this for initialization
	void Start () 
    {
        
	}
	
	// Update is called once per frame
	void Update () 
    {

	}
}
