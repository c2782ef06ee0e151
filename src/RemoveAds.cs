/*
 * Runs the in-app purchase screen. Start wires four buttons, each with a click sound, to
 * GlobalObject purchase calls or to a return. It then fills the labels from SmartLocalization and
 * sets the price text from GlobalObject. Outside Chinese system languages it recentres the resume
 * button and asks the Android activity to initialize payment; OnDestroy asks the activity to exit
 * payment. previousSceneName decides where cancel and OnRemoveAdsFinished go back to.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class RemoveAds : MonoBehaviour {
    /// <summary>
    /// Only the value "AboutMe" changes the return target, and GoToPreviousScene clears it after
    /// that one use.
    /// </summary>
    static public string previousSceneName = "";
    public Button removeAds;
    public Button resume;
    public Button cancel;
    public Button buy;

    private UnityAction removeAdsAction;
    private UnityAction resumeAction;
    private UnityAction cancelAction;
    private UnityAction buyAction;

    public Text tRemoveAds;
    public Text tRestore;
    public Text tCancel;
    public Text tBuy;
    public Text tInfo;
    public Text tPrice;
    /// <summary>
    /// Points at the live instance from Start until OnDestroy, and is null otherwise.
    /// </summary>
    public static RemoveAds self;

    // Use this for initialization
    void Start () {
        Debug.Log("RemoveAds Start 0");


        self = this;

        removeAdsAction = () =>
        {
            GlobalObject.Instance.PlayEffect("Pencil1",0.5f);
            GlobalObject.Instance.PurchaseClicked();
        };
        removeAds.onClick.AddListener(removeAdsAction);

        resumeAction = () =>
        {
            GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
            GlobalObject.Instance.ResumePurchaseClicked();
        };
        resume.onClick.AddListener(resumeAction);

        cancelAction = () =>
        {
            GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
            GoToPreviousScene();
        };
        cancel.onClick.AddListener(cancelAction);

        buyAction = () =>
        {
            GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);
            GlobalObject.Instance.BuyCleanVerion();
        };
        buy.onClick.AddListener(buyAction);

        tRemoveAds.text = LanguageManager.Instance.GetTextValue("IAP.RemoveAds");
        tRestore.text = LanguageManager.Instance.GetTextValue("IAP.Restore");
        tCancel.text = LanguageManager.Instance.GetTextValue("IAP.Cancel");
        tBuy.text = LanguageManager.Instance.GetTextValue("IAP.Buy");
        tInfo.text = LanguageManager.Instance.GetTextValue("IAP.Info");
        tPrice.text = LanguageManager.Instance.GetTextValue("IAP.Price");

        Debug.Log("RemoveAds Start 1");

        // The price from GlobalObject replaces the localized placeholder set above.
        tPrice.text = GlobalObject.Instance.GetPrice(0);

        Debug.Log("RemoveAds Start 2");

        // The buy button stays hidden on this screen, although its listener is attached.
        buy.gameObject.SetActive(false);

        SystemLanguage currentSystemLanguage = GlobalObject.Instance.getSystemLangauge();
        if (currentSystemLanguage != SystemLanguage.ChineseSimplified && currentSystemLanguage != SystemLanguage.Chinese)
        {
            // Moves the resume button halfway between the remove-ads and cancel buttons, e.g. y
            // 300 and 100 give 200, keeping its x and z.
            float VerticalPosition = 0.5f * (removeAds.transform.position.y + cancel.transform.position.y);
            resume.transform.position = new Vector3(resume.transform.position.x, VerticalPosition, resume.transform.position.z);
            // Calls initPay with type 0 on the current Android activity; under Simplified Chinese
            // or Chinese this step and the repositioning are skipped.
            InitPay(0);
        }

        Debug.Log("RemoveAds Start 3");
    }

    void OnDestroy()
    {
        self = null;

        // Fetches the Unity player's current activity and calls its exitPay method.
        AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("exitPay");
    }

    public void InitPay(int type)
    {
        AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("initPay", type);
    }

    public void OnRemoveAdsFinished(string status)
    {
        GoToPreviousScene();
    }

    /// <summary>
    /// Goes to AboutMe when that is the recorded scene, clearing the record so the next return goes
    /// home; any other value, including empty, loads HomeScene.
    /// </summary>
    void GoToPreviousScene()
    {
        if (previousSceneName.CompareTo("AboutMe") == 0) {
            previousSceneName = "";
            SceneManager.LoadScene("AboutMe");
        }
        else
            SceneManager.LoadScene("HomeScene");
    }
}
