// Stand-in for the engine's ads service (UnityEngine.Advertisements): no ad network is reached.
// Every placement is ready; a shown ad is printed and reports Finished to its callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options = null)
        {
            Debug.Log("Advertisement shown: " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
