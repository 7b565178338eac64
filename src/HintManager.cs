/*
 * Spends coins, or a watched rewarded video, on a hint that reveals one more clue letter inside a
 * shrink, particle and expand animation. A button click asks IAPManager to buy the hint, then runs
 * the animation coroutine, which reveals the letter partway through. Ad events set two flags that
 * must both be true, in either order, before a free hint plays, and each newly loaded ad clears
 * them. Every path shares m_animRoutine: while it is non-null an animation is running and taps are
 * ignored.
 */
using SpitfireApi;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HintManager : MonoBehaviour
{
    [SerializeField]
    private int m_hintCost = 10;
    [SerializeField]
    private Button m_hintButton;

    [SerializeField]
    private Animation m_hintAnim;

    [SerializeField]
    private AnimationClip m_hintAnimShrink;

    [SerializeField]
    private AnimationClip m_hintAnimExpand;

    [SerializeField]
    private AnimationClip m_hintParticles;
    /// <summary>
    /// Holds the running animation coroutine; the end of PlayHintAnim(Action) clears it so the next
    /// tap can start another.
    /// </summary>
    private IEnumerator m_animRoutine = null;

    /// <summary>
    /// The reward event and the close event can arrive in either order, so each handler sets its
    /// own flag and only the second one starts the free hint.
    /// </summary>
    private bool m_rewardedVideoClosed = false;

    private bool m_rewardedVideoCompleted = false;

    private void Awake()
    {
        m_hintButton.onClick.AddListener(HintButtonClick);
        AdManager.Instance.OnRewardedVideoReceivedReward += AllowHintAfterAdClose;
        AdManager.Instance.OnRewardedVideoDismissed += DoHintAfterAdClose;
        // Clearing both flags on each ad load keeps a flag left from an earlier ad from counting
        // toward the next one.
        AdManager.Instance.OnRewardedVideoLoaded += delegate
        {
            m_rewardedVideoClosed = false;
            m_rewardedVideoCompleted = false;
        };
    }

    private void OnDisable()
    {
        // Disabling stops the hint animation, so it no longer holds back the hint button.
        m_animRoutine = null;
    }

    private void HintButtonClick()
    {
        // A tap while a hint animation runs is ignored, so a paid letter is never dropped.
        if (m_animRoutine == null && !ClueHandler.Instance.AllLettersOfClueShown())
        {
            // PurchaseHint deducts the coins itself; when it returns false (too few coins or no
            // wallet) no hint plays.
            if (IAPManager.Instance.PurchaseHint())
            {
                PlayHintAnim();
            }
        }
    }

    private void PlayHintAnim(bool useFreeHint = false)
    {
        // While a tutorial that finishes on hint use is active, the hint runs through DoHint
        // without analytics, and this path is taken even when useFreeHint is set.
        if (TutorialManager.Instance.ActiveTutorial != null && TutorialManager.Instance.ActiveTutorial.CompletionType == TutorialCompletionType.UseHint)
        {
            TutorialManager.Instance.HideCurrentTutorial();
            if (m_animRoutine != null)
            {
                StopCoroutine(m_animRoutine);
                m_animRoutine = null;
            }
            m_animRoutine = this.PlayHintAnim(delegate ()
            {
                this.DoHint(false);
            });
            StartCoroutine(m_animRoutine);
            return;

        }


        // Any running animation is stopped first so two coroutines never play clips or reveal
        // letters at the same time.
        if (m_animRoutine != null)
        {
            StopCoroutine(m_animRoutine);
            m_animRoutine = null;
        }
        if (useFreeHint)
        {
            if (TutorialManager.Instance.CurrentTutorial== TutorialProgress.VideoHint)
            {
                TutorialManager.Instance.HideCurrentTutorial();
            }
            m_animRoutine = this.PlayHintAnim(DoHintFree);
        }
        else
        {
            m_animRoutine = this.PlayHintAnim(delegate ()
            {
                this.DoHint();
            });
        }
        StartCoroutine(m_animRoutine);
    }

    private void DoHint(bool sendAnalytics = true)
    {
        // Saving, the balance refresh and analytics happen only when a letter was actually added.
        if (ClueHandler.Instance.AddLetterToClue(false))
        {


            // Refresh data
            Spitfire.Instance.Commerce.GetBalance(SpitfireConfig.CurrencyId.Coin).Then((c) =>
            {
                CoinManager.Instance.UpdateCoinBalance((int)c.amount);
            });

            SaveGameManager.Instance.SaveHintUsed();
            SaveGameManager.Instance.SaveHintsUsedLevel();
            if (sendAnalytics)
            {
                AnalyticsInterface.Instance.HintUsed();
            }
        }
    }

    private void AllowHintAfterAdClose()
    {
        Debug.Log("Received video reward");
        m_rewardedVideoCompleted = true;
        if (m_rewardedVideoCompleted && m_rewardedVideoClosed)
        {
            m_rewardedVideoCompleted = false;
            m_rewardedVideoClosed = false;
            StartCoroutine(DoHintAfterAdCloseEnum());
        }
    }

    private void DoHintAfterAdClose()
    {
        Debug.Log("Video ad closed");
        m_rewardedVideoClosed = true;
        if (m_rewardedVideoCompleted && m_rewardedVideoClosed)
        {
            m_rewardedVideoCompleted = false;
            m_rewardedVideoClosed = false;
            StartCoroutine(DoHintAfterAdCloseEnum());
        }
    }

    private IEnumerator DoHintAfterAdCloseEnum()
    {
        // The half-second wait lets the closed ad leave the screen before the hint animation
        // starts.
        yield return new WaitForSeconds(0.5f);
        PlayHintAnim(true);
        // After a free hint, the video offer is turned off both in the save data and on the ad
        // button.
        SaveGameManager.Instance.SetCanPlayVideoAd(false);
        AdManager.Instance.AdButton.CanPlayAd = false;
    }

    private void DoHintFree()
    {
        // Unlike DoHint, this path records the hint and sends analytics whatever AddLetterToClue
        // returns.
        ClueHandler.Instance.AddLetterToClue(true);
        Debug.Log("Rewarded video hint");
        SaveGameManager.Instance.SaveVideoHintUsed();
        SaveGameManager.Instance.SaveVideoHintsUsedLevel();
        AnalyticsInterface.Instance.VideoHintUsed();
    }

    private IEnumerator PlayHintAnim(System.Action delegateAction)
    {
        if (m_hintAnim != null && m_hintAnimShrink != null)
        {
            // Setting time to 0 and speed to 1 makes each clip play forwards from its start, even
            // if it was left partway through.
            m_hintAnim[m_hintAnimShrink.name].time = 0;
            m_hintAnim[m_hintAnimShrink.name].speed = 1;
            m_hintAnim.Play(m_hintAnimShrink.name);

            yield return new WaitForSeconds(m_hintAnimShrink.length);
        }
        if (m_hintAnim != null && m_hintParticles != null)
        {
            m_hintAnim[m_hintParticles.name].time = 0;
            m_hintAnim[m_hintParticles.name].speed = 1;
            m_hintAnim.Play(m_hintParticles.name);
            // Only a quarter of the particle clip is awaited, so the letter appears while the
            // particles are still playing.
            yield return new WaitForSeconds(m_hintParticles.length/4);
        }
        if(delegateAction!=null)
        {
            delegateAction();
        }
        if (m_hintAnim != null && m_hintAnimExpand != null)
        {
            m_hintAnim[m_hintAnimExpand.name].time = 0;
            m_hintAnim[m_hintAnimExpand.name].speed = 1;
            m_hintAnim.Play(m_hintAnimExpand.name);
        }
        // The expand clip is not awaited, so clearing the routine here lets a new tap start while
        // the clip is still playing.
        m_animRoutine = null;
    }
}
