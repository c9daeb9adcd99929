/*
 * A config row holding two strings, matcName and unityString.
 */
namespace Excel2Json
{
    /// <summary>
    /// 二维码压缩用的字符串对照表
    /// </summary>
    public class QRcodeStrMatConfig : ConfigBase
    {
        public string matcName;
        public string unityString;
    }
}
