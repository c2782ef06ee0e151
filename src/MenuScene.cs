/*
 * On start, resets the shared tap counter and restores normal time scale; the two static sound
 * flags start out true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuScene : MonoBehaviour
{
    public static bool soundOn = true;
    public static bool musicOn = true;

    void Start ()
    {
        GlobalObject.Instance.tap = 0;
        Time.timeScale = 1.0f;
    }

    void Update ()
    {
    }
}
