/*
 * Shows one of two hand drawings and answers taps with an HP bonus or a shake. Start picks the
 * variant once into slot 6 of GlobalObject's drawState, leaving an existing choice alone, and
 * passes it to the Animator as DrawId. Update counts each fresh tap that misses UI and then tries
 * the HP bonus before shaking.
 */
using UnityEngine;

public class DrawHands : MonoBehaviour
{
    [SerializeField] private GameObject _canvas;
    // Use this for initialization
    void Start()
    {
        if (GlobalObject.Instance.drawState[6] == -1) {
            // Integer Random.Range excludes 2, so the variant is 0 or 1.
            int index = Random.Range(0, 2);
            GlobalObject.Instance.drawState[6] = index;
        }
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[6]);
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 mousePos = Vector3.zero;
        bool isMouseDown = false;
        // Mobile reads only the first touch on the frame it begins; other platforms read the left
        // mouse press.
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
        
        // The -1 fingerId makes the UI check use the mouse pointer when there are no touches.
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(UnityEngine.Input.touchCount > 0 ? UnityEngine.Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isMouseDown) {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);

            // If the HP bonus handler doesn't take the tap, the scene shakes.
            if (GlobalObject.Instance.HandleHPBonusClick(gameObject, mousePos))
                return;
            GlobalObject.Instance.shake(gameObject);
        }
    }
}
