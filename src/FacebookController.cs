using UnityEngine;
using Facebook.Unity;

public class FacebookController : MonoBehaviour
{
    private bool m_isInitialised = false;

    // Start is called before the first frame update
    void Start()
    {
        m_isInitialised = false;
        // ActivateApp is called only inside the init callback, because the SDK must finish
        // initialising first.
        FB.Init(() =>
        {
            m_isInitialised = true;
            FB.ActivateApp();
        });
    }
}
