/*
 * Sets up an about screen: on start it fills the description and the three button labels in one of
 * two languages, chosen by GlobalObject's simplified-Chinese check. It shows the follow button
 * only when the channel id is 0. Its public handlers do one of three things: play a sound and
 * forward the click to GlobalObject, return to HomeScene, or open the RemoveAds scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using SmartLocalization;

public class AboutMe : MonoBehaviour {

	public Text text;
    public GameObject btnFollowMe;
    public Text tBack;
    public Text tRemoveAds;
    public Text tFollow;

    // Use this for initialization
    void Start () {
        tRemoveAds.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Home.RemoveAds");

        if (GlobalObject.Instance.isSimpleChinese())
        {
            text.text = "阿木，2012年开始个人独立游戏创作，主要作品: 《我不是蠢驴》，《喜欢和你在一起》，《风子》，《你是我的阳光》，《我们相距十万光年》，《7秒的记忆》，《再见太阳雨》，《故事里的秘密》...";
            tBack.text = "返回";
            tRemoveAds.text = "支持阿木";
            tFollow.text = "关注阿木";
        }
        else
        {
            text.text = "Amu, independant game developer, started make games since 2012. Major works: \"I am not stupid donkey\", \" I like being with you\", \"Miss Wind\", \"You are my sunshine\", \"You are 100k light years away\", \"7 seconds of memory\", \"Sunshower\", \"Secret in story\"...";
            tBack.text = "Back";
            tRemoveAds.text = "Support Developer";
            tFollow.text = "Follow Me";
        }

        // Channel 0 is the only case that shows the follow button; any other id hides it.
        if ( GlobalObject.Instance.GetChannelId() == 0 )
        {
            btnFollowMe.SetActive(true);
        }
        else
        {
            btnFollowMe.SetActive(false);
        }
	}

	// Update is called once per frame
	void Update () {
	}

	public void OnAboutMeClicked()
	{
		GlobalObject.Instance.PlayEffect("Pencil2", 0.5f);
		GlobalObject.Instance.AboutMeClicked();
	}

	public void OnBackClicked()
	{
        SceneManager.LoadScene("HomeScene");
	}

    public void OnRemoveAds()
    {
        // Recorded before the load, while the active scene is still this one; once the new scene
        // has loaded, the active scene name would be RemoveAds instead.
        RemoveAds.previousSceneName = SceneManager.GetActiveScene().name;
        UnityEngine.SceneManagement.SceneManager.LoadScene("RemoveAds");
    }

}
