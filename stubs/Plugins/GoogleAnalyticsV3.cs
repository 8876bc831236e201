// Stand-in for the Google Analytics plug-in (analytics; not rebuilt): social hits are recorded.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public static readonly List<string> logged = new List<string>();

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
    {
        logged.Add(socialNetwork + " " + socialAction + " " + socialTarget);
    }
}
