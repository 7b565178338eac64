using UnityEngine;
using UnityEngine.UI;

// this class just acts as a helper class on game objects for defining buttons functionality in the inspector
public class CustomerServiceEmailButton : MonoBehaviour
{
	#region Variables
	[SerializeField] private  Button m_button;
	#endregion

	#region Startup
	/// <summary>
	/// m_button must be assigned in the inspector, or this throws.
	/// </summary>
	private void Awake() {
		m_button.onClick.AddListener( OnClick );
	}
	#endregion

	#region Listeners
	/// <summary>
	/// Opens the non-feedback support email.
	/// </summary>
	private void OnClick() {
		CustomerServiceEmailManager.Instance.CreateSupportEmailFromSettingsMenu();
	}
	#endregion
}
