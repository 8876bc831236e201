// Stand-in for the Chartboost plug-in (ads; not rebuilt): the calls are recorded.
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation MainMenu = new CBLocation("Main Menu");
        readonly string m_strName;
        CBLocation(string strName) { m_strName = strName; }
        public override string ToString() { return m_strName; }
    }

    public static class Chartboost
    {
        public static readonly List<string> calls = new List<string>();
        /// <summary>
        /// Nothing is fetched or shown, unlike Chartboost's More Apps page.
        /// </summary>
        public static void cacheMoreApps(CBLocation location) { calls.Add("cacheMoreApps " + location); }
        public static void showMoreApps(CBLocation location) { calls.Add("showMoreApps " + location); }
    }
}
