/*
 * Tests the reward and video pieces: a manager that locks items behind rewarded videos and saves
 * which ones are unlocked, a video ad manager with its three events, a static helper that shows a
 * video with a callback, a video player that pauses music, an eye blink animator, a flower
 * particle that persists across scenes, and a sorting layer setter. Video availability comes from
 * a CG_MediationHandler object. A frame lets a requested video load, noFill makes loads fail, and
 * tests clear CG_MediationHandler.Instance when they need to start with no handler.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class J22_28RewardVideoTests : Scene
{
    static GameObject Off(string name)
    {
        var go = Obj(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Creates the mediation handler on an object carrying its own type's name.
    /// </summary>
    static CG_MediationHandler Handler() => Obj("CG_MediationHandler").AddComponent<CG_MediationHandler>();

    /// <summary>Three locked items under "items" and a RewardManager saving under key.</summary>
    static RewardManager Rewards(string key, bool testing = false)
    {
        var items = Obj("items", 1, 1);
        var objs = new[] { Img("a", -2, 0, items), Img("b", 0, 0, items), Img("c", 2, 0, items) };
        var go = Obj("rewards");
        // A template button, hidden once the manager starts and used to make one button per item.
        // BtnOffset (0.5, 1) is the offset from each item to its button.
        var tpl = Img("RewardBtnD", 4, 4, go);
        tpl.AddComponent<ObjManager>();
        return Add<RewardManager>(go, r =>
        {
            r.rewardObjs = objs; r.RewardBtnD = tpl; r.adPop1 = Off("pop1"); r.adPop2 = Off("pop2");
            r.rewardPart = Obj("effect").AddComponent<ParticleSystem>();
            r.rewardName = key; r.isTesting = testing;
            r.rewardOnStart = r.alignWithObj = true; r.BtnOffset = new Rect(.5f, 1, 0, 0);
        });
    }

    static bool Drag(GameObject go) => go.GetComponent<CanvasGroup>().blocksRaycasts;

    /// <summary>
    /// The saved string holds one character per item, '0' for locked and '1' for unlocked. Example:
    /// after unlocking item 1 it reads "010".
    /// </summary>
    [Fact]
    public void J22_RewardManager_VideoRewardUnlocksItsItemAndSaves()
    {
        Handler();
        var r = Rewards("cars");
        Engine.Frame();

        Assert.Equal("000", PlayerPrefs.GetString("cars"));
        Assert.False(r.RewardBtnD.activeSelf);
        // Each clone is named RewardBtn-i, shares its item's parent, and sits at the item's
        // position plus (0.5, 1, 0). A locked item takes no drags.
        for (int i = 0; i < 3; i++)
        {
            var b = r.rewardBtns[i];
            Assert.Equal("RewardBtn-" + i, b.name);
            Assert.Equal(r.rewardObjs[i].transform.parent, b.transform.parent);
            Assert.Equal(r.rewardObjs[i].GetPosition() + new Vector3(.5f, 1, 0), b.GetPosition());
            Assert.True(b.activeSelf);
            Assert.False(Drag(r.rewardObjs[i]));
        }

        var btn = r.rewardBtns[1];
        // With a video loaded, a click opens the first popup. Playing the video hides that button
        // (alpha 0), plays the particle at it, unlocks only item 1 and saves the result.
        r.rewardAdClick(btn);
        Assert.True(r.adPop1.activeSelf);
        Assert.False(r.adPop2.activeSelf);
        r.closeAndPlayAd();

        Assert.False(r.adPop1.activeSelf);
        Assert.Equal(0f, btn.GetComponent<CanvasGroup>().alpha);
        Assert.True(r.rewardPart.isPlaying);
        Assert.Equal(btn.GetPosition(), r.rewardPart.gameObject.GetPosition());
        Assert.True(Drag(r.rewardObjs[1]));
        Assert.False(Drag(r.rewardObjs[0]) || Drag(r.rewardObjs[2]));
        Assert.Equal("010", PlayerPrefs.GetString("cars"));

        // No video until the next one loads; then a second reward through the resubscribed
        // handlers unlocks item 2 once.
        r.rewardAdClick(r.rewardBtns[2]);
        Assert.True(r.adPop2.activeSelf && !r.adPop1.activeSelf);
        Engine.Frame();
        r.rewardAdClick(r.rewardBtns[2]);
        r.closeAndPlayAd();
        Assert.Equal("011", PlayerPrefs.GetString("cars"));
    }

    [Fact]
    public void J22_RewardManager_SavedStateNoVideoAndTestMode()
    {
        // No mediation handler: no video ever loads. A short saved string is padded with locks.
        PlayerPrefs.SetString("toys", "1");
        // A saved "1" unlocks item 0 and leaves items 1 and 2 locked. The stored string is not
        // rewritten at start, so it stays "1".
        var r = Rewards("toys");
        Engine.Frame();
        Assert.False(r.rewardBtns[0].activeSelf);
        Assert.True(Drag(r.rewardObjs[0]));
        Assert.True(r.rewardBtns[2].activeSelf);
        Assert.False(Drag(r.rewardObjs[2]));
        Assert.Equal("1", PlayerPrefs.GetString("toys"));
        // With no video ready, a click opens the second popup instead of the first.
        r.rewardAdClick(r.rewardBtns[2]);
        Assert.True(r.adPop2.activeSelf);
        Assert.False(r.adPop1.activeSelf);

        // Test mode treats a video as ready.
        var t = Rewards("test", true);
        Engine.Frame();
        t.rewardAdClick(t.rewardBtns[0]);
        Assert.True(t.adPop1.activeSelf);
        Assert.False(t.adPop2.activeSelf);
    }

    [Fact]
    public void J23_VideoAdsManager_AvailableCompleteNotReady()
    {
        CG_MediationHandler.Instance = null; // a fresh run: no handler was ever made
        var log = "";
        var go = Obj("VideoAds");
        // Each event appends a letter, so the log records the events in order: A for available, C
        // for complete, N for not ready.
        var a = Add<VideoAdsManager>(go, v =>
        {
            Wire(v.OnAvailable, () => log += "A");
            Wire(v.OnComplete, () => log += "C");
            Wire(v.OnNotReady, () => log += "N");
        });
        // Without a handler, enabling logs no error (Dispose checks) and a show reports not ready.
        a.ShowRewardedAd();
        Assert.Equal("N", log);
        Assert.False(a.IsAvailable());

        var h = Handler();
        // Toggling the object off and on makes the manager pick up the handler created after it.
        // One frame then loads the requested video.
        go.SetActive(false);
        go.SetActive(true);
        log = "";
        Engine.Frame();
        Assert.Equal("A", log); // one enable asks for one ad
        Assert.True(a.IsAvailable());

        log = "";
        a.ShowRewardedAd();
        // A show fires complete and then not ready, and leaves no video available.
        Assert.Equal("CN", log);
        Assert.False(a.IsAvailable());

        // Handlers do not pile up over disable/enable, and a failed load reports not ready.
        h.noFill = true;
        go.SetActive(false);
        go.SetActive(true);
        log = "";
        Engine.Frame();
        Assert.Equal("N", log); // one failed load reports not ready once
        // A manual request after the failure loads again, and the next show completes normally.
        h.noFill = false;
        h.RequestRewardBasedVideo();
        Engine.Frame();
        log = "";
        a.ShowRewardedAd();
        Assert.Equal("CN", log);
    }

    /// <summary>
    /// Checks that the static helper runs its callback only for the video it showed, drops the
    /// callback when nothing is loaded, and runs a failure action when a load fails.
    /// </summary>
    [Fact]
    public void J24_VideoAdHandlerExample_RewardRunsCallbackOnce()
    {
        int n = 0, failed = 0;
        Action cb = () => n++;
        CG_MediationHandler.Instance = null;
        VideoAdHandlerExample.ShowRewardVideo(cb); // no mediation handler yet: nothing happens
        var h = Handler();
        // None loaded: a request is made and cb dropped.
        Assert.False(VideoAdHandlerExample.IsRewardedVideoAvailable());
        VideoAdHandlerExample.ShowRewardVideo(cb);
        Assert.Equal(0, n);
        Engine.Frame();
        Assert.True(VideoAdHandlerExample.IsRewardedVideoAvailable());

        VideoAdHandlerExample.ShowRewardVideo(cb);
        Assert.Equal(1, n);
        Assert.False(VideoAdHandlerExample.IsRewardedVideoAvailable());

        // Another rewarded video shown later does not run the earlier callback.
        h.RequestRewardBasedVideo();
        Engine.Frame();
        // A video shown straight through the handler does not reach the callback given earlier.
        h.ShowRewardBasedVideo();
        Assert.Equal(1, n);

        // A show with none loaded: the caller's failure action runs when the load fails.
        h.noFill = true;
        VideoAdHandlerExample.ShowRewardVideo(cb, () => failed++);
        h.RequestRewardBasedVideo();
        Engine.Frame();
        Assert.Equal(1, failed);
    }

    [Fact]
    public void J25_VideoControl_PlayPausesMusicUntilClipEnds()
    {
        // Looping background music stands in for the game music that the video should pause.
        bgm.clip = Clip("bgm");
        bgm.loop = true;
        bgm.Play();
        var img = Off("VideoImg");
        var close = Off("closeBtn");
        var player = img.AddComponent<VideoPlayer>();
        // The clip lasts 2 s, so the player is still showing at 1.9 s and closed by 2.1 s, and the
        // music resumes then.
        player.clip = new VideoClip(2);
        var v = Add<VideoControl>(Obj("video"), c => { c.VideoImg = img; c.closeBtn = close; c.video = player; });
        Engine.Frame();

        v.StartPlay();
        Assert.True(img.activeSelf && close.activeSelf && player.isPlaying);
        Assert.False(bgm.isPlaying);
        Run(1.9f);
        Assert.True(img.activeSelf);
        Assert.False(bgm.isPlaying);
        Run(.2f);
        Assert.False(img.activeSelf || close.activeSelf);
        Assert.True(bgm.isPlaying);

        // Ending early stops the player and resumes the music at once, and the music keeps playing
        // afterwards.
        v.StartPlay();
        Run(.5f);
        v.EndPlay();
        Assert.False(img.activeSelf || close.activeSelf || player.isPlaying);
        Assert.True(bgm.isPlaying);
        Run(.1f);
        Assert.True(bgm.isPlaying);
    }

    /// <summary>
    /// Builds three sprites named name0 to name2, so a blink frame can be read from the image's
    /// sprite name.
    /// </summary>
    static Sprite[] Set(string name) =>
        Enumerable.Range(0, 3).Select(i => { var s = Spr(); s.name = name + i; return s; }).ToArray();

    [Fact]
    public void J26_EyeBlinkControl_BlinksFramesOfItsSetAtItsPosition()
    {
        var pos0 = Obj("pos0", 1, 2);
        var pos1 = Obj("pos1", -3, 1);
        pos1.transform.localScale = new Vector3(-1, 1, 1);
        var eye = Img("eye");
        var e = Add<EyeBlinkControl>(eye, c =>
        {
            c.isScriptControl = true; c.myPos = new[] { pos0, pos1 };
            c.sprs0 = Set("a"); c.sprs1 = Set("b");
        });
        var img = eye.GetComponent<Image>();
        string log = "";
        // Steps 60 frames per second of s, appending the current sprite name, or "-" when the
        // image is disabled, only when it changes. A blink therefore reads as a0a1a2a1a0 between
        // dashes.
        void Watch(float s)
        {
            for (int f = (int)(s * 60); f > 0; f--)
            {
                Engine.Frame();
                var st = img.enabled ? img.sprite.name : "-";
                if (!log.EndsWith(st)) log += st;
            }
        }

        // For about 2 s the eye stays hidden at myPos[0]. Within the next 5.6 s it blinks twice
        // through set a.
        Watch(1.95f);
        Assert.Equal("-", log);
        Assert.Equal(pos0.GetPosition(), eye.GetPosition());
        Watch(5.6f);
        Assert.StartsWith("-a0a1a2a1a0-a0a1a2a1a0-", log);

        // Index 9 is out of range for the two sets; the blink that follows still uses set b,
        // chosen by index 1. SetPosition copies both position and the mirrored scale of pos1.
        e.SetSprite(1);
        e.SetSprite(9);
        e.SetPosition(1);
        Assert.Equal(pos1.GetPosition(), eye.GetPosition());
        Assert.Equal(pos1.GetScale(), eye.GetScale());
        log = "";
        Watch(4.5f);
        Assert.Contains("-b0b1b2b1b0-", log);
    }

    [Fact]
    public void J27_FlowerParticle_HiddenKeptSingleAndPlays()
    {
        // Makes a flower object tagged Respawn with two child particle systems.
        FlowerParticle Flower()
        {
            var go = Obj("Flower");
            go.tag = "Respawn";
            var ps = new[] { Obj("p0", 0, 0, go).AddComponent<ParticleSystem>(), Obj("p1", 0, 0, go).AddComponent<ParticleSystem>() };
            return Add<FlowerParticle>(go, f => f.FlowerP = ps);
        }
        var f = Flower();
        // The particle children start inactive.
        Assert.All(f.FlowerP, p => Assert.False(p.gameObject.activeSelf));
        var other = Obj("other");
        // Loading a scene destroys the plain object but keeps the flower. A second flower made
        // later destroys itself, so only the first one remains.
        SceneManager.LoadScene("Level2");
        Assert.True(other == null);
        Assert.False(f == null);

        var copy = Flower();
        Assert.True(copy == null);
        Assert.False(f == null);

        // Playing activates and starts every child particle system.
        f.PlayFlowerParticle();
        Assert.All(f.FlowerP, p => Assert.True(p.gameObject.activeSelf && p.isPlaying));
    }

    [Fact]
    public void J28_SortingLayerOrder_MovesParticlesToParticleLayer()
    {
        var go = Obj("sparks");
        go.AddComponent<ParticleSystem>();
        go.AddComponent<SortingLayerOrder>();
        var rend = go.GetComponent<Renderer>();
        // The renderer is still on the Default layer until the first frame, when the component
        // moves it to the Particle layer.
        Assert.Equal("Default", rend.sortingLayerName);
        Engine.Frame();
        Assert.Equal("Particle", rend.sortingLayerName);
    }
}
