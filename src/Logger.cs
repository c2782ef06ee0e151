/*
 * Empty MonoBehaviour component; it adds no fields, methods or behavior.
 */
using UnityEngine;

public class Logger : MonoBehaviour
{
}
