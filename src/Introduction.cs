/*
 * Shows the intro with a localized skip label and background music, and sends the skip button to
 * the tutorial or straight to a level. Start records first launch in PlayerPrefs and either starts
 * music through GlobalObject or stops this object's AudioSource.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SmartLocalization;

public class Introduction : MonoBehaviour {

    public Text tSkip;
    public GameObject btnSkip;

    // Use this for initialization
    void Start () {
        tSkip.text = LanguageManager.Instance.GetTextValue("Video.Skip");
        // PlayerPrefs.GetString returns an empty string for a missing key, so only a stored "yes"
        // takes this branch. Writing "no" means later launches take the else branch.
        if(PlayerPrefs.GetString("FirstLaunch").CompareTo("yes") == 0) {
            // first time
            btnSkip.SetActive(true);
            PlayerPrefs.SetString("FirstLaunch", "no");

        } else {
            // other time
            btnSkip.SetActive(true);
        }
            
        if (GlobalObject.Instance.musicOn == true)
        {
            GlobalObject.Instance.PlayBGM("Beginning",0,true);
        }
        else
        {
            this.gameObject.GetComponent<AudioSource>().Stop();
        }     
    }
	
	// Update is called once per frame
	void Update () {
	}

    public void OnClickedSkip() {
        // The tutorial takes precedence. Otherwise the level id is stored before LoadLevel reads
        // it back, so a skip starts at level 2.
        if(GlobalObject.Instance.tutorialOn == true) {
            SceneManager.LoadScene("Tutorial");
        } else {
            GlobalObject.Instance.currentLevelID = 2;
            GlobalObject.Instance.LoadLevel(GlobalObject.Instance.currentLevelID);
        }
    }

    public void OnShake()
    {
        GlobalObject.Instance.shake(this.gameObject);
    }

    public void StopBGM()
    {
        this.gameObject.GetComponent<AudioSource>().Stop();
    }
}
