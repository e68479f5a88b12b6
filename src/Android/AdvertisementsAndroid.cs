/*
 * Implements the ad contracts on Android by calling the Java SDK through Unity's JNI bridge.
 * WindAds starts the SDK with the app credentials and requests permissions, both against the
 * current Unity activity. RewardVideoAd and FullscreenVideoAd are lazily created singletons that
 * fetch the SDK's shared ad object on first use and attach a nested AndroidJavaProxy listener
 * once. They forward load, show and readiness calls with a request built from the placement id.
 * Java listener events come back through that proxy, become Error or RewardInfo values where
 * needed, and go to static delegates that game code sets through the listener setters.
 */
using System;
using UnityEngine;

namespace Wind.Advertisements.Android
{
    sealed class WindAds : WindAdsInterface
    {
        /// <summary>
        /// Static, so the SDK handle and activity outlive any one WindAds instance; both are set on
        /// the first Init and reused by later Init calls.
        /// </summary>
        private static AndroidJavaObject mSDK;
        private static AndroidJavaObject mUnityActivity;

        public void Init(string appId, string apiKey)
        {
            Debug.Log("Android init");
            // The activity and SDK object are looked up only while mSDK is null; later calls use
            // the activity captured then, unless RequestPermission has replaced it meanwhile.
            if (mSDK == null)
            {
                AndroidJavaClass playerClass =
                    new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                mUnityActivity =
                    playerClass.GetStatic<AndroidJavaObject>("currentActivity");
                // Fetched through the static sharedAds call and cached in mSDK, so this lookup
                // runs once.
                mSDK = new AndroidJavaClass("com.sigmob.windad.WindAds").CallStatic<AndroidJavaObject>("sharedAds");
            }

            // 初始化参数
            AndroidJavaObject initParam =
                new AndroidJavaObject("com.sigmob.windad.WindAdOptions", appId, apiKey);


            // A new options object with appId and apiKey is built on every call and
            // startWithOptions runs each time; its boolean result is discarded.
            mSDK.Call<bool>("startWithOptions", mUnityActivity,
                initParam);
        }

        /// <summary>
        /// Looks up the current activity on every call and stores it in the shared field, so a
        /// later Init that skips its own lookup uses this activity.
        /// </summary>
        public void RequestPermission()
        {
            AndroidJavaClass playerClass =
                new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mUnityActivity =
                playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            
            // Static Java call that needs no mSDK handle, so nothing orders it relative to Init.
            new AndroidJavaClass("com.sigmob.windad.WindAds").CallStatic("requestPermission", mUnityActivity);

            
        }
    }

    public sealed class RewardVideoAd : WindRewardVideoAdvertisement
    {
        /// <summary>
        /// Lazy builds the single instance on the first read of Instanced; its default mode lets
        /// only one thread run the factory.
        /// </summary>
        private static readonly Lazy<RewardVideoAd> lazy =
            new Lazy<RewardVideoAd>(() => new RewardVideoAd());

        public static RewardVideoAd Instanced => lazy.Value;

        /// <summary>
        /// Delegates are static so the nested EventListener, which holds no reference to the ad
        /// object, can reach them; each setter replaces its slot, and a null slot makes the
        /// matching event a no-op.
        /// </summary>
        private static OnAdServerDidSuccess_Delegate onAdServerDidSuccessCallback;
        private static OnAdServerDidFail_Delegate onAdServerDidFailCallback;
        private static OnAdLoadSuccess_Delegate onAdLoadSuccessCallback;
        private static OnAdPlay_Delegate onAdPlayCallback;
        private static OnAdClicked_Delegate onAdClickedCallback;
        private static OnAdClosed_Delegate onAdClosedCallback;
        private static OnAdLoadFailed_Delegate onAdLoadFailedCallback;
        private static OnAdPlayFailed_Delegate onAdPlayFailedCallback;
        private static OnAdVideoPlayEnd_Delegate onAdVideoPlayEndCallback;


        /// <summary>
        /// Java shared rewarded-video object; null until getWindRewardedVideoAd first runs.
        /// </summary>
        private AndroidJavaObject mWindRewardedVideoAd;
        private RewardVideoAd()
        {
        }

