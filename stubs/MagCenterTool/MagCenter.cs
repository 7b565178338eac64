// Stand-in for the MagCenter tool: opens the terms-of-service and data-management pages through
// Application.OpenURL. The addresses are placeholders on the reserved .invalid domain.
using System;
using PicnicFonts;
using UnityEngine;

namespace MagCenterTool
{
    public static class MagCenter
    {
        public static class TermsOfService
        {
            public static void OpenTermsPageUrl()
            {
                Application.OpenURL("https://magcenter.invalid/terms");
            }
        }

        public static class DataManagement
        {
            /// <summary>
            /// The page is for the given user in the given language; onClosed is not raised by the stand-in.
            /// </summary>
            public static void Open(string userId, Language language, Action onClosed)
            {
                Application.OpenURL(string.Format("https://magcenter.invalid/data-management?user={0}&language={1}", userId, language));
            }
        }
    }
}
