/*
 * Runs a purchase panel whose single live instance is reachable through the static self field.
 * Button handlers show the wait overlay and hand the purchase to GlobalObject. The static
 * OnPricePaid and OnRewardBasedVideoAdDidClose receive the result as a status string, update the
 * coin count and hint flag in PlayerPrefs, and show a message. The coin total is read back from
 * the Key preference whenever the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Shop : MonoBehaviour {

    public static Shop self = null;
    public Text tKey;
    public Text tPrice1Text;
    public Text tPrice2Text;
    public Text tPrice3Text;
    public Text tPrice4Text;
    public Text tPrice1;
    public Text tPrice2;
    public Text tPrice3;
    public Text tPrice4;
    public GameObject btnPrice2;
    public GameObject btnPrice4;
    public GameObject line0;
    public GameObject line1;
    public GameObject line2;
    public GameObject wait;

    void Awake()
    {
        // OnPricePaid dereferences self, so a payment result must arrive while a Shop is awake and
        // before OnCloseClicked clears the field.
        self = this;
    }

    // Use this for initialization
    void Start () {
	}

    void OnEnable()
    {
        wait.SetActive(false);
        line0.SetActive(false);
        line1.SetActive(false);
        line2.SetActive(false);
        UpdateUI();
    }

	// Update is called once per frame
	void Update () {
	}

    public void UpdateUI()
    {
        int key = PlayerPrefs.GetInt("Key", 0);
        tKey.text = "币: " + key.ToString();

        // Only the exact value yes hides the fourth price button; any other stored value, or none,
        // leaves it as it was.
        if (PlayerPrefs.GetString("NoAds").CompareTo("yes") == 0)
        {
            btnPrice4.SetActive(false);
        }
    }

    public void MsgUpdateUI()
    {
        UpdateUI();
    }

    public void OnPrice1Clicked()
    {
        wait.SetActive(true);
        GlobalObject.Instance.OnPrice1Clicked();
    }

    public void OnPrice2Clicked()
    {
        wait.SetActive(true);
        GlobalObject.Instance.OnPrice2Clicked();
    }

    public void OnPrice3Clicked()
    {
        wait.SetActive(true);
        GlobalObject.Instance.OnPrice3Clicked();
    }

    /// <summary>
    /// Unlike the other three, this purchase does not show the wait overlay.
    /// </summary>
    public void OnPrice4Clicked()
    {
        GlobalObject.Instance.OnPrice4Clicked();
    }

    public static void OnPricePaid( string status )
    {
        self.wait.SetActive(false);
        // Status 1 adds 6 coins through AddKey, which also counts a reward; status 3 adds 60
        // directly without counting one; status 2 only unlocks all hints. Any other status is
        // looked up as a localization key for the error text, and the shop is then closed.
        if (status.CompareTo("1") == 0)
        {
            AddKey(6);
            GlobalObject.Instance.MessageBox("已成功获得6个币!", "知道了", "Cancel", 0).Show();
            GlobalObject.Instance.PlayEffect("AddLife", 1);
        }
        else if (status.CompareTo("2") == 0)
        {
            PlayerPrefs.SetString("AllHint", "yes");
            GlobalObject.Instance.MessageBox("已成功解锁所有提示", "知道了", "Cancel", 0).Show();
            GlobalObject.Instance.PlayEffect("AddLife", 1);
        }
        else if (status.CompareTo("3") == 0)
        {
            int n = PlayerPrefs.GetInt("Key", 0);
            PlayerPrefs.SetInt("Key", n + 60);
            PlayerPrefs.SetString("AllHint", "yes");
            GlobalObject.Instance.MessageBox("已成功解锁所有提示并获得60个币", "知道了", "Cancel", 0).Show();
            GlobalObject.Instance.PlayEffect("AddLife", 1);
        }
        else
        {
            string warning = SmartLocalization.LanguageManager.Instance.GetTextValue(status);
            GlobalObject.Instance.MessageBox(warning, "知道了", "Cancel", 0).Show();
            self.OnCloseClicked();
        }
    }

    public void OnCloseClicked()
    {
        wait.SetActive(false);
        Object.Destroy(gameObject);
        self = null;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    static void AddKey(int key)
    {
        // This reads, adds to and writes back the Key preference: with 4 stored, AddKey(6) stores
        // 10.
        GlobalObject.Instance.rewardCount++;
        int n = PlayerPrefs.GetInt("Key", 0);
        PlayerPrefs.SetInt("Key", n + key);
    }

    public static void OnRewardBasedVideoAdDidClose(string status)
    {
        if (status.CompareTo("AddKey") == 0)
        {
            AddKey(1);
        }
        else if (status.CompareTo("DontAddKey") == 0)
        {
            // A failed reward first asks GlobalObject for another hint video and shows the failure
            // box only when that request returns false; unknown statuses are ignored.
            if (GlobalObject.Instance.AskForShowHintVideo() == false)
            {
                MessageBox msgbox = GlobalObject.Instance.MessageBox("奖励失败，稍后再试", "知道了", "Cancel", 0);
                msgbox.name = "Hint Failed";
                msgbox.Show();
            }
        }
    }
}
