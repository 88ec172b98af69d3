/*
 * Counts play sessions, persisted in PlayerPrefs and cached after the first read.
 */
using UnityEngine;

public static class SessionHelper
{
    /// <summary>
    /// -1 marks the count as not yet loaded; the stored count starts at 1 when absent.
    /// </summary>
    private static int _session = -1;

    public static int Session
    {
        get
        {
            if (_session == -1)
            {
                _session = PlayerPrefs.GetInt("meta_session", 1);
            }
            return _session;
        }
        set
        {
            _session = value;
            PlayerPrefs.SetInt("meta_session", value);
            PlayerPrefs.Save();
        }
    }

    public static void NewGame()
    {
        Session++;
    }
}
