/*
 * Empty marker component; Scene holds an array of these.
 */
#define VERBOSE

using UnityEngine;

namespace norletia.unity.x
{
public class Set : MonoBehaviour
{
}
}
