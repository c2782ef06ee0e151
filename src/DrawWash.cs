/*
 * Shows one of six wash drawings and sends taps to the monolog, HP bonus and secret item handlers
 * in that order, shaking when none of them takes the tap. Start stores the variant in slot 4 of
 * GlobalObject's drawState the first time and reuses it after that. Update counts each accepted
 * tap on the canvas GameButtons.
 */
using UnityEngine;

public class DrawWash : MonoBehaviour
{
    [SerializeField] private GameObject _canvas;
    // Use this for initialization
    void Start()
    {
        if (GlobalObject.Instance.drawState[4] == -1) {
            // The upper bound is excluded, giving variants 0 to 5, each about one in six.
            int index = Random.Range(0, 6);
            GlobalObject.Instance.drawState[4] = index;
        }
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[4]);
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
        
        // UI taps, taps during a shake and frames without a new press skip all handling, including
        // the tap count.
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(UnityEngine.Input.touchCount > 0 ? UnityEngine.Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isMouseDown) {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (GlobalObject.Instance.HandleMonologClick(gameObject, mousePos))
                return;
            if (GlobalObject.Instance.HandleHPBonusClick(gameObject, mousePos))
                return;
            if (GlobalObject.Instance.HandleSecretItemClick(gameObject, mousePos))
                return;

            // Reached only when every handler declined.
            GlobalObject.Instance.shake(gameObject);
        }
    }
}
