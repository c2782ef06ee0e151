/*
 * Shows one of three rain drawings and passes taps to the shared handlers. Start fills slot 1 of
 * GlobalObject's drawState if it still holds -1 and feeds the value to the Animator as DrawId. On
 * each fresh tap that is not over UI and not during a shake, Update raises the tap count, then
 * offers the tap to the HP bonus, secret item and monolog handlers in that order, shaking if none
 * takes it.
 */
using UnityEngine;

public class DrawRain : MonoBehaviour
{
    [SerializeField] private GameObject _canvas;

    // Use this for initialization
    void Start()
    {
        if (GlobalObject.Instance.drawState[1] == -1) {
            float value = UnityEngine.Random.value;
            // The thresholds split the draw into thirds: 0.2 gives 0, 0.5 gives 1 and 0.8 gives 2.
            if (value < 0.33f)
                GlobalObject.Instance.drawState[1] = 0;
            else if (value < 0.66f)
                GlobalObject.Instance.drawState[1] = 1;
            else
                GlobalObject.Instance.drawState[1] = 2;
        }
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[1]);
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 mousePos = Vector3.zero;
        bool isMouseDown = false;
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
        
        // Only a new press counts; holding a touch or button does nothing further.
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(UnityEngine.Input.touchCount > 0 ? UnityEngine.Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isMouseDown) {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            // The first handler that accepts the tap ends this frame's handling, so where two
            // overlap, the HP bonus gets the tap.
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
