/*
 * Switches a picture between a landscape layout and a portrait layout turned a quarter turn,
 * animating position, anchors, rotation and size toward one of two target RectTransforms. A button
 * tap, a release anywhere while in portrait, or a change in device orientation calls ToggleState.
 * ToggleState flips the state, hides or shows the game area, board lines and banner ad, and starts
 * RotateImage. During the animation, m_Transitioning and the disabled button block further
 * toggles, and at the end ApplyState sets the picture exactly onto its target.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ImageArea : MonoBehaviour
{
    [Header("Image & Targets")]
    [SerializeField]
    private RectTransform m_Portrait = null;
    [SerializeField]
    private RectTransform m_Landscape = null;
    [SerializeField]
    private RectTransform m_ImageRect = null;

    [Header("Additional References")]
    [SerializeField]
    private GameArea m_GameArea = null;
    [SerializeField]
    private Button m_Button = null;

    [Header("Settings")]
    [SerializeField]
    private float m_Duration = 0.5f;
    [SerializeField]
    private Ease m_Ease = Ease.QuadInOut;

    /// <summary>
    /// True while RotateImage runs; Update ignores taps and orientation changes until it is
    /// cleared.
    /// </summary>
    private bool m_Transitioning = false;
    private State m_State = State.Landscape;
    private Coroutine m_Routine = null;
    /// <summary>
    /// True only in a frame whose device orientation differs from the one stored in the frame
    /// before.
    /// </summary>
    private bool m_OrientationChanged = false;

    /// <summary>
    /// Starts as Portrait, so if the device reports anything else the first Update counts as a
    /// change.
    /// </summary>
    private DeviceOrientation m_Orientation = DeviceOrientation.Portrait;

    private void ToggleState()
    {
        // No toggle happens while the shop is open or a tutorial is showing.
        if (ScreenManager.Instance.ShopActive())
        {
            return;
        }

        if(TutorialManager.Instance.ActiveTutorial != null)
        {
            return;
        }
        switch (m_State)
        {
            case State.Landscape:
                m_State = State.Portrait;
                // The board lines are hidden at once, but on the way back they reappear only in
                // the callback, after the game area has finished showing.
                BoardLoader.Instance.GetBoardManager.ActivateGeneratedLines(false);
                m_GameArea.Hide(m_Duration);
                AdManager.Instance.HideBanner(true);
                break;
            case State.Portrait:
                m_State = State.Landscape;
                m_GameArea.Show(m_Duration, delegate ()
                    {
                        BoardLoader.Instance.GetBoardManager.ActivateGeneratedLines(true);
                    });
                AdManager.Instance.ShowBanner();
                break;
        }

        // A running rotation is stopped so two coroutines never write to the same RectTransform.
        if (m_Routine != null)
        {
            StopCoroutine(m_Routine);
        }
        m_Routine = StartCoroutine(RotateImage());
    }

    private void ApplyState()
    {
        switch (m_State)
        {
            case State.Landscape:
                m_ImageRect.anchoredPosition = m_Landscape.anchoredPosition;
                m_ImageRect.anchorMin = m_Landscape.anchorMin;
                m_ImageRect.anchorMax = m_Landscape.anchorMax;
                m_ImageRect.localRotation = Quaternion.identity;
                m_ImageRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_Landscape.rect.width);
                m_ImageRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_Landscape.rect.height);
                break;
            case State.Portrait:
                m_ImageRect.anchoredPosition = m_Portrait.anchoredPosition;
                m_ImageRect.anchorMin = m_Portrait.anchorMin;
                m_ImageRect.anchorMax = m_Portrait.anchorMax;
                // Width and height are swapped for the portrait target because the -90 degree turn
                // makes the image's width run along the target's height.
                m_ImageRect.localRotation = Quaternion.Euler(0, 0, -90);
                m_ImageRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_Portrait.rect.height);
                m_ImageRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_Portrait.rect.width);
                break;
        }
    }

    private void Awake()
    {
        // Places the picture at the landscape target before the first frame, without animation.
        ApplyState();
        m_Button.onClick.AddListener(ToggleState);
    }

    private void OnDestroy()
    {
        m_Button.onClick.RemoveListener(ToggleState);
    }

    private void Update()
    {
        if (m_Transitioning)
        {
            return;
        }

        // In portrait, releasing the primary mouse button or a touch anywhere returns to
        // landscape.
        if (m_State == State.Portrait && Input.GetMouseButtonUp(0))
        {
            ToggleState();
        }

        MonitorDeviceOrientation();

        // Only orientation changes count: tilting to LandscapeLeft while in landscape opens the
        // portrait view, and returning upright while in portrait closes it.
        if(m_OrientationChanged)
        {
            switch(m_State)
            {
                case State.Landscape:
                    if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
                    {
                        ToggleState();
                    }
                    break;
                case State.Portrait:
                    if (Input.deviceOrientation== DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
                    {
                        ToggleState();
                    }
                    break;
            }
        }
        }

    private void MonitorDeviceOrientation()
    {
        if(m_Orientation!=Input.deviceOrientation)
        {
            m_OrientationChanged = true;
            m_Orientation = Input.deviceOrientation;
        }
        else
        {
            m_OrientationChanged = false;
        }
    }

    private IEnumerator RotateImage()
    {
        System.Func<float, float, float> easingFunction = Easing.GetEasingFunction(m_Ease);

        m_Button.interactable = false;
        m_Transitioning = true;

        // Store initial
        float initialWidth = m_ImageRect.rect.width;
        // Start values come from the rectangle as it is now, so the tween begins wherever the
        // picture actually sits.
        float initialHeight = m_ImageRect.rect.height;
        Quaternion initialRotation = m_ImageRect.localRotation;
        Vector2 initialAnchorMin = m_ImageRect.anchorMin;
        Vector2 initialAnchorMax = m_ImageRect.anchorMax;
        Vector2 initialPosition = m_ImageRect.anchoredPosition;

        // Create target
        float targetWidth;
        float targetHeight;
        Quaternion targetRotation;
        Vector2 targetAnchorMin;
        Vector2 targetAnchorMax;
        Vector2 targetPosition;

        switch (m_State)
        {
            case State.Landscape:
                targetWidth = m_Landscape.rect.width;
                targetHeight = m_Landscape.rect.height;
                targetRotation = Quaternion.identity;
                targetAnchorMin = m_Landscape.anchorMin;
                targetAnchorMax = m_Landscape.anchorMax;
                targetPosition = m_Landscape.anchoredPosition;
                break;
            default:
                // The same width and height swap as in ApplyState, for the rotated portrait
                // layout.
                targetWidth = m_Portrait.rect.height;
                targetHeight = m_Portrait.rect.width;
                targetRotation = Quaternion.Euler(0, 0, -90);
                targetAnchorMin = m_Portrait.anchorMin;
                targetAnchorMax = m_Portrait.anchorMax;
                targetPosition = m_Portrait.anchoredPosition;
                break;
        }

        // Travel
        float timer = 0;
        while (timer < m_Duration)
        {
            timer += Time.deltaTime;
            // One eased factor, from elapsed time and duration, drives every property together.
            float factor = easingFunction(timer, m_Duration);

            // Transition position and size
            m_ImageRect.anchoredPosition = Vector2.Lerp(initialPosition, targetPosition, factor);
            m_ImageRect.anchorMin = Vector2.Lerp(initialAnchorMin, targetAnchorMin, factor);
            m_ImageRect.anchorMax = Vector2.Lerp(initialAnchorMax, targetAnchorMax, factor);
            m_ImageRect.localRotation = Quaternion.Lerp(initialRotation, targetRotation, factor);
            m_ImageRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(initialWidth, targetWidth, factor));
            m_ImageRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(initialHeight, targetHeight, factor));
            yield return null;
        }

        // The last frame's timer can overshoot m_Duration, so the final values are set exactly
        // here.
        ApplyState();

        m_Button.interactable = true;
        m_Transitioning = false;
    }

    private enum State
    {
        Landscape,
        Portrait
    }

}