        /// <summary>
        /// Every public ad call goes through here, so the first Load, Play or Ready fetches the
        /// Java object and registers one listener; the null check keeps later calls from adding
        /// more.
        /// </summary>
        AndroidJavaObject getWindRewardedVideoAd()
        {
            if (mWindRewardedVideoAd == null)
            {
                AndroidJavaClass windRewardVideoManager =
                    new AndroidJavaClass("com.sigmob.windad.rewardedVideo.WindRewardedVideoAd");

                mWindRewardedVideoAd =
                    windRewardVideoManager.CallStatic<AndroidJavaObject>("sharedInstance");
                mWindRewardedVideoAd.Call("setWindRewardedVideoAdListener", new EventListener());
            }

            return mWindRewardedVideoAd;
        }

        public override void LoadRequest(string placementId)
        {
            Debug.Log("dll--LoadRequest " + placementId);
            // The request carries the placement id, the literal text userId and a null third
            // argument; a fresh request is built for each load.
            var request = new AndroidJavaObject("com.sigmob.windad.rewardedVideo.WindRewardAdRequest", placementId,
                "userId", null);
            // loadAd only starts loading; the outcome arrives later through the listener's load
            // success or load error method.
            getWindRewardedVideoAd().Call<bool>("loadAd", request);
        }

        public override void PlayAd(string placementId)
        {
            Debug.Log("dll--PlayAd "+placementId);
            // Readiness is asked of the SDK first, which also creates the Java object if needed
            // and writes its own log line.
            if (this.Ready(placementId))
            {    
                // The activity is looked up fresh here instead of reusing the one WindAds stored.
                AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

                var request = new AndroidJavaObject("com.sigmob.windad.rewardedVideo.WindRewardAdRequest", placementId,
                    "userId", null);

               
                getWindRewardedVideoAd().Call<bool>("show", activity, request);
               
            }
            else
            {
                // When no ad is ready, a play-failed event is raised synchronously on the calling
                // thread with a fixed code, without waiting for the SDK.
                Error error = new Error(610003, "激励视频未准备好");
               
                onAdPlayFailedCallback?.Invoke(placementId, error);
            }
            
        }

        public override bool Ready(string placementId)
        {
            Debug.Log("dll--Ready "+placementId);
            // The result comes straight from the SDK's isReady for this placement id.
            return getWindRewardedVideoAd().Call<bool>("isReady", placementId);
        }

        /// <summary>
        /// Setters only store the delegate and never create the Java object, so listeners may be
        /// set before any load.
        /// </summary>
        public override void SetAdServerDidSuccessListener(OnAdServerDidSuccess_Delegate callback)
        {
            RewardVideoAd.onAdServerDidSuccessCallback = callback;
        }

        public override void SetAdServerDidFailListener(OnAdServerDidFail_Delegate callback)
        {
            RewardVideoAd.onAdServerDidFailCallback = callback;
        }

        public override void SetAdClickedListener(OnAdClicked_Delegate callback)
        {
            RewardVideoAd.onAdClickedCallback = callback;
        }

        public override void SetAdClosedListener(OnAdClosed_Delegate callback)
        {
            RewardVideoAd.onAdClosedCallback = callback;
        }

        public override void SetAdVideoPlayEndListener(OnAdVideoPlayEnd_Delegate callback)
        {
            RewardVideoAd.onAdVideoPlayEndCallback = callback;
        }

        public override void SetAdLoadFailedListener(OnAdLoadFailed_Delegate callback)
        {
            RewardVideoAd.onAdLoadFailedCallback = callback;
        }

        public override void SetAdLoadSuccessListener(OnAdLoadSuccess_Delegate callback)
        {
            RewardVideoAd.onAdLoadSuccessCallback = callback;
        }

        public override void SetAdPlayFailedListener(OnAdPlayFailed_Delegate callback)
        {
            RewardVideoAd.onAdPlayFailedCallback = callback;
        }

        public override void SetAdPlayListener(OnAdPlay_Delegate callback)
        {
            RewardVideoAd.onAdPlayCallback = callback;
        }


        /// <summary>
        /// AndroidJavaProxy implements the named Java interface and routes each Java call to the C#
        /// method of the same name, so these names and parameter orders must match the Java
        /// listener.
        /// </summary>
        private class EventListener : AndroidJavaProxy
        {
            public EventListener()
                : base("com.sigmob.windad.rewardedVideo.WindRewardedVideoAdListener")
            {
            }

