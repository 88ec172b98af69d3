// Stand-in for Unity Ads (UnityEngine.Advertisements): not Unity Ads, a plain stand-in. A video ad
// is always ready; showing one prints it and reports it watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady() => true;

        public static void Show(ShowOptions options)
        {
            Debug.Log("video ad shown");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
