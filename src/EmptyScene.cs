/*
 * Counts taps in a scene with no puzzle: each new touch on a phone, or left click elsewhere, that
 * lands outside the UI while no shake is running raises the global tap counter, shows it through
 * GameButtons and shakes this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EmptyScene : MonoBehaviour
{
    [SerializeField]
    private GameObject _canvas;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 hitPos = Vector3.zero;
        bool fTouch = false;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    hitPos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y);

                    fTouch = true;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                hitPos = Input.mousePosition;

                fTouch = true;
            }
        }

        // A fingerId of -1 asks the event system about the mouse pointer; when a touch is present,
        // the first finger's id is used instead.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1)
            && !GlobalObject.Instance.isShaking
            && fTouch == true)
        {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            GlobalObject.Instance.shake(gameObject);
        }
    }
}
