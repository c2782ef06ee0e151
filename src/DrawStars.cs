/*
 * Shows one of three star drawings and sends taps to the monolog and HP bonus handlers, shaking
 * otherwise. Start keeps any choice already in slot 3 of GlobalObject's drawState, otherwise draws
 * one, then passes it to the Animator as DrawId. There is no timer or win condition; every
 * accepted tap raises the shared tap count shown by GameButtons.
 */
using UnityEngine;

public class DrawStars : MonoBehaviour {
    [SerializeField] private GameObject _canvas;

	// Use this for initialization
	void Start () {
        if (GlobalObject.Instance.drawState[3] == -1) {
            float value = UnityEngine.Random.value;
            // Uneven split: below 0.3 gives 0, below 0.6 gives 1, and the remaining 40% gives 2.
            if (value < 0.3f)
                GlobalObject.Instance.drawState[3] = 0;
            else if (value < 0.6f)
                GlobalObject.Instance.drawState[3] = 1;
            else
                GlobalObject.Instance.drawState[3] = 2;
        }
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[3]);
    }
	
	// Update is called once per frame
	void Update () {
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
        
        // Taps over UI or during a shake aren't counted at all.
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(UnityEngine.Input.touchCount > 0 ? UnityEngine.Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isMouseDown) {
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            // Monolog is tried before HP bonus, and the scene shakes only if both decline.
            if (GlobalObject.Instance.HandleMonologClick(gameObject, mousePos))
                return;
            if (GlobalObject.Instance.HandleHPBonusClick(gameObject, mousePos))
                return;
            
            GlobalObject.Instance.shake(gameObject);
        }
    }
}
