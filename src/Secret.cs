/*
 * Spawns one secret prefab as a child of this object, chosen through GlobalObject.secretIdList,
 * and gives it this sprite's sorting order and color.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Secret : MonoBehaviour {

    [SerializeField]
    public List<GameObject> prefabSecretList;
    public int currentSecretId;

    // Use this for initialization
    void Start () {
        // Two-step lookup: currentSecretId indexes secretIdList, whose value indexes
        // prefabSecretList; e.g. id 2 with the list [4, 0, 1] picks prefab 1.
        int secretId = GlobalObject.Instance.secretIdList[currentSecretId];
        GameObject secret = Instantiate(prefabSecretList[secretId], Vector3.zero, Quaternion.identity);
        // After parenting, the local transform is reset so the child sits exactly on this object
        // at its scale.
        secret.transform.parent = gameObject.transform;
        secret.transform.localScale = Vector3.one;
        secret.transform.localPosition = Vector3.zero;
        secret.transform.localRotation = Quaternion.identity;
        secret.GetComponent<SpriteRenderer>().sortingOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
        secret.GetComponent<SpriteRenderer>().color = gameObject.GetComponent<SpriteRenderer>().color;
    }

}
