/// <summary>
/// Singleton with no members of its own, so it adds no behaviour.
/// </summary>
public class WXPayManager : Utility.Singleton<WXPayManager>
{
    
}
