using UnityEngine;
using UnityEngine.UI;
using ZalviZo;

/// <summary>
/// This class sits on the Coins Button and is purely responsible for switching the Shop On And off
/// </summary>
public class CoinsButton : MonoBehaviour
{
	#region PrivateVariables
    [SerializeField]
    Button m_shopButton;
    #endregion

    #region PublicVariables
    #endregion

    #region PrivateMethods
    private void Awake()
	{
		m_shopButton.onClick.AddListener(SwitchShopState);
	}

	private void SwitchShopState()
	{
        // Closing is always allowed; opening needs at least one loaded coin pack, otherwise the
        // click does nothing.
        if (ScreenManager.Instance.ShopActive())
        {
            ScreenManager.Instance.HideShopScreen();
        }
        else if (IAPManager.Instance.CoinPacks != null && IAPManager.Instance.CoinPacks.Count > 0)
        {
            ScreenManager.Instance.ShowShopScreen();
        }
	}
    #endregion
}
