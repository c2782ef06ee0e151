/*
 * Handles a tappable hidden collectible whose visibility follows one shared flag list in
 * GlobalObject, picked by its type and indexed by Id. SetSprite, called from Start and OnSelected,
 * shows the item with its original sprite when it is selected and its flag is set. Otherwise it
 * swaps in an alternate sprite or deactivates the item. checkAndApply passes a touch to the active
 * SecretItems under a target until one claims it; the claiming item plays a sound, turns off its
 * collider, clears every flag of its type and fades out. Clearing those flags is what stops
 * SceneFadeInOut.LoadNextLevel from skipping the level of that type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SecretItem : MonoBehaviour {

    /// <summary>
    /// HPBonus and Unknown have no flag list: SetSprite treats them as never unlocked, and
    /// applyIfNeed never claims a touch for them.
    /// </summary>
    public enum eType
    {
        HPBonus,
        Flower,
        Bloon,
        Coin,
        Crane,
        Milk,
        Letter,
        Marker,
        Umbrella,
        Watch,
        Unknown
    }

    public int Id;
    public eType type = eType.Unknown;
    public List<Sprite> spriteList = new List<Sprite>();
    public bool randomUnselect = false;
    public bool selectOnAwake = false;
    /// <summary>
    /// Index into spriteList of the sprite shown when the item is not displayed normally; -1 means
    /// the item is deactivated instead.
    /// </summary>
    public int unselectedId = -1;
    private Sprite sprite;
    private float volume = 0.5f;

    // Use this for initialization
    void Start () {
        // The sprite set on the renderer at start is kept as the normal look, since SetSprite may
        // replace it later.
        sprite = gameObject.GetComponent<SpriteRenderer>().sprite;
        if (randomUnselect == true)
            unselectedId = Random.Range(-1, spriteList.Count);
        SetSprite(true);
    }

    /// <summary>
    /// Dispatches on type to the matching handler and returns true only when this item consumed the
    /// touch.
    /// </summary>
    public bool applyIfNeed(Vector3 touchPos)
    {
        if (type == eType.Bloon)
            return doBallonIfNeeded(touchPos);
        if (type == eType.Flower)
            return doFlowerIfNeeded(touchPos);
        if (type == eType.Milk)
            return doMilkIfNeeded(touchPos);
        if (type == eType.Marker)
            return doMarkerIfNeeded(touchPos);
        if (type == eType.Letter)
            return doLetterIfNeeded(touchPos);
        if (type == eType.Crane)
            return doCraneIfNeeded(touchPos);
        if (type == eType.Coin)
            return doCoinIfNeeded(touchPos);
        if (type == eType.Umbrella)
            return doUmbrellaIfNeeded(touchPos);
        if (type == eType.Watch)
            return doWatchIfNeeded(touchPos);
        return false;
    }

    public void OnSelected(bool yes)
    {
        SetSprite(yes);
    }

    public void SetSprite(bool selected)
    {
        // Id indexes the flag list for this type, so it must lie within that list's range.
        bool stateUnlocked = false;
        if (type == eType.Flower)
        {
            stateUnlocked = GlobalObject.Instance.flowerState[Id];
        }
        else if (type == eType.Bloon)
        {
            stateUnlocked = GlobalObject.Instance.ballonState[Id];
        }
        else if (type == eType.Coin)
        {
            stateUnlocked = GlobalObject.Instance.coinState[Id];
        }
        else if (type == eType.Crane)
        {
            stateUnlocked = GlobalObject.Instance.craneState[Id];
        }
        else if (type == eType.Milk)
        {
            stateUnlocked = GlobalObject.Instance.milkState[Id];
        }
        else if (type == eType.Letter)
        {
            stateUnlocked = GlobalObject.Instance.letterState[Id];
        }
        else if (type == eType.Marker)
        {
            stateUnlocked = GlobalObject.Instance.markerState[Id];
        }
        else if (type == eType.Umbrella)
        {
            stateUnlocked = GlobalObject.Instance.umbrellaState[Id];
        }
        else if (type == eType.Watch)
        {
            stateUnlocked = GlobalObject.Instance.watchState[Id];
        }

        if (selected && stateUnlocked)
        {
            gameObject.SetActive(true);
            gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
            gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        else if (unselectedId >= 0)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = spriteList[unselectedId];
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void SetDisplaySprite(bool enable)
    {
        // Enabling only reactivates the object; it keeps whatever sprite and collider state
        // SetSprite last left.
        if (enable)
        {
            gameObject.SetActive(true);
        }
        else
        {
            if (unselectedId >= 0)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = spriteList[unselectedId];
                gameObject.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    public static bool checkAndApply(GameObject target, Vector3 touchPos)
    {
        // Passing false excludes inactive children, and the loop stops at the first item that
        // claims the touch, so one touch collects at most one item.
        SecretItem[] list = target.GetComponentsInChildren<SecretItem>(false);
        foreach (SecretItem item in list)
        {
            if(item.applyIfNeed(touchPos))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Fades the renderer tint from white to transparent over 0.25 s, reaching alpha 0.5 at 0.125
    /// s, and leaves the object active but invisible.
    /// </summary>
    IEnumerator coFadeOut()
    {
        float timeElapsed = 0f;
        float duration = 0.25f;
        while (timeElapsed < duration)
        {
            float x = timeElapsed / duration;
            gameObject.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, Color.clear, x);
            timeElapsed += Time.deltaTime;
            yield return false;
        }
        gameObject.GetComponent<SpriteRenderer>().color = Color.clear;
        yield break;
    }

    public bool doFlowerIfNeeded(Vector3 touchPos)
    {
        // The hit test runs only for an active object. On a hit, every flower flag is cleared, not
        // only this item's Id, so all flower items count as collected. The other handlers below
        // follow the same steps for their own lists.
        if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch(gameObject, touchPos))
        {
            GlobalObject.Instance.PlayEffect("Bonus", volume);
            // The collider goes off before the fade starts; SetSprite turns it back on only on its
            // selected-and-unlocked path.
            gameObject.GetComponent<BoxCollider>().enabled = false;
            for (int i = 0; i < GlobalObject.Instance.flowerState.Count; i++)
                GlobalObject.Instance.flowerState[i] = false;
            
            StartCoroutine(coFadeOut());
            return true;
        }
        return false;
    }

    public bool doBallonIfNeeded(Vector3 touchPos)
    {
        if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch(gameObject, touchPos))
        {
            GlobalObject.Instance.PlayEffect("Bonus", volume);
            gameObject.GetComponent<BoxCollider>().enabled = false;
            // ballonState gates Balloon levels in SceneFadeInOut.LoadNextLevel, and the Marker
            // handler's markerState gates Callendar levels.
            for (int i = 0; i < GlobalObject.Instance.ballonState.Count; i++)
                GlobalObject.Instance.ballonState[i] = false;

            StartCoroutine(coFadeOut());
            return true;
        }
        return false;
    }

    public bool doCoinIfNeeded(Vector3 touchPos)
    {
        if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch(gameObject, touchPos))
        {
            GlobalObject.Instance.PlayEffect("Bonus", volume);
            gameObject.GetComponent<BoxCollider>().enabled = false;
            // Clearing coinState is what lets a DrawStars level load in
            // SceneFadeInOut.LoadNextLevel.
            for (int i = 0; i < GlobalObject.Instance.coinState.Count; i++)
                GlobalObject.Instance.coinState[i] = false;
            StartCoroutine(coFadeOut());
            return true;
        }
        return false;
    }

    public bool doCraneIfNeeded(Vector3 touchPos)
    {
        if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch(gameObject, touchPos))
        {
            GlobalObject.Instance.PlayEffect("Bonus", volume);
            gameObject.GetComponent<BoxCollider>().enabled = false;
            for (int i = 0; i < GlobalObject.Instance.craneState.Count; i++)
                GlobalObject.Instance.craneState[i] = false;

            StartCoroutine(coFadeOut());
            return true;
        }
        return false;
    }

    public bool doMilkIfNeeded(Vector3 touchPos)
    {
        if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch(gameObject, touchPos))
        {
            GlobalObject.Instance.PlayEffect("Bonus", volume);
            gameObject.GetComponent<BoxCollider>().enabled = false;
            for (int i = 0; i < GlobalObject.Instance.milkState.Count; i++)
                GlobalObject.Instance.milkState[i] = false;
            StartCoroutine(coFadeOut());
            return true;
        }
        return false;
    }

    public bool doLetterIfNeeded(Vector3 touchPos)
    {
        if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch(gameObject, touchPos))
        {
            GlobalObject.Instance.PlayEffect("Bonus", volume);
            gameObject.GetComponent<BoxCollider>().enabled = false;
            for (int i = 0; i < GlobalObject.Instance.letterState.Count; i++)
                GlobalObject.Instance.letterState[i] = false;

            StartCoroutine(coFadeOut());
            return true;
        }
        return false;
    }

    public bool doMarkerIfNeeded(Vector3 touchPos)
    {
        if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch(gameObject, touchPos))
        {
            GlobalObject.Instance.PlayEffect("Bonus", volume);
            gameObject.GetComponent<BoxCollider>().enabled = false;
            for (int i = 0; i < GlobalObject.Instance.markerState.Count; i++)
                GlobalObject.Instance.markerState[i] = false;

            StartCoroutine(coFadeOut());
            return true;
        }
        return false;
    }

    public bool doUmbrellaIfNeeded(Vector3 touchPos)
    {
        if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch(gameObject, touchPos))
        {
            GlobalObject.Instance.PlayEffect("Bonus", volume);
            gameObject.GetComponent<BoxCollider>().enabled = false;
            // Clearing umbrellaState lets a RainSnow level load instead of being skipped along
            // with the two entries after it.
            for (int i = 0; i < GlobalObject.Instance.umbrellaState.Count; i++)
                GlobalObject.Instance.umbrellaState[i] = false;

            StartCoroutine(coFadeOut());
            return true;
        }
        return false;
    }

    public bool doWatchIfNeeded(Vector3 touchPos)
    {
        if (gameObject.activeSelf && GlobalObject.Object3DHitByTouch(gameObject, touchPos))
        {
            GlobalObject.Instance.PlayEffect("Bonus", volume);
            gameObject.GetComponent<BoxCollider>().enabled = false;
            // watchState gates the Run level in the same way.
            for (int i = 0; i < GlobalObject.Instance.watchState.Count; i++)
                GlobalObject.Instance.watchState[i] = false;

            StartCoroutine(coFadeOut());
            return true;
        }
        return false;
    }
}
