/*
 * Sets up the camera object's bloom and blur effects at start and handles string status callbacks
 * that store results in PlayerPrefs or load scenes.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class MainCamera : MonoBehaviour
{
    public void configBloom()
    {
        var bloomOptimized = gameObject.GetComponent<BloomOptimized>();
        if (bloomOptimized!=null) {
            // BloomOptimized follows this component's own enabled flag while plain Bloom is always
            // switched off.
            bloomOptimized.enabled = this.enabled;
        }
        

        var bloom = gameObject.GetComponent<Bloom>();
        if (bloom!=null) {
            bloom.enabled = false;
        }
    }

    void Awake(){
        
    }

    public void configBlur()
    {
        var blurOptimized = gameObject.GetComponent<BlurOptimized>();
        if (blurOptimized!=null) {
            blurOptimized.enabled = true;
        }
        

        var blur = gameObject.GetComponent<Blur>();
        if (blur!=null) {
            blur.enabled = false;
        }
    }

    // Use this for initialization
    void Start()
    {
        configBloom();
        configBlur();
        GlobalObject.Instance.setSceneId(GlobalObject.Instance.currentLevelID);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void getLocalString(string str)
    {
    }
    
    void gotoHomePage(string str)
    {
       
    }

    public void DidPurchaseFinish(string status)
    {
        // Only the exact string "yes" counts; the NoAds flag is written before HomeScene loads.
        if (status == "yes")
        {
            PlayerPrefs.SetString("NoAds", "yes");
            UnityEngine.SceneManagement.SceneManager.LoadScene("HomeScene");
        }
    }

          
    public void TaptapQueryInAdvance(string status)
    {
        // Any status other than "yes" stores "no".
        if (status == "yes")
        {
            PlayerPrefs.SetString("TaptapQueryInAdvance", "yes");
        }else
        {
            PlayerPrefs.SetString("TaptapQueryInAdvance", "no");
        }
              
        
    }
    public void AndroidKeyBack()
    {



    }

    public void TestScene(string sceneName)
    {
        GlobalObject.Instance.LoadLevel(sceneName);
    }
}
