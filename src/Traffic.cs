/*
 * Holds two traffic helpers. TrafficUV scrolls a half-transparent mesh texture sideways, and
 * Traffic gives two cars random grey shades and starts its Animator after a random pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrafficUV : MonoBehaviour {
    // Use this for initialization
    [SerializeField]
    private float speed = 1;

    void Start () {
        GetComponent<MeshRenderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
    }
    
    // Update is called once per frame
    void Update () {
        float d = speed * Time.deltaTime;
        // The offset's x grows by speed per second; with speed 1 it passes 5 after about 5 s and
        // snaps back to zero.
        GetComponent<MeshRenderer>().material.mainTextureOffset += new Vector2(d, 0);
        if (GetComponent<MeshRenderer>().material.mainTextureOffset.x > 5)
        {
            GetComponent<MeshRenderer>().material.mainTextureOffset = Vector2.zero;
        }
    }
}

public class Traffic : MonoBehaviour {
    [SerializeField]
    private GameObject _car0;
    [SerializeField]
    private GameObject _car1;

    void Start () {
        float shade0 = Random.value;
        _car0.GetComponent<SpriteRenderer>().color = new Color(shade0, shade0, shade0, 1.0f);
        float shade1 = Random.value;
        _car1.GetComponent<SpriteRenderer>().color = new Color(shade1, shade1, shade1, 1.0f);
        StartCoroutine(CoTraffic());
    }

    void Update () {
    }

    IEnumerator CoTraffic()
    {
        float t = Random.value;
        // Maps t in 0..1 to a pause from 9 s (t = 0) down to 0.1 s (t = 1); t = 0.5 gives 4.55 s.
        t = t * 0.1f + (1 - t) * 9.0f;
        gameObject.GetComponent<Animator>().enabled = false;
        yield return new WaitForSeconds(t);
        gameObject.GetComponent<Animator>().enabled = true;
    }
}