            /// <summary>
            /// Answers Java hashCode calls on the proxy with the C# hash code.
            /// </summary>
            int hashCode()
            {
                return this.GetHashCode();
            }

            void onVideoAdLoadSuccess(string placementId)
            {
                Debug.Log("dll--onVideoAdLoadSuccess " + placementId);
                onAdLoadSuccessCallback?.Invoke(placementId);
            }


            /// <summary>
            /// Preload success maps to the ServerDidSuccess delegate, and preload failure below
            /// maps to ServerDidFail, not to the load delegates.
            /// </summary>
            void onVideoAdPreLoadSuccess(string placementId)
            {
                Debug.Log("dll--onVideoAdPreLoadSuccess " + placementId);
                //缓存成功后会回调该接口，回调入参可以判断对应广告位是否已经缓存好;已经缓存视频文件
                onAdServerDidSuccessCallback?.Invoke(placementId);
            }

            void onVideoAdPreLoadFail(string placementId)
            {
                Debug.Log("dll--onVideoAdPreLoadFail " + placementId);
                //缓存视频文件失败
                onAdServerDidFailCallback?.Invoke(placementId);
            }

            void onVideoAdPlayStart(string placementId)
            {
                Debug.Log("dll--onVideoAdPlayStart " + placementId);
                onAdPlayCallback?.Invoke(placementId);
            }

            void onVideoAdPlayEnd(string placementId)
            {
                //视频播放结束
                Debug.Log("dll--onVideoAdPlayEnd " + placementId);
                onAdVideoPlayEndCallback?.Invoke(placementId);
            }


            void onVideoAdClicked(string placementId)
            {
                Debug.Log("dll--onVideoAdClicked " + placementId);
                onAdClickedCallback?.Invoke(placementId);
            }

            /// <summary>
            /// Java passes the reward info first and the placement id second; the info's isComplete
            /// result becomes RewardInfo.IsCompletedView.
            /// </summary>
            void onVideoAdClosed(AndroidJavaObject windRewardInfo, string placementId)
            {
                Debug.Log("dll--onVideoAdClosed " + windRewardInfo + placementId);
                RewardInfo info = new RewardInfo(windRewardInfo.Call<bool>("isComplete"));
                onAdClosedCallback?.Invoke(placementId, info);
            }


            /// <summary>
            /// The error text comes from the Java object's toString and the code from getErrorCode;
            /// both calls cross the JNI bridge before the delegate runs.
            /// </summary>
            void onVideoAdLoadError(AndroidJavaObject windAdError, string placementId)
            {
                var message = windAdError.Call<string>("toString");
                var code = windAdError.Call<int>("getErrorCode");
                Debug.Log("dll--onVideoAdLoadError " + message + ": code" + code + " :" + placementId);
                Error error = new Error(code, message);
                onAdLoadFailedCallback?.Invoke(placementId, error);
            }

            /// <summary>
            /// SDK play errors reach the same delegate that PlayAd uses when no ad is ready, so one
            /// handler sees both cases.
            /// </summary>
            void onVideoAdPlayError(AndroidJavaObject windAdError, string placementId)
            {
                var message = windAdError.Call<string>("toString");
                var code = windAdError.Call<int>("getErrorCode");
                Debug.Log("dll--onVideoAdPlayError " + message + ": code" + code + " :" + placementId);
                Error error = new Error(code, message);
               
                onAdPlayFailedCallback?.Invoke(placementId, error);
            }
        }
    }

    /// <summary>
    /// Same structure as RewardVideoAd against the fullscreen Java classes, with its own static
    /// delegates and its own listener.
    /// </summary>
    public sealed class FullscreenVideoAd : WindFullscreenVideoAdvertisement
    {
        private static readonly Lazy<FullscreenVideoAd> lazy =
            new Lazy<FullscreenVideoAd>(() => new FullscreenVideoAd());

        public static FullscreenVideoAd Instanced => lazy.Value;

        /// <summary>
        /// Null until getWindFullScreenVideoAd first runs.
        /// </summary>
        private AndroidJavaObject mWindFullScreenVideoAd;
        private FullscreenVideoAd()
        {
        }

