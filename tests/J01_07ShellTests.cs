/*
 * Scene tests for the shell scripts: settings sounds, the home and menu screens, scene switching,
 * coin and level bookkeeping in PlayerPrefs, money and sprite helpers, and the dressup panel's
 * button layout. Most tests build fresh objects through the Scene base class and set the public
 * fields each component reads. They then drive time with Run or Engine.Frame and assert on
 * positions, scales, active flags, sounds and the active scene. Tweened values are read after
 * fixed amounts of run time, so the asserted numbers depend on each tween's length and easing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class J01_07ShellTests : Scene
{
    /// <summary>
    /// The load tests read this name to see which scene a delayed load has reached so far.
    /// </summary>
    static string Active => SceneManager.GetActiveScene().name;

    [Fact]
    public void J01_SettingsManager_LevelSoundsAndParticleLoop()
    {
        // GameObject.Find goes by name, so the scene must already hold an object named
        // SettingPanel that carries a SettingsManager.
        var s = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();
        s.BtnClickSnd(); s.RevealSnd(); s.DropSnd(); s.LevelFinishSnd();
        // The four one-shot sounds must be played in call order, compared by clip name.
        Assert.Equal(new[] { "click", "reveal", "drop", "finish" }, fx.played.Select(c => c.name));
        // Index 3 picks settings.particleClips[3]. After a second of run, the particle source must
        // be playing that clip, and StopSounds must stop it.
        s.PlayParticleSnd(3);
        Run(1);
        Assert.True(particle.isPlaying);
        Assert.Same(settings.particleClips[3], particle.clip);
        s.StopSounds();
        Assert.False(particle.isPlaying);
    }

    [Fact]
    public void J02_HomeManager_TitlePopsAndBobsObjectsBounceIn()
    {
        var title = Obj("title", 0, 2);
        var moves = new[] { Obj("a", -5, 0), Obj("b", 5, 0) };
        var ends = new[] { Obj("ea", 0, -3), Obj("eb", 1, -3) };
        // Each move object is paired by index with an end pose: a goes from (-5, 0) to ea at (0,
        // -3), and b goes from (5, 0) to eb at (1, -3).
        Add<HomeManager>(Obj("home"), h => { h.Title = title; h.isTitleAnim = true; h.moveObjs = moves; h.endPoses = ends; });
        Run(.3f);
        // After 0.3 s the title's scale is still exactly 0, so its pop-in has not begun yet.
        Assert.Equal(0f, title.GetScale().x);
        Run(.7f);
        // At 1 s in total the title is partway through its scale-up, between 0.1 and 0.9.
        Assert.InRange(title.GetScale().x, .1f, .9f);
        Assert.InRange(moves[0].GetPosition().x, -.5f, 0); // bounce ease: 94 % at 0.8 of its time
        Run(1f);
        Assert.Equal(Vector3.one, title.GetScale());
        // Once the pop-in ends the title bobs about its start height: y = 2 +
        // 0.5·sin(2·Time.time). The next assert rules out a title that is still resting at 2.
        Assert.Equal(2 + .5f * Mathf.Sin(2 * Time.time), title.GetPosition().y, 4);
        Assert.NotEqual(2f, title.GetPosition().y, 2);
        // After 2 s both bounce tweens have landed exactly on their end poses, z included.
        Assert.Equal(new Vector3(0, -3, 0), moves[0].GetPosition());
        Assert.Equal(new Vector3(1, -3, 0), moves[1].GetPosition());
    }

    [Fact]
    public void J02_HomeManager_WithoutTitleAnimTitleStaysStill()
    {
        var title = Obj("title", 0, 2);
        // Only Title is set, and isTitleAnim is not, so after a second the title still has scale
        // one and position (0, 2, 0).
        Add<HomeManager>(Obj("home"), h => h.Title = title);
        Run(1);
        Assert.Equal(Vector3.one, title.GetScale());
        Assert.Equal(new Vector3(0, 2, 0), title.GetPosition());
    }

    /// <summary>
    /// Builds a MenuManager with two level names, the PlayerPrefs key menuReward, and fresh objects
    /// for the lock, reward, arrows and buttons. menuObj is the scrolled strip and may be null when
    /// only the reward check matters.
    /// </summary>
    MenuManager Menu(GameObject menuObj = null) => Add<MenuManager>(Obj("menu"), m =>
    {
        m.rewardName = "menuReward"; m.levelNames = new[] { "L0", "L1" };
        m.myLock = Obj("lock"); m.rewardObj = Obj("reward");
        m.arrowR = Obj("arrowR"); m.arrowL = Obj("arrowL");
        m.MenuObj = menuObj; m.RightBtn = Obj("right"); m.LeftBtn = Obj("left");
    });

    [Fact]
    public void J03_MenuManager_ScrollsArrowsRewardLockAndLoadsLevel()
    {
        var mo = Obj("menuObj", 44, 1);
        var m = Menu(mo);
        // With no reward saved under menuReward, the lock shows and the reward object takes no
        // raycasts.
        Run(.1f);
        Assert.True(m.myLock.activeSelf);
        Assert.False(m.rewardObj.GetComponent<CanvasGroup>().blocksRaycasts);

        // Holding arrow 0 moves the strip right by 1 per frame: 44 becomes 46 after two frames,
        // and the right button still shows.
        m.ArrowDownClickFun(0);
        Engine.Frame(); Engine.Frame();
        Assert.Equal(46f, mo.GetPosition().x);
        Assert.True(m.RightBtn.activeSelf);
        // The strip stops at 47, and hiding the right button marks that end of the scroll.
        Run(.1f);
        Assert.Equal(new Vector3(47, 1, 0), mo.GetPosition());
        Assert.False(m.RightBtn.activeSelf);

        // Arrow 1 shows the right button again at once. Releasing it after two frames stops the
        // strip at 45, so arrow 1 moves left.
        m.ArrowDownClickFun(1);
        Assert.True(m.RightBtn.activeSelf);
        Engine.Frame(); Engine.Frame();
        m.ArrowUpClickFun(1);
        Run(.1f);
        Assert.Equal(45f, mo.GetPosition().x);
        // Arrow 2 leaves the strip where it is.
        m.ArrowDownClickFun(2);
        Run(.1f);
        Assert.Equal(45f, mo.GetPosition().x);

        // Starting far left at -40, arrow 1 runs to the left end at -42 and hides the left button.
        mo.SetPosition(-40, 1, 0);
        m.ArrowDownClickFun(1);
        Run(.1f);
        Assert.Equal(-42f, mo.GetPosition().x);
        Assert.False(m.LeftBtn.activeSelf);

        // A scroll change hides both arrows.
        m.FromScrollChange();
        Assert.False(m.arrowL.activeSelf || m.arrowR.activeSelf);

        // A saved reward of "1" unlocks a new menu in its first frame: the lock is hidden and the
        // reward takes raycasts.
        PlayerPrefs.SetString("menuReward", "1");
        var m2 = Menu();
        Engine.Frame();
        Assert.False(m2.myLock.activeSelf);
        Assert.True(m2.rewardObj.GetComponent<CanvasGroup>().blocksRaycasts);

        // LoadLevel(1) plays the click sound and reaches Main after 0.25 s. Then, 0.1 s later, L1
        // (the levelNames entry at index 1) is active.
        m.LoadLevel(1);
        Assert.Equal("click", LastSound.name);
        Run(.25f);
        Assert.Equal("Main", Active);
        Run(.1f);
        Assert.Equal("L1", Active);
    }

    [Fact]
    public void J04_SwitchSceneCS_ReloadsAndLoadsNamedSceneAfterClick()
    {
        var sw = settings.gameObject.AddComponent<SwitchSceneCS>();
        var item = Obj("item");
        Run(.1f);
        // The load passes through Main first. item survives into Main and is gone once Menu is
        // active, so the load replaces the scene rather than adding to it.
        sw.LoadLevel("Menu");
        Assert.Equal("click", LastSound.name);
        Run(.25f);
        Assert.Equal("Main", Active);
        Assert.False(item == null);
        Run(.1f);
        Assert.Equal("Menu", Active);
        Assert.True(item == null);

        // This SettingPanel has its own SettingsManager and effect source. LoadCurrentScene plays
        // one click on that source, and reloading the active Menu scene removes item without any
        // run time.
        var p = Obj("SettingPanel");
        var s = p.AddComponent<SettingsManager>();
        s.effectSrc = p.AddComponent<AudioSource>();
        s.clickClip = Clip("click");
        sw = p.AddComponent<SwitchSceneCS>();
        item = Obj("item");
        Run(.1f);
        sw.LoadCurrentScene();
        Assert.Equal("click", s.effectSrc.played.Single().name);
        Assert.True(item == null);
        Assert.Equal("Menu", Active);
    }

    [Fact]
    public void J05_CommonManager_CoinsAndLevelProgress()
    {
        // Coins add up in the CoinCount int: 10 + 5 = 15, then 15 - 4 = 11.
        CommonManager.AddCoins(10);
        CommonManager.AddCoins(5);
        Assert.Equal(15, PlayerPrefs.GetInt("CoinCount"));
        CommonManager.RemoveCoins(4);
        Assert.Equal(11, PlayerPrefs.GetInt("CoinCount"));
        // Levels holds one character per level, and UpdateLevels sets the character at the given
        // index to 1. "0100" at index 2 gives "0110"; indices 1 and 0 then give "1110", and the
        // index already set stays 1.
        PlayerPrefs.SetString("Levels", "0100");
        CommonManager.UpdateLevels("Levels", 2);
        Assert.Equal("0110", PlayerPrefs.GetString("Levels"));
        CommonManager.UpdateLevels("Levels", 1);
        CommonManager.UpdateLevels("Levels", 0);
        Assert.Equal("1110", PlayerPrefs.GetString("Levels"));
    }

    [Fact]
    public void J06_CommonManager_RandMoneySpriteAndEyes()
    {
        // GenerateRandArray1 must return a permutation: sorted, it equals 0 to 5.
        Assert.Equal(Enumerable.Range(0, 6), CommonManager.GenerateRandArray1(new int[6], 6).OrderBy(i => i));

        var coin = Img("coin");
        coin.AddComponent<ObjManager>();
        coin.SetActive(false);
        var parent = Obj("purse", 3, 2);
        var sprs = new[] { Spr(), Spr(), Spr(200, 50) };
        // 37 is paid from the largest value down: 10 + 10 + 10 + 5 + 1 + 1, six coins. Each is a
        // clone of the inactive template, made active under the purse within 1.5 of it.
        var coins = CommonManager.GenerateMoney(37, coin, sprs, new[] { 1, 5, 10 }, parent.transform);
        Assert.Equal(new[] { 10, 10, 10, 5, 1, 1 }, coins.Select(c => c.GetComponent<ObjManager>().myID));
        Assert.Equal(6, parent.Length());
        Assert.All(coins, c => Assert.True(c.activeSelf && c.transform.parent == parent.transform && c.getDistance(parent) < 1.5f));
        // A coin takes the sprite at its value's index, the 200×50 sprite sets the 10-coin's size,
        // and each coin is named by its value.
        Assert.Same(sprs[2], coins[0].GetSprite());
        Assert.Equal(new Vector2(200, 50), coins[0].GetComponent<RectTransform>().sizeDelta);
        Assert.Equal("5", coins[3].name);

        // SetSprite scales the 256×128 sprite size by 50 per cent, giving 128×64.
        CommonManager.SetSprite(coin, Spr(256, 128), 50);
        Assert.Equal(new Vector2(128, 64), coin.GetComponent<RectTransform>().sizeDelta);

        var eye = Obj("eye").AddComponent<Animator>();
        eye.Play("open");
        // EyeControl switches to the named state, and calling it again while already in blink
        // keeps it there.
        CommonManager.EyeControl(eye, "blink");
        Assert.True(eye.GetCurrentAnimatorStateInfo(0).IsName("blink"));
        CommonManager.EyeControl(eye, "blink");
        Assert.True(eye.GetCurrentAnimatorStateInfo(0).IsName("blink"));
    }

    [Fact]
    public void J07_CommonManager_PanelButtonsFitTheGroupOnShowAndAreCentred()
    {
        var panel3 = Obj("panel3");
        panel3.AddComponent<Animator>();
        ((RectTransform)panel3.transform).sizeDelta = new Vector2(200, 500);
        // props sits at local y 50 in the 200×500 panel; its four slots are their own buttons.
        var props = Obj("props", 0, 50, panel3);
        var slots = Enumerable.Range(0, 4).Select(i => Img("s" + i, 0, 0, props)).ToArray();
        foreach (var g in slots) g.AddComponent<ObjManager>().btn = g;
        var m = Add<DressupManager>(Obj("dressup"), d =>
        {
            d.panel2 = Obj("panel2"); d.panel2S = Obj("panel2S"); d.panel3 = panel3; d.panel3S = Obj("panel3S");
            d.p3BtnUp = Obj("up"); d.p3BtnDown = Obj("down"); d.rewardBtnsParent = Obj("rewards");
            d.Panel3PropsParent = props; d.panel3Content = (RectTransform)Obj("content").transform;
            d.modelParts = new[] { Img("part") }; d.defaultStart = true; d.AutoButtonPosition = true;
            // One group entry with a zero gap, and seven props with 130×130 sprites.
            d.p3Groups = new[] { "43" }; d.propsGaps = new float[1]; d.panel3PropsCount = 7;
            d.panel3PropsSpr = Enumerable.Range(0, 7).Select(_ => Spr(130, 130)).ToArray();
        });
        Run(.1f);
        // Four 130-high buttons don't fit in 500 - 77 with 3 per gap: they shrink to 102. Three do fit.
        void Check(int n, float h)
        {
            var shown = slots.Take(n).ToArray();
            Assert.All(shown, b => Assert.Equal(new Vector2(h, h), b.GetComponent<RectTransform>().sizeDelta));
            // top is how far ShowPanel3Props moved props from 50. bottom is what the 423 usable
            // height leaves below the last button's lower edge. Equal values mean the column is
            // centred.
            float top = 50 - props.transform.localPosition.y;
            float bottom = 500 - 77 - top - (h / 2 - shown[n - 1].transform.localPosition.y);
            Assert.Equal(top, bottom, 3);
        }
        // Group 0 lays out four slots, and -1 lays out three.
        m.ShowPanel3Props(0);
        Check(4, 102);
        m.ShowPanel3Props(-1);
        Check(3, 130);
    }
}
