/*
 * Turns a set of scene objects on or off from the collection state kept in GlobalObject: one
 * object per item kind plus nine monolog objects. Start calls ShowSecret once. TestHiddenLevel
 * only rewrites the state, so ShowSecret must run again before the objects reflect it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HiddenLevels : MonoBehaviour {

    public GameObject sMarker;
    public GameObject sUmbrella;
    public GameObject sCoin;
    public GameObject sBallon;
    public GameObject sFlower;
    public GameObject sCrane;
    public GameObject sMilk;
    public GameObject sLetter;
    public GameObject sWatch;
    public List<GameObject> sMonologList = null;
    /// <summary>
    /// Decides which visibility the matched case gets: true shows matched objects and hides the
    /// rest, and false inverts that.
    /// </summary>
    public bool showFound = true;

    void Start()
    {
        ShowSecret();
    }
    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Marks every item as found and sets the first entry of each of the 9 monolog groups, the one
    /// ShowSecret reads, to 0.
    /// </summary>
    public void TestHiddenLevel()
    {
        for (int i = 0; i < GlobalObject.Instance.markerState.Count; i++)
        {
            GlobalObject.Instance.markerState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.craneState.Count; i++)
        {
            GlobalObject.Instance.craneState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.umbrellaState.Count; i++)
        {
            GlobalObject.Instance.umbrellaState[i] = true;
        }
        for (int i = 0; i < GlobalObject.Instance.coinState.Count; i++)
        {
            GlobalObject.Instance.coinState[i] = true;
        }
        for (int i = 0; i < GlobalObject.Instance.flowerState.Count; i++)
        {
            GlobalObject.Instance.flowerState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.ballonState.Count; i++)
        {
            GlobalObject.Instance.ballonState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.letterState.Count; i++)
        {
            GlobalObject.Instance.letterState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.milkState.Count; i++)
        {
            GlobalObject.Instance.milkState[i] = true;
        }

        for (int i = 0; i < GlobalObject.Instance.watchState.Count; i++)
        {
            GlobalObject.Instance.watchState[i] = true;
        }

        // Indices 0, 3, …, 24 are written, so monologState needs at least 25 entries.
        for(int i=0;i<9;i++)
        {
            GlobalObject.Instance.monologState[i*3] = 0;
        }
    }

    /// <summary>
    /// For each item kind, the flag stays true only when no entry in its state list is true, and an
    /// empty list counts as well; then the object gets showFound, otherwise !showFound. With
    /// showFound true and markerState {false, false}, sMarker is shown. After TestHiddenLevel every
    /// list is all true, so each item object gets false.
    /// </summary>
    public void ShowSecret()
    {
        bool marker = true;
        for (int i = 0; i < GlobalObject.Instance.markerState.Count; i++)
        {
            if(GlobalObject.Instance.markerState[i]==true)
            {
                marker = false;
                break;
            }
        }
        if (marker == true)
        {
            sMarker.SetActive(showFound);
        }
        else
        {
            sMarker.SetActive(!showFound);
        }

        bool crane = true;
        for(int i = 0; i < GlobalObject.Instance.craneState.Count; i++)
        {
            if (GlobalObject.Instance.craneState[i] == true)
            {
                crane = false;
                break;
            }
        }
        if (crane == true)
        {
            sCrane.SetActive(showFound);
        }
        else
        {
            sCrane.SetActive(!showFound);
        }

        bool umbrella = true;
        for (int i = 0; i < GlobalObject.Instance.umbrellaState.Count; i++)
        {
            if (GlobalObject.Instance.umbrellaState[i] == true)
            {
                umbrella = false;
                break;
            }
        }

        if (umbrella == true)
        {
            sUmbrella.SetActive(showFound);
        }
        else
        {
            sUmbrella.SetActive(!showFound);
        }

        bool coin = true;
        for (int i = 0; i < GlobalObject.Instance.coinState.Count; i++)
        {
            if (GlobalObject.Instance.coinState[i] == true)
            {
                coin = false;
                break;
            }
        }
        if (coin == true)
        {
            sCoin.SetActive(showFound);
        }
        else
        {
            sCoin.SetActive(!showFound);
        }


        bool flower = true;
        for (int i = 0; i < GlobalObject.Instance.flowerState.Count; i++)
        {
            if (GlobalObject.Instance.flowerState[i] == true)
            {
                flower = false;
                break;
            }
        }
        if (flower == true)
        {
            sFlower.SetActive(showFound);
        }
        else
        {
            sFlower.SetActive(!showFound);
        }


        bool ballon = true;
        for (int i = 0; i < GlobalObject.Instance.ballonState.Count; i++)
        {
            if (GlobalObject.Instance.ballonState[i] == true)
            {
                ballon = false;
                break;
            }
        }
        if (ballon == true)
        {
            sBallon.SetActive(showFound);
        }
        else
        {
            sBallon.SetActive(!showFound);
        }


        bool letter = true;
        for (int i = 0; i < GlobalObject.Instance.letterState.Count; i++)
        {
            if (GlobalObject.Instance.letterState[i] == true)
            {
                letter = false;
                break;
            }
        }
        if (letter == true)
        {
            sLetter.SetActive(showFound);
        }
        else
        {
            sLetter.SetActive(!showFound);
        }

        bool milk = true;
        for (int i = 0; i < GlobalObject.Instance.milkState.Count; i++)
        {
            if (GlobalObject.Instance.milkState[i] == true)
            {
                milk = false;
                break;
            }
        }
        if (milk == true)
        {
            sMilk.SetActive(showFound);
        }
        else
        {
            sMilk.SetActive(!showFound);
        }


        bool watch = true;
        for (int i = 0; i < GlobalObject.Instance.watchState.Count; i++)
        {
            if (GlobalObject.Instance.watchState[i] == true)
            {
                watch = false;
                break;
            }
        }
        if (watch == true)
        {
            sWatch.SetActive(showFound);
        }
        else
        {
            sWatch.SetActive(!showFound);
        }


        // Monolog object i follows entry i*3 of monologState: a negative value gives showFound,
        // while zero or more gives !showFound. After TestHiddenLevel's zeros, every object gets
        // !showFound. sMonologList needs at least 9 entries.
        for (int i = 0; i < 9; i++)
        {
            if(GlobalObject.Instance.monologState[i*3]<0)
            {
                sMonologList[i].SetActive(showFound);
            }
            else
            {
                sMonologList[i].SetActive(!showFound);
            }
        }
    }
}
