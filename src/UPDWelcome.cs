/*
 * Welcome screen flow. ClickOk swaps the notice for the account input. Loging saves a non-empty
 * typed name as playerGUID in the local settings, and in both cases continues through
 * udpMain.Tap2Continue.
 */
using UnityEngine;
using Utility;

public class UPDWelcome : MonoBehaviour
{
    public UDPMain udpMain;
    public GameObject gameNotice;
    public GameObject inputAccount;
    public UIInput inputName;

    public void ClickOk()
    {
        gameNotice.SetActive(false);
        inputAccount.SetActive(true);
    }

    public void InputAccount()
    {
    }

    public void Loging()
    {
        string value = inputName.value;
        // Empty or null input leaves any previously saved playerGUID unchanged.
        if(value != null && value != string.Empty)
        {
            GameSaveManager.Instance.localSettingData.playerGUID = value;
            udpMain.Tap2Continue();
        }
        else
        {
            udpMain.Tap2Continue();
        }
    }
}
