// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: a video is always ready, and
// a shown one prints that it was shown and ends as Advertisement.result says (finished unless a
// test sets it).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>How a shown video ends: finished, unless a test sets it.</summary>
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("video ad " + placementId + " shown");
            options.resultCallback?.Invoke(result);
        }
    }
}
