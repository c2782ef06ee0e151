/*
 * Runs the startup sequence. On first launch it asks GlobalObject to show the policy; otherwise it
 * goes straight to OnPolicyDidClosed, which plays the logo and warning sequence and initializes
 * the SDK. The sequence ends by showing an interstitial ad, clearing the static self, resetting
 * the level index to 0 and loading the scene named by level 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameStartup : MonoBehaviour {
    public GameObject Logo_cn;
    public GameObject Logo_en;

    public GameObject Warning;
    public GameObject Warning_calrobex;

    public static GameStartup self = null;
    
	// Use this for initialization
    void Awake()
    {
        self = this;
    }
     
	void Start ()
    {
        float startTime = GlobalObject.Instance.timeElapsed;

        // Only a stored "yes" brings up the policy; any other value goes straight on.
        if (PlayerPrefs.GetString("FirstLaunch").CompareTo("yes") == 0)
        {
            GlobalObject.Instance.showPolicy();
        }else
        {
            OnPolicyDidClosed();
        }
        
    }

    
    IEnumerator coShowWarning()
    {
        // Channel 0 picks by system language: Chinese shows the Chinese logo for 2 s and then the
        // warning for 3 s, while other languages show only the English logo for 2 s. Other
        // channels show the Chinese logo and the warning, 5 s in total.
        if (GlobalObject.Instance.GetChannelId()==0)
        {
            SystemLanguage language = GlobalObject.Instance.getSystemLangauge();
    
            if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.Chinese)
            {
                Logo_cn.SetActive(true);
                Logo_en.SetActive(false);
                yield return new WaitForSeconds(2.0f);

                Warning.SetActive(true);
                Logo_cn.SetActive(false);
                Logo_en.SetActive(false);
                yield return new WaitForSeconds(3.0f);
            }
            else
            {
                Logo_cn.SetActive(false);
                Logo_en.SetActive(true);
                yield return new WaitForSeconds(2.0f);
            }
        }else
        {
            Logo_cn.SetActive(true);
            Logo_en.SetActive(false);
            yield return new WaitForSeconds(2.0f);

            Warning.SetActive(true);
            Logo_cn.SetActive(false);
            Logo_en.SetActive(false);
            yield return new WaitForSeconds(3.0f);
        }

        GlobalObject.Instance.ShowInterstitialAd(1);

        self = null;
        GlobalObject.Instance.currentLevelID = 0;

        // The scene name comes from the Name column of level entry 0.
        SceneManager.LoadScene(GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][(int)GlobalObject.eLevelProperty.Name].ToString());
    }

    // 广告和隐私协议完成回调
    public void OnPolicyDidClosed()
    {
        // StartCoroutine runs up to the first yield at once, so a logo is already active before
        // the SDK is initialized.
        StartCoroutine(coShowWarning());

        GlobalObject.Instance.initializeSDK();
    }
}
