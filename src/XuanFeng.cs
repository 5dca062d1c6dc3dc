using UnityEngine;

public class XuanFeng : MonoBehaviour
{
    private UI_Game m_uigame;

    // Use this for initialization
    void Start()
    {
        // Requires an object named "UI_Game" with a UI_Game component, or Start throws.
        m_uigame = GameObject.Find("UI_Game").GetComponent<UI_Game>();
    }

    // Update is called once per frame
    void Update()
    {

    }






}
