/*
 * Declares an empty FacebookManager singleton and a component that, every frame, hides the
 * logged-in and logging-in objects and shows the logged-out one without reading any login state.
 */
using UnityEngine;
using ZalviZo;

namespace ZalviZo{
	public class FacebookManager : Singleton<FacebookManager>{

	}
}

public class FacebookStateSelection : MonoBehaviour {
  [SerializeField] private GameObject m_showIfLoggedIn;
  [SerializeField] private GameObject m_showIfLoggedOut;
  [SerializeField] private GameObject m_showIfLoggingIn;
 
  void Update () {
    if (m_showIfLoggedIn != null)
      m_showIfLoggedIn.SetActive(false);
   
    if (m_showIfLoggingIn != null)
      m_showIfLoggingIn.SetActive(false);
    
    if (m_showIfLoggedOut != null)
      m_showIfLoggedOut.SetActive(true);
  }
}
