/*
 * Shows one of two drawings and a tutorial prompt, and handles taps that reach the scene. Start
 * picks the drawing once and stores it in slot 0 of GlobalObject's drawState, so a later Start
 * reuses it while the slot holds a value other than -1; it then sets up the localized tutorial
 * text and the Animator parameters. Update turns a fresh tap into a counted tap followed by either
 * a secret item action or a shake. There is no timer or win here.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawDrag : MonoBehaviour
{
    [SerializeField] private GameObject _maker;
    [SerializeField] private GameObject _canvas;
    [SerializeField] private GameObject _tutorialText;
    [SerializeField] private GameObject _tutorialOff;
    // Use this for initialization
    void Start()
    {
        // -1 marks an unchosen slot; a coin flip makes it 0 or 1.
        if (GlobalObject.Instance.drawState[0] == -1) {
            if (UnityEngine.Random.value < 0.5f)
                GlobalObject.Instance.drawState[0] = 0;
            else
                GlobalObject.Instance.drawState[0] = 1;
        }
        
        // The text comes from the current language under the key Tutorial.Text1, whether or not
        // the tutorial is on.
        _tutorialText.GetComponent<Text>().text = GlobalObject.Instance.currentLanguageInstance.GetTextValue("Tutorial.Text1");
        // tutorialOn decides which of the two objects is visible and sets the Animator's
        // TutorialOn flag to match.
        if (GlobalObject.Instance.tutorialOn) {
            _tutorialText.SetActive (true);
            _tutorialOff.SetActive (false);
            gameObject.GetComponent<Animator> ().SetBool ("TutorialOn", true);

        } else {
            _tutorialText.SetActive (false);
            _tutorialOff.SetActive (true);
            gameObject.GetComponent<Animator> ().SetBool ("TutorialOn", false);
        }
        // DrawId selects the drawing variant in the Animator.
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[0]);
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 mousePos = Vector3.zero;
        bool isMouseDown = false;
        // iPhonePlayer is read through touches like Android; other platforms, including the
        // editor, read the left mouse button.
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
            // A tap that the secret item check accepts is consumed; any other tap shakes.
            if (SecretItem.checkAndApply(gameObject, mousePos))
                return;
            
            GlobalObject.Instance.shake(gameObject);
        }
    }
}
