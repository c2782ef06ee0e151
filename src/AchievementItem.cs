using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row of the achievements screen; shows the name and progress of data.
/// </summary>
public class AchievementItem : MonoBehaviour {

    public Achievement_t data;
    public Text txtAchievement;

    public void UpdateUI()
    {
        txtAchievement.text = data.type.ToString() + " : " + data.progress.ToString() + "%";
    }
}
