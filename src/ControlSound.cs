/*
 * Drives a volume-settings screen: two sliders write their value into GlobalObject and play a
 * short preview, a button toggles the shared musicOn flag and its sprite, and two handlers load
 * other scenes. The slider handlers start the asound preview and reset a timer that Update
 * watches, so the preview stops about 2 seconds after the last slider change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ControlSound : MonoBehaviour {
    public AudioSource asound;
    public Slider bgsoundslider;
    public Text bgsoundtxt;
    public Slider effectsoundslider;
    public Text effectsoundtxt;
    public GameObject btn;
    public Sprite onmusic;
    public Sprite offmusic;

    /// <summary>
    /// Seconds since the last slider change; each slider handler resets it to 0, and Update reads
    /// it only while isPlaying is true.
    /// </summary>
    protected float timeElapsed = 0;
    protected bool isPlaying = false;
    // Use this for initialization
    void Start () {
        // Shows the stored volume as a whole percentage, e.g. 0.756 formats as "76%".
        bgsoundslider.value = GlobalObject.Instance.bgmVolume;
        bgsoundtxt.text = string.Format("{0:F0}%", bgsoundslider.value * 100f);

        effectsoundslider.value = GlobalObject.Instance.bgmVolume;
        effectsoundtxt.text = string.Format("{0:F0}%", bgsoundslider.value * 100f);

        // No preview should be audible when the screen opens; only the slider handlers start it.
        asound.Stop();

        // Brings the button sprite in line with the stored flag; ChangeMusic also writes the same
        // value back to GlobalObject.
        ChangeMusic(GlobalObject.Instance.musicOn);
        Debug.Log(GlobalObject.Instance.musicOn);
    }

    //set music button
    public void ChangeMusic(bool on)
    {
        GlobalObject.Instance.musicOn = on;
        if (on)
        {
            btn.GetComponent<Image>().sprite = onmusic;
        }
        else
        {
            btn.GetComponent<Image>().sprite = offmusic;
        }
    }

    /// <summary>
    /// Flips musicOn and swaps the sprite in one step, the same result as calling ChangeMusic with
    /// the opposite of the current flag.
    /// </summary>
    public void MusicClick()
    {
        if (GlobalObject.Instance.musicOn)
        {
            btn.GetComponent<Image>().sprite = offmusic;
            GlobalObject.Instance.musicOn = false;
        }
        else
        {
            btn.GetComponent<Image>().sprite = onmusic;
            GlobalObject.Instance.musicOn = true;
        }
    }

    // Update is called once per frame
    void Update() {
        if(isPlaying){
            timeElapsed += Time.deltaTime;
            // The 2-second window counts from the last slider change, because every change resets
            // timeElapsed to 0.
            if (timeElapsed > 2f){
                asound.Stop();
                isPlaying = false;
            }
        }
    }

    public void ConPreSound()
    {
        // A slider drag calls this many times, and the isPlaying check stops each call from
        // restarting the clip; only the first call plays it.
        if (!isPlaying){
            asound.Play();
            isPlaying = true;
        }
        timeElapsed = 0;
        GlobalObject.Instance.bgmVolume = bgsoundslider.value;
        GlobalObject.Instance.SetBGMVolume(bgsoundslider.value);
        asound.volume = bgsoundslider.value;
        bgsoundtxt.text = string.Format("{0:F0}%", bgsoundslider.value * 100f);
    }
    /// <summary>
    /// Shares isPlaying and timeElapsed with ConPreSound, so moving either slider extends one
    /// common preview.
    /// </summary>
    public void ConEffectSound()
    {
        if (!isPlaying)
        {
            asound.Play();
            isPlaying = true;
        }
        timeElapsed = 0;
        GlobalObject.Instance.bgmVolume = effectsoundslider.value;
        GlobalObject.Instance.SetBGMVolume(effectsoundslider.value);
        asound.volume = effectsoundslider.value;
        effectsoundtxt.text = string.Format("{0:F0}%", effectsoundslider.value * 100f);
    }

    public void OnBackClicked() {
        SceneManager.LoadScene("HomeScene");
    }

    public void OnVolumeClicked() {
        SceneManager.LoadScene("SetVolume");
    }
}
