using UnityEngine;
using SpitfireApi;

public class CustomerServiceEmailManager : ZalviZo.Singleton<CustomerServiceEmailManager>
{
	#region Variables
	[SerializeField] private string m_customerServiceEmail;
	[SerializeField] private string m_subjectText;
	[SerializeField] private string m_bodyText;

	[SerializeField] private string m_feedbackSubjectText;
	[SerializeField] private string m_feedbackBodyText;
	#endregion

	#region Public Methods
	/// <summary>
	/// Opens the device mail client. isFeedback selects the feedback subject and body texts instead
	/// of the support ones.
	/// </summary>
	private void CreateSupportEmail(bool isFeedback)
	{
		// get the customer service email
		string emailAddress = m_customerServiceEmail;

		// add user and device info to the body
		string userInfo = string.Format( "U: {0} | C: {1}\n D: {2} | OS: {3}\n\n",
			Spitfire.Instance.QueueExecutor.UserId,
			CoinManager.Instance.CoinBalance,
			SystemInfo.deviceModel,
			SystemInfo.operatingSystem);

		// add the generic subject text, if any, and the generic body and escape the strings as necessary
		string escapedSubject = string.Empty;
		string escapedBody = string.Empty;

		if ( isFeedback )
		{
			// escape the strings with valid url characters
			escapedSubject = EscapeString( m_feedbackSubjectText );
			// Player info goes before the body text and is escaped with it, so its newlines
			// survive in the URL.
			escapedBody = EscapeString( userInfo + m_feedbackBodyText );
		}
		else {
			// escape the strings with valid url characters
			escapedSubject = EscapeString( m_subjectText );
			escapedBody = EscapeString( userInfo + m_bodyText );
		}



		// create the mailto call
		Application.OpenURL( "mailto:" + emailAddress + "?subject=" + escapedSubject + "&body=" + escapedBody );
	}

	// wrapper to load from the settings menu
	public void CreateSupportEmailFromSettingsMenu()
	{
		CreateSupportEmail( false );
	}

	// wrapper to load from the rate game popup
	public void CreateSupportEmailFromRateGamePopup()
	{
		CreateSupportEmail( true );
	}

	public string EscapeString( string s )
	{
		// EscapeURL turns spaces into '+', which mail clients show literally. For example, "Hi
		// there" becomes "Hi+there" and then "Hi%20there". A literal '+' is already encoded as
		// %2B, so it is not touched.
		return WWW.EscapeURL( s ).Replace( "+", "%20" );
	}
	#endregion
}
