// Stand-ins for the outside services the game calls: Unity Analytics (logs the event), Unity Ads
// (always ready; the result is named by ADS_RESULT, Finished when unset), Google Mobile Ads
// (logs the start) and SocialWorker, the phone's share sheet (logs what would be shared).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Debug.Log($"Analytics.CustomEvent {customEventName} {{{string.Join(", ", eventData.Select(kv => $"{kv.Key}: {kv.Value}"))}}}");
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady() => true;

        public static void Show(ShowOptions options)
        {
            string named = Environment.GetEnvironmentVariable("ADS_RESULT");
            ShowResult result = Enum.TryParse(named, out ShowResult parsed) ? parsed : ShowResult.Finished;
            Debug.Log($"Advertisement.Show: {result}");
            options?.resultCallback?.Invoke(result);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log($"MobileAds.Initialize {appId}");
    }
}

namespace SWorker
{
    public static class SocialWorker
    {
        public static void CreateChooser(string message, string imagePath, Action onResult)
        {
            Debug.Log($"SocialWorker.CreateChooser \"{message}\" {imagePath}");
            if (!File.Exists(imagePath)) Debug.LogError($"SocialWorker: no image at {imagePath}");
            onResult?.Invoke();
        }
    }
}
