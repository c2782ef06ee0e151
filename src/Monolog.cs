/*
 * Drives one monolog pickup the same way HPBonus drives its pickup, but keyed on monologState in
 * GlobalObject. The pickup is shown only where its entry is above 0. Collecting it sets all three
 * entries of its group to -1, so the rest of that group is no longer offered. imageId is a static
 * counter shared by every Monolog and HPBonus, and it hands out alternate sprites in rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monolog : MonoBehaviour
{
    /// <summary>
    /// Because it is static, the counter keeps its value across scene loads and objects.
    /// </summary>
    public static int imageId = 0;

    public GameObject bg;
    public GameObject icon;

    public List<Sprite> spriteList;
    public Sprite girl;

    public bool fadebg;
    public int unselectedId = -1;
    public bool randomUnselected = true;

    public bool animated = true;

    public int Id;

    void Awake()
    {
        if (randomUnselected)
        {
            // One time in three the object gets no alternate sprite and deactivates when
            // unavailable. Otherwise it takes the next sprite, so imageId 2 with three sprites
            // wraps to 0.
            if (Random.Range(0, 3) == 0)
            {
                unselectedId = -1;
            }
            else
            {
                imageId = (imageId + 1) % spriteList.Count;
                unselectedId = imageId;
            }
        }

        SetSprite(true);
    }


    // Use this for initialization
    void Start()
    {
    }

    public void OnSelected(bool yes)
    {
        SetSprite(yes);
    }

    public void SetSprite(bool selected)
    {
        // The values come from InitializeMonolog: 1 shows the pickup, while 0 or -1 falls through
        // to the alternate-sprite branch.
        if (selected && GlobalObject.Instance.monologState[Id] > 0)
        {
            icon.GetComponent<SpriteRenderer>().sprite = girl;
            this.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            if (unselectedId < 0)
            {
                this.gameObject.SetActive(false);
                return;
            }

            icon.GetComponent<SpriteRenderer>().sprite = spriteList[unselectedId];
            this.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }

    void OnDestroy()
    {
    }


    public bool doBonusIfNeeded(Vector3 touchPos)
    {
        if (this.gameObject.activeSelf && GlobalObject.Object3DHitByTouch(this.gameObject, touchPos))
        {
            // getTextId maps the pickup's Id to the first index of its group of three, so Id 7
            // clears entries 6, 7 and 8.
            var textId = getTextId(this.Id);
            GlobalObject.Instance.monologState[textId + 0] = -1;
            GlobalObject.Instance.monologState[textId + 1] = -1;
            GlobalObject.Instance.monologState[textId + 2] = -1;
            GlobalObject.Instance.PlayEffect("Bonus", 0.5f);

            this.gameObject.GetComponent<BoxCollider>().enabled = false;

            if (animated)
            {
                StartCoroutine(coMonolog());
            }
            else
            {
                this.gameObject.SetActive(false);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the start of id's group of three for ids 0 to 26, so 13 gives 12. Negative ids give
    /// 0, and ids of 27 or more give -1.
    /// </summary>
    public static int getTextId(int id)
    {
        if (id < 3)
        {
            return 0;
        }
        else if (id < 6)
        {
            return 3;
        }
        else if (id < 9)
        {
            return 6;
        }
        else if (id < 12)
        {
            return 9;
        }
        else if (id < 15)
        {
            return 12;
        }
        else if (id < 18)
        {
            return 15;
        }
        else if (id < 21)
        {
            return 18;
        }
        else if (id < 24)
        {
            return 21;
        }
        else if (id < 27)
        {
            return 24;
        }

        return -1;
    }

    //*************************************
    // General method
    //*************************************

    IEnumerator coMonolog()
    {
        float timeElapsed = 0.0f;
        float duration = 0.25f;

        while (timeElapsed < duration)
        {
            var fraction = timeElapsed / duration;

            icon.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, Color.clear, fraction);
            if (fadebg)
            {
                bg.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, Color.clear, fraction);
            }

            timeElapsed += Time.deltaTime;

            yield return false;
        }

        // The last loop frame stops short of fraction 1, so the explicit clear completes the fade
        // before the object is deactivated.
        icon.GetComponent<SpriteRenderer>().color = Color.clear;
        if (fadebg)
        {
            bg.GetComponent<SpriteRenderer>().color = Color.clear;
        }

        this.gameObject.SetActive(false);
    }
}
