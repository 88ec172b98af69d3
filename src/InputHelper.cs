/*
 * Static pass-throughs to Unity's Input touch API, giving callers one place to read the touch
 * count and the touches.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

public static class InputHelper
{
    public static int TouchCount { get => Input.touchCount; }
    public static Touch[] GetTouches()
    {
        return Input.touches;
    }

    public static Touch GetTouch(int id)
    {
        return Input.GetTouch(id);
    }
}
