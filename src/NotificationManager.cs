/*
 * Keeps a stored on/off flag for local notifications and schedules Android reminders through
 * EtceteraAndroid while the app is paused. Each scheduled notification id is added to a JSON list
 * in PlayerPrefs, so ClearAllNotifications can cancel those ids later, even in a new session.
 * Every pause and every resume clears that list first, so at most one batch of reminders is
 * pending. The permission popup is offered only while the flag is off and
 * m_canShowNotificationSystemMessage is set, which happens after an app version change or an
 * explicit disable.
 */
using Newtonsoft.Json;
using Prime31;
using System;
using System.Collections.Generic;
using ZalviZo;


public class NotificationManager : Singleton<NotificationManager>
{
	private bool m_enabledNotifications;

	private bool m_triedToEnableNotifications;

	private bool m_pausedToEnableNotifications;

	static string s_dialogPlayerPrefsKey = "NativeDialogWasShown";

	/// <summary>
	/// Held in memory only. It becomes true when OnEnable sees a new app version or when
	/// DisableNotifications runs, and nothing here sets it back to false.
	/// </summary>
	bool m_canShowNotificationSystemMessage = false;


    /// <summary>
    /// Compares the version saved by SaveGameManager with the running build. On a mismatch it
    /// stores the new version, so the prompt is allowed once per build: for example, stored "1.2"
    /// with running "1.3" allows it and stores "1.3".
    /// </summary>
    private void OnEnable()
    {
        if(SaveGameManager.Instance != null)
        {
            string savedBuildNumber = SaveGameManager.Instance.GetVersionNumber();
            string appVersionNumber = UnityEngine.Application.version;
            if (savedBuildNumber != appVersionNumber)
            {
                m_canShowNotificationSystemMessage = true;
                SaveGameManager.Instance.SetVersionNumber(appVersionNumber);
            }
        }
    }

	public void EnableNotifications()
	{
		m_triedToEnableNotifications = true;

		m_enabledNotifications = true;

		SetHasEnabledNotifications ();
	}

    /// <summary>
    /// Pending reminders are cancelled before 0 is stored, so none scheduled under the old setting
    /// can still fire.
    /// </summary>
    public void DisableNotifications()
    {
		m_triedToEnableNotifications = false;

		m_pausedToEnableNotifications = false;

		m_enabledNotifications = false;

		ClearAllNotifications ();

		SetDisabledNotifications ();

        m_canShowNotificationSystemMessage = true;
    }

	/// <summary>
	/// The result comes from the PlayerPrefs flag, not from m_enabledNotifications. A missing key
	/// reads as 0, so a fresh install reports false.
	/// </summary>
	public bool GetHasEnabledNotifications()
	{
		bool returnValue = m_enabledNotifications;

        returnValue = UnityEngine.PlayerPrefs.GetInt(s_dialogPlayerPrefsKey) == 1;

		return returnValue;
	}

	public void SetHasEnabledNotifications()
	{
        UnityEngine.PlayerPrefs.SetInt(s_dialogPlayerPrefsKey, 1);
        UnityEngine.PlayerPrefs.Save();
	}

    public void SetDisabledNotifications()
    {
        UnityEngine.PlayerPrefs.SetInt(s_dialogPlayerPrefsKey, 0);
        UnityEngine.PlayerPrefs.Save();
    }

	public bool CanAskForNotificationPermission()
	{
		return m_canShowNotificationSystemMessage;
	}

    public void ScheduleNotification(string notificationBody, string notificationTitle, DateTime notificationTime)
    {
        // The delay is in seconds, with one added before the cast to long drops the fraction. For
        // example, a time 23 hours ahead gives 82800 plus 1, so 82801.
        TimeSpan delay = notificationTime - DateTime.Now;
        AndroidNotificationConfiguration notificationConfig = new AndroidNotificationConfiguration((long)(delay.TotalSeconds + 1), notificationTitle, notificationBody, notificationBody);
        int androidNotificationId = EtceteraAndroid.scheduleNotification(notificationConfig);
        UnityEngine.Debug.LogFormat("Scheduling notification for: {0}", notificationTime);

        // The stored id list is read, extended and written back, so ids from earlier calls are
        // kept until ClearAllNotifications.
        List<int> androidNotificationsList = GetAndroidPendingNotificationIds();
        androidNotificationsList.Add(androidNotificationId);
        SetAndroidPendingNotificationIds(androidNotificationsList);
    }

