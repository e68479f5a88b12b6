/*
 * Tests the Wind.Advertisements plug-in against the SDK and Unity under stubs: each test drives
 * the plug-in's public entries and then checks either the state the SDK singletons recorded or the
 * ordered strings its callbacks append to events. xUnit builds a new instance for each test, so
 * the constructor selects Android again and reruns Init before every test, and events starts
 * empty. The listen helpers register callbacks that write each event with its id, error code and
 * message, so one list comparison checks order, count and content together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.sigmob.windad;
using com.sigmob.windad.rewardedVideo;
using com.unity3d.player;
using UnityEngine;
using Wind.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wind.Advertisements.Tests
{
    public class AdvertisementTests
    {
        private readonly List<string> events = new List<string>();

        public AdvertisementTests()
        {
            Application.platform = RuntimePlatform.Android;
            Advertisement.Init("app", "key");
        }

        [Fact]
        public void InitStartsSdkWithCurrentActivityAndEachNewCredentials()
        {
            WindAds sdk = WindAds.sharedAds();
            Assert.Same(UnityPlayer.currentActivity, sdk.activity);
            Assert.Equal(("app", "key"), (sdk.options.appId, sdk.options.apiKey));

            // A second Init replaces the options on the same SDK singleton instead of keeping the
            // first credentials.
            Advertisement.Init("app2", "key2");

            Assert.Equal(("app2", "key2"), (sdk.options.appId, sdk.options.apiKey));
        }

        [Fact]
        public void OffAndroidEveryEntryLogsAndReachesNoSdk()
        {
            // The private _ads field is cleared by reflection so that the null checks on
            // Instance() at the end see only what the off-Android calls leave behind.
            typeof(Advertisement).GetField("_ads", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Application.platform = RuntimePlatform.LinuxPlayer;
            WindAdOptions options = WindAds.sharedAds().options;
            WindAds.permissionActivity = null;
            // Debug.Log writes to standard output under stubs, so Console.Out is swapped for a
            // StringWriter and restored in finally, even if a call throws.
            TextWriter stdout = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                Advertisement.Init("off", "off");
                Advertisement.RequestPermission();
            }
            finally
            {
                Console.SetOut(stdout);
            }

            // Split yields one more piece than there are matches, so Length - 1 counts the log
            // line naming LinuxPlayer: exactly 2, one from Init and one from RequestPermission.
            Assert.Equal(2, log.ToString().Split("未找到对应平台实例：LinuxPlayer").Length - 1);
            // The same options object and a still-null permission activity show that neither call
            // reached the SDK.
            Assert.Same(options, WindAds.sharedAds().options);
            Assert.Null(WindAds.permissionActivity);
            Assert.Null(WindRewardVideoAdvertisement.Instance());
            Assert.Null(WindFullscreenVideoAdvertisement.Instance());
        }

        [Fact]
        public void RequestPermissionPassesTheCurrentActivity()
        {
            // A fresh activity object lets Assert.Same show that the activity is read when
            // RequestPermission runs, not kept from the Init in the constructor.
            UnityPlayer.currentActivity = new object();

            Advertisement.RequestPermission();

            Assert.Same(UnityPlayer.currentActivity, WindAds.permissionActivity);
        }

        [Fact]
        public void RewardedLoadReadyPlay()
        {
            WindRewardVideoAdvertisement ad = listenRewarded();

            ad.LoadRequest("r1");
            Assert.True(ad.Ready("r1"));
            ad.PlayAd("r1");

            // loadAd sends LoadSuccess then PreLoadSuccess, which become load and cached; show
            // sends start, end and a closed event whose reward info is complete, printed as True.
            Assert.Equal(new[] { "load r1", "cached r1", "play r1", "end r1", "closed r1 True" }, events);
            Assert.False(ad.Ready("r1"));
        }

        [Fact]
        public void RewardedPlayOfAnAdNotReadyFailsAtOnceWith610003()
        {
            listenRewarded().PlayAd("never-loaded");

            // Only the plug-in's 610003 arrives, not the 600102 that the SDK's show would send, so
            // the readiness check happens before the SDK is asked.
            Assert.Equal(new[] { "play failed never-loaded 610003 激励视频未准备好" }, events);
        }

        [Fact]
        public void RewardedSdkLoadErrorKeepsItsCodeAndText()
        {
            listenRewarded().LoadRequest("");

            // The empty id leaves two spaces after "load failed"; the SDK's 600101 code and its
            // toString text reach the callback as Code and Message.
            Assert.Equal(new[] { "load failed  600101 WindAdError{code=600101, message=placement id is empty}" }, events);
        }

        [Fact]
        public void RewardedListenerCalledByNameReachesTheLatestCallback()
        {
            WindRewardVideoAdvertisement ad = listenRewarded();
            ad.Ready("r2");
            // The proxy is taken before the click callback is replaced twice, yet it still reaches
            // the latest one, so it looks up the callback on each call.
            AndroidJavaProxy listener = WindRewardedVideoAd.sharedInstance().listener;
            ad.SetAdClickedListener(id => events.Add("first click " + id));
            ad.SetAdClickedListener(id => events.Add("click " + id));

            listener.Invoke("onVideoAdClicked", "r2");
            listener.Invoke("onVideoAdPlayError", new WindAdError(7, "broken"), "r2");
            listener.Invoke("onVideoAdPreLoadFail", "r2");
            // Setting null clears the callback: the last click adds nothing and throws nothing.
            ad.SetAdClickedListener(null);
            listener.Invoke("onVideoAdClicked", "r2");

            Assert.Equal(new[] { "click r2", "play failed r2 7 WindAdError{code=7, message=broken}", "cache failed r2" }, events);
        }

        [Fact]
        public void FullscreenLoadReadyPlay()
        {
            WindFullscreenVideoAdvertisement ad = listenFullscreen();

            ad.LoadRequest("f1");
            Assert.True(ad.Ready("f1"));
            ad.PlayAd("f1");

            Assert.Equal(new[] { "load f1", "cached f1", "play f1", "end f1", "closed f1" }, events);
            Assert.False(ad.Ready("f1"));
        }

        [Fact]
        public void FullscreenPlayOfAnAdNotReadyFailsAtOnceWith610003()
        {
            listenFullscreen().PlayAd("never-loaded");

            Assert.Equal(new[] { "play failed never-loaded 610003 全屏视频未准备好" }, events);
        }

        private WindFullscreenVideoAdvertisement listenFullscreen()
        {
            WindFullscreenVideoAdvertisement ad = WindFullscreenVideoAdvertisement.Instance();
            ad.SetFullscreenVideoAdLoadSuccessListener(id => events.Add("load " + id));
            ad.SetFullscreenVideoAdServerDidSuccessListener(id => events.Add("cached " + id));
            ad.SetFullscreenVideoAdPlayStartListener(id => events.Add("play " + id));
            ad.SetFullscreenVideoAdPlayEndListener(id => events.Add("end " + id));
            ad.SetFullscreenVideoAdClosedListener(id => events.Add("closed " + id));
            ad.SetFullscreenVideoAdPlayErrorListener((id, error) => events.Add("play failed " + id + " " + error.Code + " " + error.Message));
            return ad;
        }

        private WindRewardVideoAdvertisement listenRewarded()
        {
            WindRewardVideoAdvertisement ad = WindRewardVideoAdvertisement.Instance();
            ad.SetAdLoadSuccessListener(id => events.Add("load " + id));
            ad.SetAdServerDidSuccessListener(id => events.Add("cached " + id));
            ad.SetAdServerDidFailListener(id => events.Add("cache failed " + id));
            ad.SetAdLoadFailedListener((id, error) => events.Add("load failed " + id + " " + error.Code + " " + error.Message));
            ad.SetAdPlayListener(id => events.Add("play " + id));
            ad.SetAdVideoPlayEndListener(id => events.Add("end " + id));
            ad.SetAdClickedListener(id => events.Add("click " + id));
            ad.SetAdClosedListener((id, info) => events.Add("closed " + id + " " + info.IsCompletedView));
            ad.SetAdPlayFailedListener((id, error) => events.Add("play failed " + id + " " + error.Code + " " + error.Message));
            return ad;
        }
    }
}
