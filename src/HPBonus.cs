/*
 * Drives one extra-life pickup in a level. On Awake it may choose an alternate sprite, and it
 * shows the pickup only if hpBonusState in GlobalObject marks its Id as available. A touch that
 * hits it clears that flag, raises the hp in GlobalObject by one and fades the pickup out. It
 * shares the static imageId counter in Monolog, so pickups of both kinds step through alternate
 * sprites in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HPBonus : MonoBehaviour
{
    public GameObject bg;
    public GameObject icon;

    public List<Sprite> spriteList;
    public Sprite girl;

    public bool fadebg;
    /// <summary>
    /// Index into spriteList of the sprite shown when the pickup is unavailable; -1 hides the
    /// object instead.
    /// </summary>
    public int unselectedId = -1;
    public bool randomUnselected = true;

    public bool animated = true;

    public int Id;

    void Awake()
    {
        if (randomUnselected)
        {
            // One time in three the alternate sprite is dropped. Otherwise the shared counter
            // advances, for example from 0 to 1 with three sprites, and it wraps using this
            // object's spriteList size.
            if (Random.Range(0, 3) == 0)
            {
                unselectedId = -1;
            }
            else
            {
                Monolog.imageId = (Monolog.imageId + 1) % spriteList.Count;
                unselectedId = Monolog.imageId;
            }
        }

        SetSprite(true);
    }


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnSelected(bool yes)
    {
        SetSprite(yes);
    }

    /// <summary>
    /// When selected and available, shows the girl sprite with the collider on. Otherwise it shows
    /// the alternate sprite with the collider off, or deactivates the object when there is none.
    /// </summary>
    public void SetSprite(bool selected)
    {
        if (selected && GlobalObject.Instance.hpBonusState[Id])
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
        // Destroying the object also marks its bonus as used in GlobalObject.
        GlobalObject.Instance.hpBonusState[Id] = false;
    }

    /// <summary>
    /// Unlike doBonusIfNeeded, this leaves hpBonusState unchanged and always animates.
    /// </summary>
    public void doBonus()
    {
        GlobalObject.Instance.PlayEffect("AddLife", 1.0f);
        this.gameObject.GetComponent<BoxCollider>().enabled = false;
        GlobalObject.Instance.hp = GlobalObject.Instance.hp + 1;

        StartCoroutine(coHPBonus());
    }

    public bool doBonusIfNeeded(Vector3 touchPos)
    {
        if (this.gameObject.activeSelf && GlobalObject.Object3DHitByTouch(this.gameObject, touchPos))
        {
            // Cleared first, so any later SetSprite call treats this bonus as taken.
            GlobalObject.Instance.hpBonusState[Id] = false;
            GlobalObject.Instance.PlayEffect("AddLife", 0.5f);
            this.gameObject.GetComponent<BoxCollider>().enabled = false;
            GlobalObject.Instance.hp = GlobalObject.Instance.hp + 1;

            if (animated)
            {
                StartCoroutine(coHPBonus());
            }
            else
            {
                this.gameObject.SetActive(false);
            }

            return true;
        }

        return false;
    }

    IEnumerator coHPBonus()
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

        // The last loop frame stops short of fraction 1, so the colors are set to clear explicitly
        // before the object is deactivated.
        icon.GetComponent<SpriteRenderer>().color = Color.clear;
        if (fadebg)
        {
            bg.GetComponent<SpriteRenderer>().color = Color.clear;
        }

        this.gameObject.SetActive(false);
    }
}
