/*
 * Holds an inspector-assigned array of Set components, empty by default.
 */
#define VERBOSE

using UnityEngine;

namespace norletia.unity.x
{
public class Scene : MonoBehaviour
{
    public Set[] sets = new Set[0];
}
}
