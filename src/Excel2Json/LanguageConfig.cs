namespace Excel2Json
{
    /// <summary>
    /// 语言表：ID对应的文字
    /// </summary>
    public class LanguageConfig : ConfigBase
    {
        public string Chinese;
        public string English;

        /// <summary>
        /// The text in the given language; English where that language has none.
        /// </summary>
        public string GetText(LanguageSetting language)
        {
            if ((language == LanguageSetting.Chinese || language == LanguageSetting.Chinesese) && !string.IsNullOrEmpty(Chinese))
            {
                return Chinese;
            }
            return English;
        }
    }
}
