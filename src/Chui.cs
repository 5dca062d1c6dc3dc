/*
 * Des destroys this object along with whatever Target references.
 */
using UnityEngine;

public class Chui : MonoBehaviour {
    public GameObject Target;

    public void Des() {
        Destroy(gameObject);
        Destroy(Target);
    }
}
