/*
 * Fills a TextMesh with the text for languageID in the current language, and fills it again
 * whenever ChangeLanguage fires or the ID is set.
 */
using UnityEngine;

public class TextMeshLanguage : MonoBehaviour
{
    [SerializeField]
    private int languageid;
    public int languageID {
        get {
            return languageid;
        }
        set {
            languageid = value;
            GetTxtById(null);
        }
    }

    private void Awake()
    {
        GetTxtById(null);
        Utility.Singleton<Utility.EventManager>.Instance.AddEventListener(EventID.ChangeLanguage, GetTxtById);
    }

    private void GetTxtById(object[] obj) {
        // The font and its material are taken from the current font on every refresh, so they
        // switch along with the language.
        GetComponent<TextMesh>().font = Utility.SingletonMonoBehaviour<GameMgr>.Instance.curFont;
        GetComponent<MeshRenderer>().material = Utility.SingletonMonoBehaviour<GameMgr>.Instance.curFont.material;
        string txt = Utility.Singleton<RTDataManager>.Instance.GetLanguageTxtById(languageID);

        if (txt.Contains("\\n"))
        {
            // Turns the two-character sequence backslash-n stored in the text into a real line
            // break.
            txt = txt.Replace("\\n", "\n");
        }

        if (txt.Contains("[s="))
        {
            // The size marker must end the text, because everything after the last '=' is parsed
            // as the size. For example, Hello[s=4 becomes Hello with fontSize 40.
            int fontsize = int.Parse(txt.Substring(txt.LastIndexOf('=') + 1));
            txt = txt.Replace("[s=" + fontsize, string.Empty);

            GetComponent<TextMesh>().fontSize = fontsize * 10;
        }

        GetComponent<TextMesh>().text = txt;
    }
    private void OnDestroy()
    {
        Utility.Singleton<Utility.EventManager>.Instance.RemoveEventListener(EventID.ChangeLanguage, GetTxtById);
    }

}
