// Stand-in for GooglePlayGames.OurUtils.Logger of Google Play Games services: its debug log, written while
// PlayGamesPlatform.DebugLogEnabled is on.
using UnityEngine;

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static void d(string msg)
        {
            if (PlayGamesPlatform.DebugLogEnabled)
            {
                Debug.Log(msg);
            }
        }
    }
}
