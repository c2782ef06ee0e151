using UnityEngine;

/// <summary>
/// Activates all children and marks exactly one at random as selected.
/// </summary>
public class RandomActive : MonoBehaviour {

	void Start () {
		// With no children the loop never runs, so no message is sent.
		int childCount = gameObject.transform.childCount;

		// activate every child and tell each one whether it is the randomly selected one
		int pos = Random.Range (0, childCount);
		for(int i=0;i<childCount;i++) {
			GameObject g = gameObject.transform.GetChild(i).gameObject;
			g.SetActive(true);
			
			if(i == pos) {
				// SendMessage requires a receiver by default. Every child needs an
				// OnSelected(bool) method, or Unity logs an error.
				g.SendMessage("OnSelected", true);
			} else {
				g.SendMessage("OnSelected", false);
			}
		}
	}
}
