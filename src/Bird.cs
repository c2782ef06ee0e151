using UnityEngine;

/// <summary>
/// Bird prefab of SceneCity; a tap sets isTouched, which ends the bird's flight.
/// </summary>
public class Bird : MonoBehaviour {

    public bool isTouched;
}
