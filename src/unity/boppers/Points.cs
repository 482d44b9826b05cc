/*
 * Holds one integer score in a UnityEngine.Object subclass, set by the constructor.
 */
using norletia.unity.boppers;
using UnityEngine;

namespace norletia.unity.boppers
{
    public class Points : Object
    {
        public int value;
        public Points ( int value )
        {
            this.value = value;
        }
    }
}
