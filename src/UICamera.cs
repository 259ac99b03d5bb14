/*
 * Tracks the screen size and raises onScreenSizeChanged from Update on any frame where the size
 * differs from the last one seen. The stored size starts at 0 x 0, so the first Update always
 * raises the event. virtualWidth scales virtualHeight by the screen's aspect; for example, 1920 *
 * 1000 / 2000 = 960.
 */
using System;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static UICamera instance;
    public float virtualHeight;
    public event Action onScreenSizeChanged;
    int m_ScreenWidth;
    int m_ScreenHeight;

    public float virtualWidth
    {
        get { return virtualHeight * Screen.width / Screen.height; }
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (Screen.width == m_ScreenWidth && Screen.height == m_ScreenHeight)
            return;
        m_ScreenWidth = Screen.width;
        m_ScreenHeight = Screen.height;
        if (onScreenSizeChanged != null)
            onScreenSizeChanged();
    }

    public float GetHeight()
    {
        return 2f * GetComponent<Camera>().orthographicSize;
    }

    public float GetWidth()
    {
        return GetHeight() * GetComponent<Camera>().aspect;
    }
}
