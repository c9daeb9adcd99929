/*
 * Sets a UILabel's text from a language ID, using splits as string.Format arguments, and refreshes
 * it on ChangeLanguage. SetText replaces the lookup with fixed text that stays across language
 * changes, where only the font is updated.
 */
using UnityEngine;
using Utility;


public class UILanguageTxt : MonoBehaviour
{
    public bool IsNumber = false;
    public int defSize;
    [SerializeField]
    private int languageID;
    public int LanguageID {
        get {
            return languageID;
        }
        set {
            languageID = value;
            // Before Awake, lbl is null and TextToLabel does nothing; Start applies the ID later.
            TextToLabel(null);
        }
    }

    public string[] splits;

    private UILabel lbl;

    private bool useText;
    private string text;

    private int defFontSize;

    void Awake()
    {
        if (lbl == null)
        {
            lbl = transform.GetComponent<UILabel>();
            defFontSize = lbl.fontSize;
        }
        Singleton<EventManager>.Instance.AddEventListener(EventID.ChangeLanguage, TextToLabel);
    }

    void Start()
    {
        TextToLabel(null);
    }

    private void TextToLabel(params object[] obj)
    {
        if (lbl == null)
        {
            return;
        }
        if (useText) {
            lbl.trueTypeFont = SingletonMonoBehaviour<GameMgr>.Instance.curFont;
            lbl.text = text;
            return;
        }
        // An ID of 0 means no lookup is made and the label keeps its current text.
        if (languageID == 0) {
            return;
        }
        lbl.trueTypeFont = SingletonMonoBehaviour<GameMgr>.Instance.curFont;

        string txt = Singleton<RTDataManager>.Instance.GetLanguageTxtById(LanguageID);

        if (splits == null || splits.Length == 0)
        {
            lbl.text = txt;
        }
        else
        {
            // splits fill the placeholders in order: {0} takes splits[0], {1} takes splits[1].
            txt = string.Format(txt, splits);
            lbl.text = txt;
        }
    }

    public void SetText(string str) {
        useText = true;
        text = str;
        TextToLabel(null);
    }

    void OnDestroy()
    {
        Singleton<EventManager>.Instance.RemoveEventListener(EventID.ChangeLanguage, TextToLabel);
    }


}