        /// <summary>
        /// Static for the same reason as in RewardVideoAd; these slots are separate, so rewarded
        /// and fullscreen handlers do not affect each other.
        /// </summary>
        private static OnFullscreenVideoAdServerDidSuccessDelegate onAdServerDidSuccessCallback;
        private static OnFullscreenVideoAdServerDidFailDelegate onAdServerDidFailCallback;
        private static OnFullscreenVideoAdPlayEndDelegate onAdPlayEndCallback;
        private static OnFullscreenVideoAdLoadSuccessDelegate onAdLoadSuccessCallback;
        private static OnFullscreenVideoAdPlayStartDelegate onAdPlayStartCallback;
        private static OnFullscreenVideoAdClickedDelegate onAdClickedCallback;
        private static OnFullscreenVideoAdClosedDelegate onAdClosedCallback;
        private static OnFullscreenVideoAdLoadErrorDelegate onAdLoadErrorCallback;
        private static OnFullscreenVideoAdPlayErrorDelegate onAdPlayErrorCallback;

        AndroidJavaObject getWindFullScreenVideoAd()
        {
            // Set up once, on the first Load, Play or Ready, as the rewarded one is.
            if (mWindFullScreenVideoAd == null)
            {
                AndroidJavaClass windFullScreenVideoManager =
                    new AndroidJavaClass("com.sigmob.windad.fullscreenvideo.WindFullScreenVideoAd");

                mWindFullScreenVideoAd =
                    windFullScreenVideoManager.CallStatic<AndroidJavaObject>("sharedInstance");
                // Registers the fullscreen EventListener once, guarded by the null check above.
                mWindFullScreenVideoAd.Call("setWindFullScreenVideoAdListener", new EventListener());
            }

            return mWindFullScreenVideoAd;
        }

        public override void LoadRequest(string placementId)
        {
            Debug.Log("dll--LoadRequest " + placementId);
            var request = new AndroidJavaObject("com.sigmob.windad.fullscreenvideo.WindFullScreenAdRequest", placementId,
                "userId", null);
            // Loading is asynchronous; the outcome arrives through onFullScreenVideoAdLoadSuccess
            // or onFullScreenVideoAdLoadError.
            getWindFullScreenVideoAd().Call<bool>("loadAd", request);
        }

        public override void PlayAd(string placementId)
        {
            Debug.Log("dll--PlayAd " + placementId);
            // Ready both queries the SDK and sets up the Java object when needed.
            if (this.Ready(placementId))
            {
                AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

                var request = new AndroidJavaObject("com.sigmob.windad.fullscreenvideo.WindFullScreenAdRequest", placementId,
                    "userId", null);

                getWindFullScreenVideoAd().Call<bool>("show", activity, request);
            }
            else
            {
                // Same fixed code as the rewarded path, raised synchronously through the play
                // error delegate.
                Error error = new Error(610003, "全屏视频未准备好");

                onAdPlayErrorCallback?.Invoke(placementId, error);
            }
        }

        public override bool Ready(string placementId)
        {
            Debug.Log("dll--Ready " + placementId);
            return getWindFullScreenVideoAd().Call<bool>("isReady", placementId);
        }

        public override void SetFullscreenVideoAdServerDidSuccessListener(OnFullscreenVideoAdServerDidSuccessDelegate callback)
        {
            FullscreenVideoAd.onAdServerDidSuccessCallback = callback;
        }

        public override void SetFullscreenVideoAdServerDidFailListener(OnFullscreenVideoAdServerDidFailDelegate callback)
        {
            FullscreenVideoAd.onAdServerDidFailCallback = callback;
        }

        public override void SetFullscreenVideoAdLoadSuccessListener(OnFullscreenVideoAdLoadSuccessDelegate callback)
        {
            FullscreenVideoAd.onAdLoadSuccessCallback = callback;
        }

        public override void SetFullscreenVideoAdPlayStartListener(OnFullscreenVideoAdPlayStartDelegate callback)
        {
            FullscreenVideoAd.onAdPlayStartCallback = callback;
        }

        public override void SetFullscreenVideoAdPlayEndListener(OnFullscreenVideoAdPlayEndDelegate callback)
        {
            FullscreenVideoAd.onAdPlayEndCallback = callback;
        }

