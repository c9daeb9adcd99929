using UnityEngine;
using Utility;

/// <summary>
/// When to ask the player for a rating. The counters are recounted by the main menu (the first
/// stage's button counts 1 once its first open level is passed; perfect levels in all stages) and
/// raised by level clears. The prompt is asked for once that level is passed, and again after each
/// further perfectStep perfect levels; Done ends it for good.
/// </summary>
public class RatingEliciting : Singleton<RatingEliciting>
{
    const string closeEverKey = "RatingClosedEver";
    const string closeCountKey = "RatingClosedAtPerfect";
    const int stage1Need = 1;
    const int perfectStep = 10;

    public int stage1PassCount;
    public int totalPerfectPassCount;

    bool closedEver;
    int closedAtPerfect = -1;

    public RatingEliciting()
    {
        Init();
    }

    /// <summary>
    /// Reads back what the player answered before.
    /// </summary>
    public void Init()
    {
        closedEver = PlayerPrefs.GetInt(closeEverKey, 0) == 1;
        closedAtPerfect = PlayerPrefs.GetInt(closeCountKey, -1);
    }

    public bool IsShow()
    {
        if (closedEver || stage1PassCount < stage1Need)
        {
            return false;
        }
        return closedAtPerfect < 0 || totalPerfectPassCount >= closedAtPerfect + perfectStep;
    }

    /// <summary>
    /// Not now: asked again after perfectStep more perfect levels.
    /// </summary>
    public void CloseOnce()
    {
        closedAtPerfect = totalPerfectPassCount;
        PlayerPrefs.SetInt(closeCountKey, closedAtPerfect);
        PlayerPrefs.Save();
    }

    public void CloseEver()
    {
        closedEver = true;
        PlayerPrefs.SetInt(closeEverKey, 1);
        PlayerPrefs.Save();
    }
}
