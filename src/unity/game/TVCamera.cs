/*
 * Camera identified by an integer ID. Equality and the hash code use ID alone, so two cameras with
 * the same ID count as equal.
 */
using UnityEngine;

namespace norletia.unity.game {
public class TVCamera : MonoBehaviour {
    
    public int ID;

    public TVCamera() {

    }

    public TVCamera(int ID) {
        this.ID = ID;
    }
 
    public override bool Equals(object o) {
        if (o == null) {
            return false;
        }
        TVCamera that = o as TVCamera;
        if (that != null) {
            return this.ID == that.ID;
        }
        return false;
    }

    public override int GetHashCode() {
        return ID;
    }

}

}