        public override void SetFullscreenVideoAdClickedListener(OnFullscreenVideoAdClickedDelegate callback)
        {
            FullscreenVideoAd.onAdClickedCallback = callback;
        }

        public override void SetFullscreenVideoAdClosedListener(OnFullscreenVideoAdClosedDelegate callback)
        {
            FullscreenVideoAd.onAdClosedCallback = callback;
        }

        public override void SetFullscreenVideoAdLoadErrorListener(OnFullscreenVideoAdLoadErrorDelegate callback)
        {
            FullscreenVideoAd.onAdLoadErrorCallback = callback;
        }

        public override void SetFullscreenVideoAdPlayErrorListener(OnFullscreenVideoAdPlayErrorDelegate callback)
        {
            FullscreenVideoAd.onAdPlayErrorCallback = callback;
        }


        /// <summary>
        /// Proxy for the fullscreen Java listener; its method names must match that interface.
        /// </summary>
        private class EventListener : AndroidJavaProxy
        {
            public EventListener()
                : base("com.sigmob.windad.fullscreenvideo.WindFullScreenVideoAdListener")
            {
            }

            int hashCode()
            {
                return this.GetHashCode();
            }

            void onFullScreenVideoAdLoadSuccess(string placementId)
            {
                Debug.Log("dll--onFullScreenVideoAdLoadSuccess " + placementId);
                FullscreenVideoAd.onAdLoadSuccessCallback?.Invoke(placementId);
            }


            void onFullScreenVideoAdPreLoadSuccess(string placementId)
            {
                Debug.Log("dll--onFullScreenVideoAdPreLoadSuccess " + placementId);
                //缓存成功后会回调该接口，回调入参可以判断对应广告位是否已经缓存好;已经缓存视频文件
                FullscreenVideoAd.onAdServerDidSuccessCallback?.Invoke(placementId);
            }

            void onFullScreenVideoAdPreLoadFail(string placementId)
            {
                Debug.Log("dll--onFullScreenVideoAdPreLoadFail " + placementId);
                //缓存视频文件失败
                FullscreenVideoAd.onAdServerDidFailCallback?.Invoke(placementId);
            }

            void onFullScreenVideoAdPlayStart(string placementId)
            {
                //点击开始播放视频,广告播放时触发
                Debug.Log("dll--onFullScreenVideoAdPlayStart " + placementId);
                FullscreenVideoAd.onAdPlayStartCallback?.Invoke(placementId);
            }

            void onFullScreenVideoAdPlayEnd(string placementId)
            {
                //视频播放结束
                Debug.Log("dll--onFullScreenVideoAdPlayEnd " + placementId);
                FullscreenVideoAd.onAdPlayEndCallback?.Invoke(placementId);
            }


            void onFullScreenVideoAdClicked(string placementId)
            {
                Debug.Log("dll--onFullScreenVideoAdClicked " + placementId);
                FullscreenVideoAd.onAdClickedCallback?.Invoke(placementId);
            }

            /// <summary>
            /// No reward info is passed here, so the closed delegate gets only the placement id.
            /// </summary>
            void onFullScreenVideoAdClosed(string placementId)
            {
                Debug.Log("dll--onFullScreenVideoAdClosed " + placementId);
                FullscreenVideoAd.onAdClosedCallback?.Invoke(placementId);
            }


            /// <summary>
            /// Same conversion as the rewarded listener: toString gives the message and
            /// getErrorCode gives the code.
            /// </summary>
            void onFullScreenVideoAdLoadError(AndroidJavaObject windAdError, string placementId)
            {
                var message = windAdError.Call<string>("toString");
                var code = windAdError.Call<int>("getErrorCode");
                Debug.Log("dll--onVideoAdLoadError " + message + ": code" + code + " :" + placementId);
                Error error = new Error(code, message);
                FullscreenVideoAd.onAdLoadErrorCallback?.Invoke(placementId, error);
            }

            void onFullScreenVideoAdPlayError(AndroidJavaObject windAdError, string placementId)
            {
                var message = windAdError.Call<string>("toString");
                var code = windAdError.Call<int>("getErrorCode");
                Debug.Log("dll--onVideoAdPlayError " + message + ": code" + code + " :" + placementId);
                Error error = new Error(code, message);
                FullscreenVideoAd.onAdPlayErrorCallback?.Invoke(placementId, error);
            }
        }
    }
}
