/*
 * While the UIToggle is on, turns the object clockwise by speed degrees every frame, so the rate
 * follows the frame rate.
 */
using UnityEngine;

public class ButtonRotation : MonoBehaviour {
    public float speed;
    UIToggle m_toggle;
    void Start() {
        m_toggle = GetComponent<UIToggle>();
    }

    // Update is called once per frame
    void Update() {
        if (m_toggle.value) {
            transform.Rotate(Vector3.back * speed);

        }
    }
}
