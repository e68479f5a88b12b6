// The host's part, as a game script on an Android player does it: the player reports Android, then the game
// calls the plug-in and prints every event that arrives. Unity and the ad SDK are the stand-ins in stubs/.
using System;
using UnityEngine;
using Wind.Advertisements;

if (args.Length < 4)
{
    Console.WriteLine("usage: <appId> <apiKey> <rewardedPlacementId> <fullscreenPlacementId>");
    return 1;
}

// The platform has to read Android before Init: on any other platform the plug-in's entries only
// log, and Instance() gives null, so the listener calls below would fail.
Application.platform = RuntimePlatform.Android;
Advertisement.Init(args[0], args[1]);
Advertisement.RequestPermission();

WindRewardVideoAdvertisement rewarded = WindRewardVideoAdvertisement.Instance();
// Every listener is set before LoadRequest, because the SDK under stubs answers inside the call
// itself; a callback set afterwards would miss the load events.
rewarded.SetAdLoadSuccessListener(id => Console.WriteLine("rewarded load success: " + id));
rewarded.SetAdServerDidSuccessListener(id => Console.WriteLine("rewarded pre-load success: " + id));
rewarded.SetAdServerDidFailListener(id => Console.WriteLine("rewarded pre-load failed: " + id));
rewarded.SetAdLoadFailedListener((id, error) => Console.WriteLine("rewarded load failed: " + id + " " + error));
rewarded.SetAdPlayListener(id => Console.WriteLine("rewarded play: " + id));
rewarded.SetAdVideoPlayEndListener(id => Console.WriteLine("rewarded video play end: " + id));
rewarded.SetAdClickedListener(id => Console.WriteLine("rewarded clicked: " + id));
rewarded.SetAdClosedListener((id, info) => Console.WriteLine("rewarded closed: " + id + " " + info));
rewarded.SetAdPlayFailedListener((id, error) => Console.WriteLine("rewarded play failed: " + id + " " + error));

rewarded.LoadRequest(args[2]);
// Ready is true only between a successful load and the next play, since playing removes the
// placement from the SDK's loaded set; after PlayAd the same call would print false.
Console.WriteLine("rewarded ready: " + rewarded.Ready(args[2]));
rewarded.PlayAd(args[2]);

WindFullscreenVideoAdvertisement fullscreen = WindFullscreenVideoAdvertisement.Instance();
fullscreen.SetFullscreenVideoAdLoadSuccessListener(id => Console.WriteLine("full-screen load success: " + id));
fullscreen.SetFullscreenVideoAdServerDidSuccessListener(id => Console.WriteLine("full-screen pre-load success: " + id));
fullscreen.SetFullscreenVideoAdServerDidFailListener(id => Console.WriteLine("full-screen pre-load failed: " + id));
fullscreen.SetFullscreenVideoAdLoadErrorListener((id, error) => Console.WriteLine("full-screen load error: " + id + " " + error));
fullscreen.SetFullscreenVideoAdPlayStartListener(id => Console.WriteLine("full-screen play start: " + id));
fullscreen.SetFullscreenVideoAdPlayEndListener(id => Console.WriteLine("full-screen play end: " + id));
fullscreen.SetFullscreenVideoAdClickedListener(id => Console.WriteLine("full-screen clicked: " + id));
fullscreen.SetFullscreenVideoAdClosedListener(id => Console.WriteLine("full-screen closed: " + id));
fullscreen.SetFullscreenVideoAdPlayErrorListener((id, error) => Console.WriteLine("full-screen play error: " + id + " " + error));

// The full-screen kind follows the same order of set, load, check and play, but its closed event
// carries only the placement id, with no reward information.
fullscreen.LoadRequest(args[3]);
Console.WriteLine("full-screen ready: " + fullscreen.Ready(args[3]));
fullscreen.PlayAd(args[3]);
return 0;
