/*
 * Fills in the level-complete panel each time it is enabled and advances the game when Continue is
 * pressed. On the final level it shows a game-complete message and a feedback prompt with no coin
 * reward. On other levels it shows the level number and the reward of the level-complete product.
 * Continue loads the next level once per showing of the panel, and after the final level it resets
 * progress first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCompleteScreen : MonoBehaviour {

    [SerializeField]
    private Button m_continueButton;

    [SerializeField]
    private Button m_doubleRewardButton;

    [SerializeField]
    private Text m_levelCompleteText;

    [SerializeField]
    private Text m_coinRewardText;

    [SerializeField]
    private Text m_completeText;

    [SerializeField]
    LevelCompleteAnimator m_animator;

    [SerializeField]
    private Button m_feedbackButton;

    [SerializeField]
    private Text m_feedbackText;

    [SerializeField]
    private GameObject m_coinObject;

    private bool m_lastLevel = false;

    private bool m_buttonPressed = false;

    private void Awake()
    {
        m_continueButton.onClick.AddListener(ContinueClick);
    }

    private void OnEnable()
    {
        m_buttonPressed = false;
        // The final level is found by comparing the current level number with the last one.
        int totalLevels = BoardProgressManager.Instance.GetLastLevelNumber();
        int levelNumber= BoardProgressManager.Instance.GetLevelNumber();
        if (levelNumber == totalLevels)
        {
            m_levelCompleteText.text = "Congratulations".ToUpper();
            m_coinRewardText.text = string.Empty;
            m_completeText.text = "Game Complete!".ToUpper();
            m_lastLevel = true;
            m_feedbackText.transform.parent.gameObject.SetActive(true);
            m_feedbackText.text = "We hope you enjoyed our game! If you have any feedback or suggestions we would love to hear them! Simply click the button below.";
            m_feedbackButton.gameObject.SetActive(true);
            m_coinObject.SetActive(false);

        }
        else
        {
            m_lastLevel = false;
            m_feedbackText.transform.parent.gameObject.SetActive(false);
            m_feedbackButton.gameObject.SetActive(false);
            m_levelCompleteText.text = string.Format("LEVEL {0}", BoardProgressManager.Instance.GetLevelNumber());
            // Reads the reward from IAPManager; with the baseline product this shows "+5 Coins".
            m_coinRewardText.text = string.Format("+{0} Coins", IAPManager.Instance.LevelCompleteProduct.walletAmount.amount);
            m_completeText.text = "Complete".ToUpper();
            m_coinObject.SetActive(true);
        }
    }

    private void ContinueClick()
    {
        // Blocks double taps; OnEnable clears the flag, so each showing allows one continue.
        if(!m_buttonPressed)
        {
            m_buttonPressed = true;
            if (m_lastLevel)
            {
                // The reset comes before LoadNextLevel, so the load works from the reset progress.
                BoardProgressManager.Instance.ResetProgress();
                BoardProgressManager.Instance.LoadNextLevel(true, true);
            }
            else
            {
                BoardProgressManager.Instance.LoadNextLevel(true, true);
            }
        }
    }
}
