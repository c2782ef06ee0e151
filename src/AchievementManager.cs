using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one record per AchievementType, stored in PlayerPrefs under the type's name.
/// GlobalObject adds it to itself.
/// </summary>
public class AchievementManager : MonoBehaviour {

    private List<Achievement_t> achievements = new List<Achievement_t>();

    /// <summary>
    /// Builds the records from PlayerPrefs on first use. They are changed in place later, so
    /// rows holding them stay current.
    /// </summary>
    private List<Achievement_t> Records()
    {
        if (achievements.Count == 0)
        {
            foreach (AchievementType type in Enum.GetValues(typeof(AchievementType)))
            {
                Achievement_t achieve = new Achievement_t();
                achieve.type = type;
                achieve.progress = PlayerPrefs.GetInt(type.ToString());
                achievements.Add(achieve);
            }
        }
        return achievements;
    }

    /// <summary>
    /// Writes every record at 0, which also creates the ACH_INGOING key GlobalObject checks.
    /// </summary>
    public void ResetAchievements()
    {
        foreach (Achievement_t achieve in Records())
        {
            achieve.progress = 0;
            PlayerPrefs.SetInt(achieve.type.ToString(), 0);
        }
        PlayerPrefs.Save();
    }

    public void LoadData()
    {
        foreach (Achievement_t achieve in Records())
            achieve.progress = PlayerPrefs.GetInt(achieve.type.ToString());
    }

    /// <summary>
    /// Keeps the best progress: a lower value, such as the completion of a later game over,
    /// does not replace a higher one. Only ResetAchievements lowers it.
    /// </summary>
    public void SetAchievement(AchievementType type, int value)
    {
        Achievement_t achieve = Records()[(int)type];
        if (value > achieve.progress)
        {
            achieve.progress = value;
            PlayerPrefs.SetInt(type.ToString(), value);
            PlayerPrefs.Save();
        }
    }

    public int GetCount()
    {
        return Records().Count;
    }

    public Achievement_t GetAchievement(int index)
    {
        return Records()[index];
    }
}
