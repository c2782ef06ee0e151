/*
 * One entry in the More carousel, which opens its url when a press both starts and ends on its own
 * collider. Update reads touch 0 or the left mouse button. The press arms isTouched through a
 * raycast, and the release checks the arm and raycasts again before playing a sound and calling
 * OpenUrl. MoreScene clears isTouched on every item when the carousel moves, so a swipe that ends
 * on an item does not open it.
 */
using UnityEngine;

public class MoreItem : MonoBehaviour {

    public SpriteRenderer image;
    public string status;
    public string url;
    public string sName;
    public TextMesh title;
    public TextMesh script;
    /// <summary>
    /// This is the arm flag between press and release. The carousel resets it from outside when it
    /// scrolls.
    /// </summary>
    public bool isTouched;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 touchPos = Vector3.zero;
        if (Application.platform == RuntimePlatform.IPhonePlayer|| Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    touchPos = Input.touches[0].position;
                    // This is overwritten at once by OnTouchBegan with the raycast result.
                    isTouched = true;
                    OnTouchBegan(touchPos);
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    touchPos = Input.touches[0].position;
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    touchPos = Input.touches[0].position;
                    OnTouchEnded(touchPos);
                }
            }
        } else {
            if (Input.GetMouseButtonDown(0))
            {
                touchPos = Input.mousePosition;
                isTouched = true;
                OnTouchBegan(touchPos);
            }
            else if (Input.GetMouseButton(0))
            {
                touchPos = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                touchPos = Input.mousePosition;
                OnTouchEnded(touchPos);
            }
        }
    }

    /// <summary>
    /// A press counts for this entry only where it raycasts onto this object itself.
    /// </summary>
    public void OnTouchBegan(Vector3 touchPos) {
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touchPos), Vector2.zero);
        // A zero-length ray at the world point returns the collider under the pointer, so presses
        // on other items leave this one disarmed.
        isTouched = hit.collider != null && this.gameObject == hit.collider.gameObject;
    }

    public void OnTouchEnded(Vector3 touchPos)
    {
        if (isTouched) {
            // Disarming before the check means one release can trigger at most one open.
            isTouched = false;

            bool hitDetected = false;
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touchPos), Vector2.zero);
            if (hit.collider != null)
            {
                Debug.Log("Hit: " + hit.collider.gameObject.name);
                if (this.gameObject == hit.collider.gameObject)
                    hitDetected = true;
                else
                    hitDetected = false;
            }
            if (hitDetected)
            {
                GlobalObject.Instance.PlayEffect("Pencil1", 0.5f);

                OpenUrl();
            }
        }
    }
    public void OpenUrl() {
        Application.OpenURL(url);
        // Storing "yes" under the entry's name marks it visited. MoreScene.GenerateId only
        // promotes entries whose stored value is "no".
        PlayerPrefs.SetString(sName, "yes");
    }
}
