namespace Excel2Json
{
    /// <summary>
    /// 皮肤表（旧）
    /// </summary>
    public class SkinConfig : ConfigBase
    {
    }
}
