// Stand-in for the NativeShare plug-in: not the plug-in, a plain stand-in. The device's share
// sheet is a printed line.
using System;
using UnityEngine;

public class NativeShare
{
    private NativeShare()
    {
    }

    public static NativeShare Instance { get; } = new NativeShare();

    public void ShareScreenshotWithText(string text, string subject, Action callback)
    {
        Debug.Log("share sheet: [" + subject + "] " + text + " (with screenshot)");
        callback?.Invoke();
    }
}
