using System.Collections.Generic;
using ZalviZo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one UIScreen for each ScreenTypes value and shows one of the start, game and level
/// complete screens at a time. The popup and shop screens open over the shown screen. The game
/// starts on the start screen, whose play button loads the next level.
/// </summary>
public class ScreenManager : Singleton<ScreenManager>
{
    [SerializeField]
    private List<UIScreen> m_screens;

    [SerializeField]
    private Button m_playButton;

    /// <summary>
    /// Height kept free at the bottom of the shown screens while the banner is shown; an ironSource
    /// BANNER is 50 high.
    /// </summary>
    [SerializeField]
    private float m_bannerHeight = 50.0f;

    private void Awake()
    {
        m_playButton.onClick.AddListener(PlayButtonClick);
    }

    private void Start()
    {
        ShowStartScreen();
    }

    private void PlayButtonClick()
    {
        BoardProgressManager.Instance.LoadNextLevel();
    }

    public void ShowStartScreen()
    {
        ShowScreen(ScreenTypes.StartScreen);
    }

    public void ShowInGameScreen()
    {
        ShowScreen(ScreenTypes.GameScreen);
    }

    /// <summary>
    /// The callback runs once the screen has faded in.
    /// </summary>
    public void ShowLevelCompleteScreen(UIScreen.FadeCallback callback = null)
    {
        ShowScreen(ScreenTypes.LevelCompleteScreen, callback);
    }

    /// <summary>
    /// The popup is opened before its screen is shown, so the banner space goes to that popup.
    /// </summary>
    public void ShowPopupScreen(PopupType popupType)
    {
        PopupScreen popupScreen = (PopupScreen)GetScreen(ScreenTypes.PopupScreen);
        popupScreen.OpenPopup(popupType);
        popupScreen.gameObject.SetActive(true);
        popupScreen.FadeScreenIn();
    }

    public void HidePopupScreen()
    {
        PopupScreen popupScreen = (PopupScreen)GetScreen(ScreenTypes.PopupScreen);
        popupScreen.ClosePopup();
        popupScreen.gameObject.SetActive(false);
    }

    public void ShowShopScreen()
    {
        UIScreen shopScreen = GetScreen(ScreenTypes.ShopScreen);
        shopScreen.gameObject.SetActive(true);
        shopScreen.FadeScreenIn();
        AnalyticsInterface.Instance.OnShopOpen();
    }

    public void HideShopScreen()
    {
        GetScreen(ScreenTypes.ShopScreen).gameObject.SetActive(false);
    }

    public bool ShopActive()
    {
        return GetScreen(ScreenTypes.ShopScreen).gameObject.activeSelf;
    }

    /// <summary>
    /// Keeps the banner's height free at the bottom of every shown screen, or gives it back.
    /// </summary>
    public void ShowBanner(bool show)
    {
        foreach (UIScreen screen in m_screens)
        {
            if (screen.gameObject.activeSelf)
            {
                Vector2 offsetMin = screen.BannerScaleTransform.offsetMin;
                offsetMin.y = show ? m_bannerHeight : 0.0f;
                screen.BannerScaleTransform.offsetMin = offsetMin;
            }
        }
    }

    /// <summary>
    /// Hides every other screen, popups and shop included, then shows and fades in this one.
    /// </summary>
    private void ShowScreen(ScreenTypes screenType, UIScreen.FadeCallback callback = null)
    {
        foreach (UIScreen screen in m_screens)
        {
            if (screen.ScreenType != screenType)
            {
                screen.gameObject.SetActive(false);
            }
        }

        UIScreen shownScreen = GetScreen(screenType);
        shownScreen.gameObject.SetActive(true);
        shownScreen.FadeScreenIn(callback);
    }

    private UIScreen GetScreen(ScreenTypes screenType)
    {
        return m_screens.Find(s => s.ScreenType == screenType);
    }
}
