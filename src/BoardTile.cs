using System.Collections.Generic;
using IxvoRa;
using static IxvoRa.EventTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Stores and displays a board's letter
/// </summary>
public class BoardTile : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    // Main tile letter
    [SerializeField] private Text m_tileText;

    // Stores the two tile background images that will need colour changed
    [SerializeField] private List<Image> m_tileBackgroundImages;

    [SerializeField] private Color m_highlightedTextColour;
    [SerializeField] private Color m_enteredWordTextColour;

    [SerializeField] private Animation m_wordEnteredAnimation;
    [SerializeField] private AnimationClip m_wordEnteredAnimClip;

    #region Member Variables
    // X & Y position on tile board
    private int m_xPos;
    private int m_yPos;

    /// <summary>
    /// Set text colour on first start up
    /// </summary>
    private Color m_initialTextColour;
    private bool m_initialColourSet;
    #endregion

    public void SetTileTextAlphaZero()
    {
        // Changes the material shared by this text, which after Start is this tile's own copy.
        Color colour = m_tileText.material.color;
        colour.a = 0f;

        m_tileText.material.color = colour;
    }

    /// <summary>
    /// Save initial color for reset later
    /// </summary>
    void Start()
    {
        // Guarded so the material is copied once per tile, even if Start logic were reached again.
        if (m_initialColourSet == false)
        {
            // Each tile gets its own material copy so colour changes on one tile do not affect the
            // rest.
            var newMaterial = Instantiate(m_tileText.material);
            m_tileText.material = newMaterial;

            // Announces the new material so listeners can track the per-tile copies.
            GameEvents.Send<MaterialEvents, Material>(MaterialEvents.Created, newMaterial);

            m_initialTextColour = m_tileText.material.color;
            // Alpha is forced to 1 so a reset always shows the text, even after
            // SetTileTextAlphaZero.
            m_initialTextColour.a = 1f;

            m_initialColourSet = true;
        }
    }

    /// <summary>
    /// Updates the text inside this tile
    /// </summary>
    /// <param name="text">Letter to display</param>
    public void UpdateText(string text)
    {
        m_tileText.text = text;
    }

    /// <summary>
    /// Returns the current letter this tile is displaying
    /// </summary>
    /// <returns>The tile letter</returns>
    public string GetTileLetter()
    {
        return m_tileText.text;
    }

    /// <summary>
    /// Sets the tile X & Y position on the tile board
    /// </summary>
    /// <param name="xPos">X position</param>
    /// <param name="yPos">Y position</param>
    public void UpdatePosition(int xPos, int yPos)
    {
        m_xPos = xPos;
        m_yPos = yPos;
    }

    /// <summary>
    /// Returns the X position
    /// </summary>
    /// <returns></returns>
    public int XPos()
    {
        return m_xPos;
    }

    /// <summary>
    /// Returns the Y position
    /// </summary>
    /// <returns></returns>
    public int YPos()
    {
        return m_yPos;
    }

    // Reset when tiles are set active
    private void OnEnable()
    {
        // Re-enabled pooled tiles start with the animation's child objects hidden.
        ResetWordEnteredAnim();
    }

    /// <summary>
    /// Picks up touchdown instantly to improve responsiveness
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        GameEvents.Send(TileEvents.OnDown, this);
    }

    /// <summary>
    /// Triggers touch up events
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        GameEvents.Send(TileEvents.OnUp, this);
    }

    /// <summary>
    /// Checks to see if the mouse is currently in swiping mode by checking the button, computer support only
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Enter events while the left mouse button is held continue a swipe with a mouse; touch
        // presses start through OnPointerDown.
        if (Input.GetMouseButton(0))
        {
            GameEvents.Send(TileEvents.Pressed, this);
        }
    }

    /// <summary>
    /// Called when the pointer leaves this tile
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Updates background image colour to match the swiping colour
    /// </summary>
    /// <param name="newColor"></param>
    public void ColourTile(Color newColor)
    {
        for (var s = 0; s < m_tileBackgroundImages.Count; ++s)
        {
            m_tileBackgroundImages[s].color = newColor;
        }
    }

    public void UpdateTextColour(Color newColor)
    {
        m_tileText.material.color = newColor;
    }

    /// <summary>
    /// If the user has restarted then we want to reset the text colour
    /// </summary>
    public void ResetTextColour()
    {
        m_tileText.material.color = m_initialTextColour;
    }

    public void SetEnteredWordTextColour()
    {
        m_tileText.material.color = m_enteredWordTextColour;
    }

    public void SetHighlightedWordTextColour()
    {
        m_tileText.material.color = m_highlightedTextColour;
    }

    public void HideTileText( bool hide )
    {
        // Passing true disables the text component.
        m_tileText.enabled = hide == false;
    }

    public void PlayWordEnteredAnim()
    {
        // Rewinds and sets normal speed before playing so a repeat starts from the beginning.
        m_wordEnteredAnimation[m_wordEnteredAnimClip.name].time = 0f;
        m_wordEnteredAnimation[m_wordEnteredAnimClip.name].speed = 1f;
        m_wordEnteredAnimation.Play(m_wordEnteredAnimClip.name);
    }

    // Deactivate all child objects of the word entered animation
    // This does a pseudo Awake function reset and avoids complex code with timings
    public void ResetWordEnteredAnim()
    {
        for (int i = 0; i < m_wordEnteredAnimation.transform.childCount; i++)
        {
            var child = m_wordEnteredAnimation.transform.GetChild( i );
            child.gameObject.SetActive( false );
        }
    }
}
