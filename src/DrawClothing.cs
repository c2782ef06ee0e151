/*
 * Shows one of four clothing drawings, chosen once and kept in GlobalObject.drawState[5], and
 * routes taps to the global HP-bonus and monolog handlers. It has no timer and no win condition; a
 * tap that neither handler consumes shakes the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DrawClothing : MonoBehaviour {

    [SerializeField]
    private GameObject _canvas;

    // Use this for initialization
    void Start () {
        // init id
        if (GlobalObject.Instance.drawState[5] == -1)
        {
            // -1 marks that no drawing has been chosen yet; the index 0..3 is stored, so later
            // Starts reuse the same drawing while the stored value stays.
            int textureId = Random.Range(0,4);
            GlobalObject.Instance.drawState[5] = textureId;
        }
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[5]);
    }
	
	// Update is called once per frame
	void Update () {
        // TEST: TOUCH ME
        Vector3 tapPos = Vector3.zero;
        bool isTap = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                tapPos = Input.touches[0].position;
                isTap = true;
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                tapPos = Input.mousePosition;
                isTap = true;
            }
        }

        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) && !GlobalObject.Instance.isShaking && isTap == true)
        { // 如果按下的是画面上的 UIs，則先不處理遊戲邏輯
            _canvas.GetComponent<GameButtons>().UpdateTap(++GlobalObject.Instance.tap);
            if (GlobalObject.Instance.HandleHPBonusClick(gameObject, tapPos))
            {
                return;
            }
            // Reached only when the HP-bonus handler did not take the tap, so a tap where both
            // could apply goes to the HP bonus.
            if (GlobalObject.Instance.HandleMonologClick(gameObject, tapPos))
            {
                return;
            }

            GlobalObject.Instance.shake(this.gameObject);
        }
    }
}
