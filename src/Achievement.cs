/*
 * Builds a scrolling achievement list: on start it makes AchievementManager load its data, sizes
 * the content panel to hold every entry, and creates one prefab item per achievement. Each item
 * gets its Achievement_t and draws itself. UpdateUI redraws the existing items in place, which is
 * how clearing achievements through the manager becomes visible without rebuilding the list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Achievement : MonoBehaviour {

    public GameObject content;
    public GameObject prefabItem;

	// Use this for initialization
	void Start () {
        GlobalObject.Instance.GetComponent<AchievementManager>().LoadData();

        int count = GlobalObject.Instance.GetComponent<AchievementManager>().GetCount();
        // Each row is 100 units tall, so 5 achievements give a 1024 by 500 panel with rows at y 0,
        // -100 and so on down to -400.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(1024, 100 * count);
        for (int i = 0; i < count; i++)
        {
            Achievement_t achieve = GlobalObject.Instance.GetComponent<AchievementManager>().GetAchievement(i);

            GameObject go = GameObject.Instantiate(prefabItem, Vector3.zero, Quaternion.identity);
            go.transform.parent = content.transform;
            go.SetActive(true);
            go.GetComponent<RectTransform>().localPosition = new Vector3(0, -i * 100, 0);
            AchievementItem item = go.GetComponent<AchievementItem>();
            item.data = achieve;
            item.UpdateUI();
        }
    }

    public void UpdateUI()
    {
        for (int i = 0; i < content.transform.childCount; i++)
            content.transform.GetChild(i).gameObject.GetComponent<AchievementItem>().UpdateUI();
    }

    public void OnHomeClicked()
    {
        SceneManager.LoadScene("HomeScene");
    }

    public void OnClearClicked()
    {
        GlobalObject.Instance.GetComponent<AchievementManager>().ResetAchievements();
        UpdateUI();
    }
}
