/*
 * Wires two UI buttons to the MagCenter library. One opens the terms-of-service page. The other
 * opens data management for the current Spitfire user ID in US English. Listeners are added in
 * Awake, so both buttons must be assigned before the object wakes.
 */
using MagCenterTool;
using ZalviZo;
using PicnicFonts;
using SpitfireApi;
using UnityEngine;
using UnityEngine.UI;

public class MAGServices : MonoBehaviour
{
    // Magcenter UI Buttons
    [SerializeField] private Button m_termsOfServiceButton;
    [SerializeField] private Button m_dataManagementButton;

    private void Awake()
    {
        m_termsOfServiceButton.onClick.AddListener(ShowTermsOfService);
        m_dataManagementButton.onClick.AddListener(ShowDataManagement);
    }

    // Click Methods
    private void ShowTermsOfService()
    {
        MagCenter.TermsOfService.OpenTermsPageUrl();
    }

    private void ShowDataManagement()
    {
        MagCenter.DataManagement.Open(Spitfire.Instance.QueueExecutor.UserId, Language.EN_US, null);
    }
}
