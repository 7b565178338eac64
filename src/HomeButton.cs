/*
 * Wires a button so that each click opens the start screen through ScreenManager.
 */
using ZalviZo;
using UnityEngine;
using UnityEngine.UI;

public class HomeButton : MonoBehaviour {

    [SerializeField]
    private Button m_homeButton;

    private void Awake()
    {
        m_homeButton.onClick.AddListener(ScreenManager.Instance.ShowStartScreen);
    }

}
