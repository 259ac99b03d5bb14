/*
 * Sizes this RectTransform to the UICamera's virtual resolution when full-screen, otherwise to its
 * width and height times 200. The size is set again on every screen size change.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasRefiner : MonoBehaviour
{
    public bool isFullScreen;
    RectTransform tr;
    void Start()
    {
        tr = GetComponent<RectTransform>();
        OnScreenSizeChanged();
        // Removing the handler before adding it keeps a single subscription when both Start and
        // OnLevelWasLoaded run.
        UICamera.instance.onScreenSizeChanged -= OnScreenSizeChanged;
        UICamera.instance.onScreenSizeChanged += OnScreenSizeChanged;
    }
    void OnLevelWasLoaded(int level)
    {
        tr = GetComponent<RectTransform>();
        OnScreenSizeChanged();
        UICamera.instance.onScreenSizeChanged -= OnScreenSizeChanged;
        UICamera.instance.onScreenSizeChanged += OnScreenSizeChanged;
    }

    private void OnScreenSizeChanged()
    {
        if (isFullScreen)
        {
            tr.sizeDelta =
                new Vector2(UICamera.instance.virtualWidth, UICamera.instance.virtualHeight);
        }
        else
        {
            tr.sizeDelta =
                new Vector2(UICamera.instance.GetWidth() * 200f, UICamera.instance.GetHeight() * 200f);
        }
    }
}
