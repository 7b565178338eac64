/*
 * Loads the level whose number is typed into a text field when the button is pressed. Empty or
 * non-numeric text does nothing.
 */
using ZalviZo;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour
{
	[SerializeField] private Text m_levelNumberText;
	[SerializeField] private Button m_updateLevel;

	private void Awake()
	{
		m_updateLevel.onClick.AddListener(UpdateLevel);
	}

	private void UpdateLevel()
	{
		if (!string.IsNullOrEmpty(m_levelNumberText.text))
		{
			int loadLevel;
			if (int.TryParse(m_levelNumberText.text, out loadLevel))
			{
				BoardProgressManager.Instance.LoadLevel(loadLevel);
			}
		}
	}
}
