/*
 * Runs a one- or two-button dialog: Start wires OK, and Cancel when it is present, so that a click
 * reports the pressed button to closedDelegate and then destroys the box at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MessageBox : MonoBehaviour {

    public Button btnOK;
    public Button btnCancel;
    public Text textMessage;
    public Text textOK;
    public Text textCancel;
    private UnityEngine.Events.UnityAction closedAction;
    public delegate void OnClosed(MessageBox msgbox, Button button);
    public OnClosed closedDelegate = null;
    public string name;
    // Use this for initialization
    void Start()
    {
        // The callback runs before DestroyImmediate, so the receiver can still read the box; with
        // a null delegate the click just closes it.
        closedAction = (() =>
        {
            if (closedDelegate != null)
            {
                closedDelegate(this, btnOK);
            }
            DestroyImmediate(gameObject);
        });
        btnOK.onClick.AddListener(closedAction);

        if (btnCancel != null)
        {
            // Reassigning the field does not detach the OK listener, which already holds its own
            // delegate.
            closedAction = (() =>
            {
                if (closedDelegate != null)
                {
                    closedDelegate(this, btnCancel);
                }
                DestroyImmediate(gameObject);
            });
            btnCancel.onClick.AddListener(closedAction);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
