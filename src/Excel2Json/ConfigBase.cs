namespace Excel2Json
{
    /// <summary>
    /// 配置表的一行；ID是它在表中的键
    /// </summary>
    public class ConfigBase
    {
        public int ID;
    }
}
