using UnityEngine;

public class Test : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Integer Random.Range excludes max, but when min equals max it returns min, so each call
        // here always logs its one bound.
        Debug.Log("Random.Range(1,1)" + Random.Range(1, 1).ToString());
        Debug.Log("Random.Range(2,2)" + Random.Range(2, 2).ToString());
        Debug.Log("Random.Range(3,3)" + Random.Range(3, 3).ToString());
        Debug.Log("Random.Range(1,2)" + Random.Range(1, 1).ToString());
        Debug.Log("Random.Range(2,3)" + Random.Range(2, 2).ToString());
        Debug.Log("Random.Range(3,4)" + Random.Range(3, 3).ToString());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
