/*
 * Unity component, running in edit mode too, whose public field picks Text or TextMesh.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

[ExecuteAlways]
public class TextController : MonoBehaviour
{
    public enum eType
    {
        Text,
        TextMesh
    }

    public eType type;

    void Awake()
    {
    }
}
