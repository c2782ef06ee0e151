using UnityEngine;

/// <summary>
/// Level script of "Bridge"; DefaultState calls it when the animator enters animStars.
/// </summary>
public class Bridge : MonoBehaviour {

    /// <summary>
    /// Shows the stars drawn in DrawStars, the variant kept in drawState slot 3, as HintStars does.
    /// </summary>
    public void OnEnterStarsState () {
        gameObject.GetComponent<Animator>().SetInteger("DrawId", GlobalObject.Instance.drawState[3]);
    }
}
