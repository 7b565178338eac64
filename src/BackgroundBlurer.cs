/*
 * Puts a sprite on the blur image and switches its parent object on, then a coroutine switches the
 * parent off again 0.1 seconds later; the texture overload first wraps the whole texture in a
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BackgroundBlurer : ZalviZo.Singleton<BackgroundBlurer> {

    [SerializeField]
    private GameObject m_backgroundBlurParent;

    [SerializeField]
    private Image m_backgroundBlurImage;

    public void UpdateBackground(Sprite sprite) {
        m_backgroundBlurImage.sprite = sprite;
        m_backgroundBlurParent.SetActive(true);

        StartCoroutine(DeactivateBlurObjects());
    }

    public void UpdateBackground(Texture2D texture) {
        // The sprite covers the full texture, with its pivot at the centre and 100 pixels per
        // unit.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f), 100.0f);
        UpdateBackground(sprite);
    }

    private IEnumerator DeactivateBlurObjects() {
        yield return new WaitForSeconds(.1f);
        m_backgroundBlurParent.SetActive(false);
    }
}
