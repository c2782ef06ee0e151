/*
 * Shows one of three tunnel drawings and passes taps through the shared handlers. Start chooses
 * the variant for slot 2 of GlobalObject's drawState only while it is still -1, so a stored choice
 * is kept, and hands it to the Animator. Update accepts a fresh tap that isn't over UI or during a
 * shake, counts it, and tries HP bonus, secret item and monolog in turn before shaking.
 */
using UnityEngine;

public class DrawTunnel : MonoBehaviour
{
    [SerializeField] private GameObject _canvas;

    // Use this for initialization
    void Start()
    {
        if (GlobalObject.Instance.drawState[2] == -1) {
            float value = UnityEngine.Random.value;
            // A 30/30/40 split: 0.45 gives 1 and 0.7 gives 2.
            if (value < 0.3f)
                GlobalObject.Instance.drawState[2] = 0;
            else if (value < 0.6f)
                GlobalObject.Instance.drawState[2] = 1;
            else
                GlobalObject.Instance.drawState[2] = 2;
        }
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[2]);
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 mousePos = Vector3.zero;
        bool isMouseDown = false;
        // The position comes from the first touch on mobile and from the mouse elsewhere.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if (UnityEngine.Input.touchCount > 0) {
                if (UnityEngine.Input.GetTouch(0).phase == TouchPhase.Began) {
                    mousePos = UnityEngine.Input.touches[0].position;
                    isMouseDown = true;
                }
            }
        } else {
            if (UnityEngine.Input.GetMouseButtonDown(0)) {
                mousePos = UnityEngine.Input.mousePosition;
                isMouseDown = true;
            }
        }
        
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(UnityEngine.Input.touchCount > 0 ? UnityEngine.Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isMouseDown) {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            // Each handler returns true when it used the tap, which skips the rest.
            if (GlobalObject.Instance.HandleHPBonusClick(gameObject, mousePos))
                return;
            if (GlobalObject.Instance.HandleSecretItemClick(gameObject, mousePos))
                return;
            if (GlobalObject.Instance.HandleMonologClick(gameObject, mousePos))
                return;
            GlobalObject.Instance.shake(gameObject);
        }
    }
}
