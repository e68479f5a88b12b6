/*
 * Provides the platform-neutral entry points of an ad SDK wrapper for Unity. The static
 * Advertisement class handles SDK start-up and permission requests. Rewarded and fullscreen video
 * ads sit behind abstract classes whose static Instance methods return the Android singletons. On
 * any other platform those factories yield null, so callers must handle a missing instance. Error
 * and RewardInfo carry event data from the Android listeners to the delegates set by game code,
 * and their ToString methods render that data as JSON-shaped text.
 */
using UnityEngine;
using Wind.Advertisements.Android;

namespace Wind.Advertisements
{
    public static class Advertisement
    {
        /// <summary>
        /// Platform implementation shared by Init and RequestPermission; either one creates it when
        /// it is first needed, and once non-null it is kept for the life of the process.
        /// </summary>
        private static WindAdsInterface _ads;

        public static void Init(string appId, string apiKey)
        {
            Debug.Log("dll -- init");
            // Creation is retried on each call while the field is still null, so on an unsupported
            // platform every call re-runs createAds, logs and returns.
            if (_ads == null)
            {
                _ads = createAds();
            }

            // Reached only when createAds found no implementation for Application.platform; the
            // method returns quietly instead of throwing, so the caller gets no signal beyond the
            // log line.
            if (_ads == null)
            {
                Debug.Log("未找到对应平台实例：" + Application.platform);
                return;
            }

            // Forwarded on every call, so calling Init twice starts the SDK twice; the Android
            // side keeps its SDK handle between calls.
            _ads.Init(appId, apiKey);
        }

        /// <summary>
        /// Uses the same lazy creation as Init, so it may be called before or after Init.
        /// </summary>
        public static void RequestPermission()
        {
            if (_ads == null)
            {
                _ads = createAds();
            }

            if (_ads == null)
            {
                Debug.Log("未找到对应平台实例：" + Application.platform);
                return;
            }

            _ads.RequestPermission();
        }


        /// <summary>
        /// Maps the running platform to an implementation; only RuntimePlatform.Android yields one,
        /// and every other value leaves ads null.
        /// </summary>
        private static WindAdsInterface createAds()
        {
            WindAdsInterface ads = null;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    Debug.Log("dll -- new Wind.Advertisements.Android.WindAds();");
                    ads = new Android.WindAds();
                    break;
            }

