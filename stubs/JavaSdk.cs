// Stand-in for the Java side that the plug-in reaches through the JNI bridge stand-in: Unity's player class
// and the ad SDK's classes, named as the Java classes, with only the members the plug-in calls. It serves no
// ads: it keeps what the calls pass in and answers through the registered listener, calling it by name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        // The activity the player runs in; the host may put another in its place.
        public static object currentActivity = new object();
    }
}

namespace com.sigmob.windad
{
    public sealed class WindAds
    {
        private static readonly WindAds shared = new WindAds();

        public static object permissionActivity;

        public object activity;
        public WindAdOptions options;
        public bool started;

        public static WindAds sharedAds()
        {
            return shared;
        }

        public bool startWithOptions(object activity, WindAdOptions options)
        {
            this.activity = activity;
            this.options = options;
            started = activity != null && options != null
                && !string.IsNullOrEmpty(options.appId) && !string.IsNullOrEmpty(options.apiKey);
            return started;
        }

        /// <summary>
        /// Only records the activity; no permission is asked for, unlike the SDK call of this name.
        /// </summary>
        public static void requestPermission(object activity)
        {
            permissionActivity = activity;
        }
    }

    public sealed class WindAdOptions
    {
        public readonly string appId;
        public readonly string apiKey;

        public WindAdOptions(string appId, string apiKey)
        {
            this.appId = appId;
            this.apiKey = apiKey;
        }
    }

    public sealed class WindAdError
    {
        private readonly int code;
        private readonly string message;

        public WindAdError(int code, string message)
        {
            this.code = code;
            this.message = message;
        }

        public int getErrorCode()
        {
            return code;
        }

        public string toString()
        {
            return "WindAdError{code=" + code + ", message=" + message + "}";
        }
    }

    public abstract class WindAdRequest
    {
        public readonly string placementId;

        protected WindAdRequest(string placementId)
        {
            this.placementId = placementId;
        }
    }

    /// <summary>
    /// What each kind of video ad shares: the placements loaded and not yet shown, and the events sent
    /// to its listener, whose method names start with the kind's prefix.
    /// </summary>
    public abstract class WindVideoAd<TRequest> where TRequest : WindAdRequest
    {
        private readonly string listenerInterface;
        private readonly string eventPrefix;
        private readonly HashSet<string> loaded = new HashSet<string>();

        public AndroidJavaProxy listener { get; private set; }

        protected WindVideoAd(string listenerInterface, string eventPrefix)
        {
            this.listenerInterface = listenerInterface;
            this.eventPrefix = eventPrefix;
        }

        protected void setListener(AndroidJavaProxy listener)
        {
            if (listener == null || listener.javaInterface != listenerInterface)
            {
                throw new ArgumentException("listener is not a " + listenerInterface);
            }

            this.listener = listener;
        }

        /// <summary>
        /// Loads nothing: the outcome comes from the start flag and the placement id alone and is
        /// sent inside the call, unlike the SDK, which fetches the ad from its servers and reports
        /// later.
        /// </summary>
        public bool loadAd(TRequest request)
        {
            string placementId = request.placementId;
            WindAdError error = !WindAds.sharedAds().started ? new WindAdError(600100, "SDK not started")
                : string.IsNullOrEmpty(placementId) ? new WindAdError(600101, "placement id is empty")
                : null;
            if (error != null)
            {
                send("LoadError", error, placementId);
                return false;
            }

            loaded.Add(placementId);
            send("LoadSuccess", placementId);
            send("PreLoadSuccess", placementId);
            return true;
        }

        public bool isReady(string placementId)
        {
            return loaded.Contains(placementId);
        }

        /// <summary>
        /// The activity argument is ignored and no video is shown: play start, play end and close
        /// are sent at once, and the rewarded kind always reports the reward as complete.
        /// </summary>
        public bool show(object activity, TRequest request)
        {
            string placementId = request.placementId;
            if (!loaded.Remove(placementId))
            {
                send("PlayError", new WindAdError(600102, "ad not ready"), placementId);
                return false;
            }

            send("PlayStart", placementId);
            send("PlayEnd", placementId);
            sendClosed(placementId);
            return true;
        }

        protected abstract void sendClosed(string placementId);

        protected void send(string eventName, params object[] args)
        {
            listener?.Invoke(eventPrefix + eventName, args);
        }
    }
}

namespace com.sigmob.windad.rewardedVideo
{
    public sealed class WindRewardedVideoAd : WindVideoAd<WindRewardAdRequest>
    {
        private static readonly WindRewardedVideoAd shared = new WindRewardedVideoAd();

        private WindRewardedVideoAd()
            : base("com.sigmob.windad.rewardedVideo.WindRewardedVideoAdListener", "onVideoAd")
        {
        }

        public static WindRewardedVideoAd sharedInstance()
        {
            return shared;
        }

        public void setWindRewardedVideoAdListener(AndroidJavaProxy listener)
        {
            setListener(listener);
        }

        protected override void sendClosed(string placementId)
        {
            send("Closed", new WindRewardInfo(true), placementId);
        }
    }

    public sealed class WindRewardAdRequest : WindAdRequest
    {
        public WindRewardAdRequest(string placementId, string userId, object options)
            : base(placementId)
        {
        }
    }

    public sealed class WindRewardInfo
    {
        private readonly bool complete;

        public WindRewardInfo(bool complete)
        {
            this.complete = complete;
        }

        public bool isComplete()
        {
            return complete;
        }
    }
}

namespace com.sigmob.windad.fullscreenvideo
{
    public sealed class WindFullScreenVideoAd : WindVideoAd<WindFullScreenAdRequest>
    {
        private static readonly WindFullScreenVideoAd shared = new WindFullScreenVideoAd();

        private WindFullScreenVideoAd()
            : base("com.sigmob.windad.fullscreenvideo.WindFullScreenVideoAdListener", "onFullScreenVideoAd")
        {
        }

        public static WindFullScreenVideoAd sharedInstance()
        {
            return shared;
        }

        public void setWindFullScreenVideoAdListener(AndroidJavaProxy listener)
        {
            setListener(listener);
        }

        protected override void sendClosed(string placementId)
        {
            send("Closed", placementId);
        }
    }

    public sealed class WindFullScreenAdRequest : WindAdRequest
    {
        public WindFullScreenAdRequest(string placementId, string userId, object options)
            : base(placementId)
        {
        }
    }
}
