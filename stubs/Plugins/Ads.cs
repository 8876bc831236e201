// Stand-in for the Google Mobile Ads plug-in (ads; not rebuilt). There is no ad server here, so a load fails at once;
// a test may set testFill (the ad loads) or testSilent (no answer comes).
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class InterstitialAd
    {
        public static bool testFill;
        public static bool testSilent;
        public static int shown;

        bool m_bLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            if (testFill)
                m_bLoaded = true;
            else if (!testSilent && AdFailedToLoad != null)
                AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() { return m_bLoaded; }
        public void Show() { if (m_bLoaded) shown++; }
        public void Destroy() { m_bLoaded = false; }
    }
}