            return ads;
        }
    }

    /// <summary>
    /// Immutable error value passed to load and play failure delegates; on Android it holds the
    /// SDK's error code and text, or a fixed code when PlayAd finds no ready ad.
    /// </summary>
    public sealed class Error
    {
        public int Code { get; }
        public string Message { get; }

        public Error(int code, string message)
        {
            Code = code;
            Message = message;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            // Backslashes are escaped before quotes so the backslashes added for quotes are not
            // doubled again; for example code 5 with message a"b gives
            // {"code":5,"message":"a\"b"}. A null Message makes the chain yield null, which
            // concatenation treats as empty, giving "message":"".
            return "{\"code\":" + this.Code + ",\"message\":\"" + this.Message?.Replace("\\", "\\\\").Replace("\"", "\\\"")
                .Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t") + "\"}";
        }
    }

    /// <summary>
    /// Passed to the rewarded-video closed delegate; the Android listener fills it from the SDK's
    /// completion flag when the ad closes.
    /// </summary>
    public sealed class RewardInfo
    {
        public bool IsCompletedView { get; set; }

        public RewardInfo(bool isCompletedView)
        {
            IsCompletedView = isCompletedView;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return "{\"isCompletedView\":" + this.IsCompletedView + "}";
        }
    }

    /// <summary>
    /// Contract for rewarded video: one listener slot per event, where each set call replaces the
    /// previous delegate, plus load, play and readiness calls keyed by placement id.
    /// </summary>
    public abstract class WindRewardVideoAdvertisement
    {
        public delegate void OnAdServerDidSuccess_Delegate(string placementId);

        public delegate void OnAdServerDidFail_Delegate(string placementId);

        public delegate void OnAdLoadSuccess_Delegate(string placementId);

        public delegate void OnAdPlay_Delegate(string placementId);

        public delegate void OnAdClicked_Delegate(string placementId);

        /// <summary>
        /// Only the closed event carries a RewardInfo, which tells whether the view completed.
        /// </summary>
        public delegate void OnAdClosed_Delegate(string placementId, RewardInfo info);

        public delegate void OnAdLoadFailed_Delegate(string placementId, Error error);

        public delegate void OnAdPlayFailed_Delegate(string placementId, Error error);

        public delegate void OnAdVideoPlayEnd_Delegate(string placementId);

        public abstract void SetAdServerDidSuccessListener(OnAdServerDidSuccess_Delegate callback);
        public abstract void SetAdServerDidFailListener(OnAdServerDidFail_Delegate callback);
        public abstract void SetAdLoadSuccessListener(OnAdLoadSuccess_Delegate callback);
        public abstract void SetAdPlayListener(OnAdPlay_Delegate callback);
        public abstract void SetAdClickedListener(OnAdClicked_Delegate callback);
        public abstract void SetAdClosedListener(OnAdClosed_Delegate callback);
        public abstract void SetAdLoadFailedListener(OnAdLoadFailed_Delegate callback);
        public abstract void SetAdPlayFailedListener(OnAdPlayFailed_Delegate callback);
        public abstract void SetAdVideoPlayEndListener(OnAdVideoPlayEnd_Delegate callback);
        public abstract void LoadRequest(string placementId);
        public abstract void PlayAd(string placementId);
        public abstract bool Ready(string placementId);

        /// <summary>
        /// On Android every call returns the same lazily created singleton, and elsewhere null, so
        /// check the result before use.
        /// </summary>
        public static WindRewardVideoAdvertisement Instance()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    Debug.Log("dll -- Wind.Advertisements.Android.RewardVideoAd");
                    return Android.RewardVideoAd.Instanced;
                default:
                    return null;
            }
        }

    }

    /// <summary>
    /// Fullscreen counterpart of the rewarded contract; its closed event carries no reward data.
    /// </summary>
    public abstract class WindFullscreenVideoAdvertisement
    {
        public delegate void OnFullscreenVideoAdServerDidSuccessDelegate(string placementId);

        public delegate void OnFullscreenVideoAdServerDidFailDelegate(string placementId);

        public delegate void OnFullscreenVideoAdLoadSuccessDelegate(string placementId);

        public delegate void OnFullscreenVideoAdPlayStartDelegate(string placementId);

        public delegate void OnFullscreenVideoAdPlayEndDelegate(string placementId);

        public delegate void OnFullscreenVideoAdClickedDelegate(string placementId);

        public delegate void OnFullscreenVideoAdClosedDelegate(string placementId);

        public delegate void OnFullscreenVideoAdLoadErrorDelegate(string placementId, Error error);

        public delegate void OnFullscreenVideoAdPlayErrorDelegate(string placementId, Error error);

        public abstract void SetFullscreenVideoAdServerDidSuccessListener(OnFullscreenVideoAdServerDidSuccessDelegate callback);
        public abstract void SetFullscreenVideoAdServerDidFailListener(OnFullscreenVideoAdServerDidFailDelegate callback);
        public abstract void SetFullscreenVideoAdLoadSuccessListener(OnFullscreenVideoAdLoadSuccessDelegate callback);
        public abstract void SetFullscreenVideoAdPlayStartListener(OnFullscreenVideoAdPlayStartDelegate callback);
        public abstract void SetFullscreenVideoAdPlayEndListener(OnFullscreenVideoAdPlayEndDelegate callback);
        public abstract void SetFullscreenVideoAdClickedListener(OnFullscreenVideoAdClickedDelegate callback);
        public abstract void SetFullscreenVideoAdClosedListener(OnFullscreenVideoAdClosedDelegate callback);
        public abstract void SetFullscreenVideoAdLoadErrorListener(OnFullscreenVideoAdLoadErrorDelegate callback);
        public abstract void SetFullscreenVideoAdPlayErrorListener(OnFullscreenVideoAdPlayErrorDelegate callback);
        public abstract void LoadRequest(string placementId);
        public abstract void PlayAd(string placementId);
        public abstract bool Ready(string placementId);

        /// <summary>
        /// Same platform switch as the rewarded factory: the Android singleton or null.
        /// </summary>
        public static WindFullscreenVideoAdvertisement Instance()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    Debug.Log("dll -- Wind.Advertisements.Android.FullscreenVideoAd");
                    return Android.FullscreenVideoAd.Instanced;
                default:
                    return null;
            }
        }
    }
}