    /// <summary>
    /// Returns an empty list when the key is absent or the stored JSON deserializes to null, so
    /// callers can always add to it or iterate it.
    /// </summary>
    private List<int> GetAndroidPendingNotificationIds()
    {
        List<int> pendingNotificationIds = null;
        if(UnityEngine.PlayerPrefs.HasKey("AndroidPendingNotifications"))
        {
            string notificationListJSON = UnityEngine.PlayerPrefs.GetString("AndroidPendingNotifications");
            pendingNotificationIds = JsonConvert.DeserializeObject<List<int>>(notificationListJSON);
        }
        if (pendingNotificationIds == null)
        {
            pendingNotificationIds = new List<int>();
        }
        return pendingNotificationIds;
    }

    private void SetAndroidPendingNotificationIds(List<int> androidNotificationsList)
    {
        string notificationListJSON = JsonConvert.SerializeObject(androidNotificationsList);
        UnityEngine.PlayerPrefs.SetString("AndroidPendingNotifications", notificationListJSON);
        UnityEngine.PlayerPrefs.Save();
    }

    public void ClearAllNotifications()
    {
        List<int> androidNotificationsList = GetAndroidPendingNotificationIds();
        UnityEngine.Debug.Log(string.Format("Clearing {0} notifications", androidNotificationsList.Count));
        foreach(int androidNotificationId in androidNotificationsList)
        {
            EtceteraAndroid.cancelNotification(androidNotificationId);
        }
        // Writing back the emptied list stops a later clear from cancelling the same ids again.
        androidNotificationsList.Clear();
        SetAndroidPendingNotificationIds(androidNotificationsList);
    }

    private void OnApplicationPause(bool pause)
    {
        UnityEngine.Debug.LogFormat("On application pause: {0}", pause);
        // Both branches clear first. On resume this stops reminders from firing during play; on
        // pause it makes the batch below replace an older batch rather than add to it.
        if (!pause)
        {
            ClearAllNotifications();
        }
        else
        {
            ClearAllNotifications();

            // Reminders are scheduled only when the stored flag is on and a non-empty clue word is
            // available.
            if (GetHasEnabledNotifications() && ClueHandler.Instance != null)
            {
                string clue = ClueHandler.Instance.GetCurrentWord();

                if (!string.IsNullOrEmpty(clue))
                {
                    int daysToScheduleNotifications = 3;
                    for (int i = 0; i < daysToScheduleNotifications; i++)
                    {
                        string title = "Come back!";

                        if(i == daysToScheduleNotifications - 1)
                        {
                            title = "We miss you!";
                        }

                        string body = string.Format("{0} is one of the words you’re searching for!", clue);

                        DateTime notificationTime = DateTime.Now;
                        // The offsets are 23 + 24·i hours, so 23, 47 and 71 hours from now for i =
                        // 0, 1 and 2. The last one uses the second title.
                        notificationTime = notificationTime.Add(TimeSpan.FromHours(23 + (i * 24)));

                        ScheduleNotification(body, title, notificationTime);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the EnableNotifications popup only when notifications are off and
    /// CanAskForNotificationPermission allows it; in every other case it only logs.
    /// </summary>
    public void TryAskForNotificationPermission()
	{
		if(!GetHasEnabledNotifications())
		{
            UnityEngine.Debug.Log("Notifications current disabled");
            if (CanAskForNotificationPermission())
            {
                UnityEngine.Debug.Log("Can ask for notification permission");
                ScreenManager.Instance.ShowPopupScreen(PopupType.EnableNotifications);
            }
            else
            {
                UnityEngine.Debug.Log("Couldn't ask for notification permission");
            }
        }
        else
        {
            UnityEngine.Debug.Log("Notifications already enabled!");
        }
	}
}
