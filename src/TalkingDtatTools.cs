/*
 * Each public method sends one named event through OnEvent. OnEvent puts at most one key and value
 * into a new dictionary for TalkingDataGA.OnEvent. A null key sends an empty dictionary and drops
 * the value.
 */
using System.Collections.Generic;
using Proto;
using Utility;

/// <summary>
/// The game's analytics calls, handed on to TalkingData as custom events.
/// </summary>
public class TalkingDtatTools : Singleton<TalkingDtatTools>
{
    public enum CustomeEvent
    {
        WatchAds4PassLevel,
        WatchAds4PassELevel,
        WatchAds4BuyVit,
    }

    /// <summary>
    /// The story level being played, for the mission events of LevelCtrl.
    /// </summary>
    public StoryLevelEnterRequest curStoryLevelEnterRequest;

    void OnEvent(string eventId, string key, object value)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        if (key != null)
        {
            data.Add(key, value);
        }
        // A fresh dictionary per call, so events never share parameters.
        TalkingDataGA.OnEvent(eventId, data);
    }

    public void WatchAds(string type)
    {
        OnEvent("WatchAds", "type", type);
    }

    public void PlayerShit(string txt)
    {
        OnEvent("PlayerShit", "txt", txt);
    }

    public void EEnterEditorLevel()
    {
        OnEvent("EEnterEditorLevel", null, null);
    }

    public void ECreateBrandNewLevel()
    {
        OnEvent("ECreateBrandNewLevel", null, null);
    }

    public void ELoadExistLevel(string levelGUID)
    {
        OnEvent("ELoadExistLevel", "levelGUID", levelGUID);
    }

    public void ESaveLevel()
    {
        OnEvent("ESaveLevel", null, null);
    }

    public void ETrySkins()
    {
        OnEvent("ETrySkins", null, null);
    }

    public void EEnterMoreLevels()
    {
        OnEvent("EEnterMoreLevels", null, null);
    }

    public void EStatyTime(long time)
    {
        OnEvent("EStatyTime", "time", time);
    }

    public void PlayELevel(string result, string levelGUID)
    {
        // Here the key is the result text and the value is the level GUID, so each distinct result
        // arrives as its own key.
        OnEvent("PlayELevel", result, levelGUID);
    }
}
