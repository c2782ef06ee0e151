using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;


public class score : MonoBehaviour
{
    [SerializeField] GameObject _text;

    // Start is called before the first frame update
    void Start()
    {
        // Shows zero until the game reports a score; _text must carry a Text component.
        _text.GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Score") + " : " + 0;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Label is looked up again, following language changes.
    /// </summary>
    public void UpdateScore(int score)
    {
        _text.GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Score") + " : " + score;
    }
}
