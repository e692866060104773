/*
 * Exercises three dress-up managers, DressupManager, DressupManagerjijo5 and SimpleDressup, on
 * scenes wired by Build. Build is typed dynamic so both panel-based managers take the same
 * inspector setup, and it stores the created objects in the test's fields for later asserts. A
 * test opens a part's props with ShowPanel3Props, then Drop replays a drag of a slot onto a model
 * part or into empty space. Assertions check which sprite each part ends up with, the sounds,
 * particles, popups, saved reward unlocks and the finish sequence. Tests that touch
 * CommonManager.dress restore it in a finally block.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class J15_17DressupTests : Scene
{
    /// <summary>
    /// Build fills these fields; xUnit creates a new instance for each test, so they never carry
    /// over between tests.
    /// </summary>
    GameObject panel2, panel3, props, content, rewards, reward, up, down, done, next, more, extra;
    GameObject[] slots, parts, pops;
    ParticleSystem[] ps;
    Sprite[] sprs;

    static GameObject Anim(string n, GameObject p = null) { var g = Obj(n, 0, 0, p); g.AddComponent<Animator>(); return g; }
    /// <summary>
    /// Checks the current state on animator layer 0 by name.
    /// </summary>
    static bool Is(GameObject g, string s) => g.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(s);
    static GameObject Off(string n) { var g = Img(n); g.SetActive(false); return g; }
    static bool Blocks(GameObject g) => g.GetComponent<CanvasGroup>().blocksRaycasts;
    static ParticleSystem Ps(string n, GameObject p = null) => Obj(n, 0, 0, p).AddComponent<ParticleSystem>();

    /// <summary>
    /// Makes a prop slot whose ObjManager points btn back at the slot itself and holds a
    /// one-element myParts array.
    /// </summary>
    static GameObject Slot(string n, GameObject p)
    {
        var g = Img(n, 0, 0, p);
        var o = g.AddComponent<ObjManager>();
        o.btn = g;
        o.myParts = new GameObject[1];
        return g;
    }

    /// <summary>The fields a dress-up scene wires in its inspector, shared by both managers.</summary>
    void Build(dynamic m, int n, int perPart, int nSlots = 4, bool scroll = false)
    {
        m.panel2 = panel2 = Anim("panel2"); m.panel2S = Anim("panel2S");
        m.panel3 = panel3 = Anim("panel3"); m.panel3S = Anim("panel3S");
        m.p3BtnUp = up = Obj("up"); m.p3BtnDown = down = Obj("down");
        m.Panel3PropsParent = props = Obj("props", 0, 0, panel3);
        content = Obj("content", 0, 0, m.panel3S);
        m.panel3Content = (RectTransform)content.transform;
        // Slots are placed under content when scroll is true and under the panel 3 props
        // otherwise; four is the default count.
        slots = Enumerable.Range(0, nSlots).Select(i => Slot("s" + i, scroll ? content : props)).ToArray();
        m.rewardBtnsParent = rewards = Obj("rewards");
        reward = Slot("reward", rewards);
        m.model = Obj("model");
        // Parts sit at (4, i), one unit apart, so a drop at a part's position lands on that part.
        m.modelParts = parts = Enumerable.Range(0, n).Select(i => Img("part" + i, 4, i)).ToArray();
        m.particles = ps = new[] { Ps("fx0"), Ps("fx1") };
        m.doneBtn = done = Off("done"); m.nextBtn = next = Off("next"); m.moreBtn = more = Off("more");
        m.popups = pops = new[] { Off("pop0"), Off("pop1") };
        m.extra = extra = Img("extra");
        // Sprites are laid out per part, perPart at a time, so prop k of part p uses sprs[p *
        // perPart + k]; with perPart 5, part 1 slot 1 gives sprs[6].
        m.hitValue = 1f; m.defaultStart = true; m.AutoButtonPosition = false; m.panel3PropsCount = perPart;
        m.IndividualPropSize = Enumerable.Repeat(100, n).ToArray(); m.propsGaps = new float[n];
        m.p3Groups = Enumerable.Repeat("4", n).ToArray();
        m.modelPropsSpr = sprs = Enumerable.Range(0, n * perPart).Select(_ => Spr()).ToArray();
        m.panel3PropsSpr = new Sprite[n * perPart];
        // One reward id, 1, which places the reward button over slot 1 in the default setup.
        m.rewardIds = new[] { 1 };
    }

    static void Drop(dynamic m, GameObject o, float x, float y)
    {
        m.BeginDrag(o);
        Pointer(x, y);
        m.OnDrag();
        m.EndDrag();
    }

    /// <summary>
    /// Drops onto another object by using its position as the pointer point.
    /// </summary>
    static void Drop(dynamic m, GameObject o, GameObject to) => Drop(m, o, to.GetPosition().x, to.GetPosition().y);

    [Fact]
    public void J15_DressupManager_DressesPartsUnlocksByVideoAndCarriesSprites()
    {
        var saved = CommonManager.dress;
        CommonManager.dress = new Sprite[8];
        try
        {
            // The mediation handler and video ads manager let the reward flow run; their
            // availability and completion events are wired to the manager below.
            Obj("ads").AddComponent<CG_MediationHandler>();
            var ad = Obj("video");
            var v = ad.AddComponent<VideoAdsManager>();
            bool end = false;
            var m = Add<DressupManager>(Obj("dressup"), d =>
            {
                // Part 0 has two groups of 3 and 1 props and part 1 has one group of 2, which
                // drives the paging checks below.
                Build(d, 2, 5); d.p3Groups = new[] { "31", "2" }; d.levelMode = "Dress";
                d.isRewardAvailable = true; d.videoAdObj = ad; d.isSpriteSetMode = true;
                Wire(d.OnComplete, () => end = true);
            });
            Wire(v.OnAvailable, m.VideoAdAvailable);
            Wire(v.OnComplete, m.VideoAdComplete);
            Run(.1f);
            Assert.True(panel2.activeSelf);

            m.ShowPanel3Props(0);
            Assert.True(Is(panel3, "Pane3Anim"));
            Assert.Equal(new[] { "0", "1", "2" }, slots.Where(s => s.activeSelf).Select(s => s.name));
            Assert.True(down.activeSelf && !up.activeSelf);
            // The reward button covers slot 1, and the slot ignores raycasts until it is unlocked.
            Assert.Equal(slots[1].GetPosition(), reward.GetPosition());
            Assert.False(Blocks(slots[1]));

            var home = slots[0].GetPosition();
            Drop(m, slots[0], parts[0]);
            Assert.Same(sprs[0], parts[0].GetSprite());
            Assert.Equal(settings.revealClip, LastSound);
            Assert.True(ps[0].isPlaying);
            Assert.Equal(home, slots[0].GetPosition());
            // A drop far from any part leaves part 0's sprite as it was.
            Drop(m, slots[2], -5, -5);
            Assert.Same(sprs[0], parts[0].GetSprite());

            // With an ad ready, UnlockReward opens the first popup; playing the ad hides it and
            // the reward button, unlocks slot 1 and plays the second particle.
            m.UnlockReward(reward);
            Assert.True(pops[0].activeSelf);
            m.PlayVideoAds();
            Assert.False(pops[0].activeSelf || reward.activeSelf);
            Assert.True(Blocks(slots[1]) && ps[1].isPlaying);
            m.UnlockReward(reward); // that ad is used up, and no new one has loaded
            Assert.True(pops[1].activeSelf && !pops[0].activeSelf);

            // Passing -1 is expected to move to part 0's second group: slot 0 now shows prop 3,
            // slot 1 hides and only the up arrow remains.
            m.ShowPanel3Props(-1);
            Assert.Equal("3", slots[0].name);
            Assert.False(slots[1].activeSelf);
            Assert.True(up.activeSelf && !down.activeSelf);

            m.ShowPanel3Props(1);
            Assert.False(done.activeSelf || down.activeSelf); // part 1 has one group
            Drop(m, slots[1], parts[1]);
            // Part 1 slot 1 gives sprs[1 * 5 + 1] = sprs[6]; dressing it shows the done button.
            Assert.Same(sprs[6], parts[1].GetSprite());
            Assert.True(done.activeSelf);
            m.LevelFinished();
            Assert.True(end && !done.activeSelf && Is(panel2, "Pane2AnimR") && Is(panel3, "Pane3AnimR"));
            m.LevelFinished1();
            Assert.True(next.activeSelf && more.activeSelf);
            Assert.Equal(settings.levelFinishClip, LastSound);

            // A later scene of the same level mode shows the chosen sprites and keeps the unlock.
            var chosen = new[] { sprs[0], sprs[6] };
            // Keeping settings across the scene load lets the second manager use the same sounds.
            Object.DontDestroyOnLoad(settings.gameObject);
            SceneManager.LoadScene("Show");
            var g = Add<DressupManager>(Obj("show"), d =>
            {
                // isSpriteGetMode makes the new manager show the sprites chosen in the earlier
                // scene, and the reward unlock saved for Dress keeps slot 1 usable.
                Build(d, 2, 5); d.levelMode = "Dress"; d.isRewardAvailable = true; d.isSpriteGetMode = true;
                d.modelPartImgs = parts.Select(p => p.GetComponent<Image>()).ToArray();
            });
            Run(.1f);
            Assert.Equal(chosen, parts.Select(p => p.GetSprite()));
            g.ShowPanel3Props(0);
            Assert.True(Blocks(slots[1]));
        }
        finally { CommonManager.dress = saved; }
    }

    [Fact]
    public void J15_DressupManager_DogHouseSetsEyeColourRuntimeCopyAndDummyFill()
    {
        Sprite[] Sprs(int k) => Enumerable.Range(0, k).Select(_ => Spr()).ToArray();
        // The name board gets 18 sprites, three sets of six, chosen through the part 1 choice.
        var board = Sprs(18);
        var roof = Sprs(6);
        var food = Sprs(6);
        var dummy = Img("dummy");
        dummy.SetActive(false);
        var tpl = Img("template");
        tpl.AddComponent<ObjManager>();
        var m = Add<DressupManager>(Obj("dressup"), d =>
        {
            Build(d, 6, 6); d.levelMode = "Dog"; d.extra = extra = tpl;
            d.NameBoardSpr = board; d.DoorSpr = Sprs(18); d.WindowSpr = Sprs(18);
            d.BackRoofSpr = roof; d.foodSpr = food; d.backRoof = Img("roof"); d.food = Img("food");
            d.isEyeClrChangeMode = true; d.eyeChangPartId = 3;
            d.eyeClrs = Enumerable.Range(0, 30).Select(i => new Color(i / 30f, 0, 0, 1)).ToArray();
            d.isRuntimeObjCreateMode = true; d.runtimeObjPartId = 2; d.runObjHitVal = 1;
            d.modelPartsDummy = new[] { dummy, null, null, null, null, null };
        });
        Run(.1f);
        // Before any choice, part 2's first slot shows board[0].
        m.ShowPanel3Props(2);
        Assert.Same(board[0], slots[0].GetSprite());

        m.ShowPanel3Props(1);
        // After prop 2 is chosen on part 1, part 2's slots show the name board from board[12], and
        // slot 1 gives board[13].
        Drop(m, slots[2], parts[1]);
        m.ShowPanel3Props(2);
        Assert.Same(board[12], slots[0].GetSprite());
        // In runtime-object mode, dropping on part 2 creates a copy as that part's first child,
        // carrying the chosen sprite.
        Drop(m, slots[1], parts[2]);
        var copy = parts[2].transform.GetChild(0).gameObject;
        Assert.Same(board[13], copy.GetSprite());

        m.ShowPanel3Props(3);
        // Eye colour mode on part 3 picks eyeClrs[3 * 6 + 1] = eyeClrs[19], whose red is 19/30,
        // and applies it to the extra image.
        Drop(m, slots[1], parts[3]);
        Assert.Equal(19 / 30f, extra.GetComponent<Image>().color.r, 4);

        m.ShowPanel3Props(4);
        Drop(m, slots[3], parts[4]);
        Assert.Same(food[3], m.food.GetSprite());

        m.ShowPanel3Props(0);
        // Part 0 slot 2 sets the back roof to roof[2] and shows the dummy, which fills part 0 over
        // time and hides once the fill ends, leaving it with sprs[2].
        Drop(m, slots[2], parts[0]);
        Assert.Same(roof[2], m.backRoof.GetSprite());
        Assert.True(dummy.activeSelf);
        Run(.25f);
        Assert.InRange(parts[0].GetComponent<Image>().fillAmount, .3f, .7f);
        Run(.5f);
        Assert.False(dummy.activeSelf);
        Assert.Same(sprs[2], dummy.GetSprite());
    }

    [Fact]
    public void J15_DressupManager_ScrollPageTreeHouseExtraAndTestModeReward()
    {
        var extras = new[] { Spr(), Spr(), Spr() };
        GameObject upS = Obj("upS"), downS = Obj("downS");
        var bar = Obj("bar").AddComponent<Scrollbar>();
        var m = Add<DressupManager>(Obj("dressup"), d =>
        {
            // Seven parts with seven props each, and seven slots placed under the scrolling
            // content.
            Build(d, 7, 7, 7, true); d.levelMode = "TreeHouse"; d.isScrollAvailable = true; d.p3BtnUpS = upS; d.p3BtnDownS = downS;
            d.ExtraSpr = extras; d.isRewardAvailable = true; d.isRewardTestMode = true; d.rewardIds = new[] { 44 };
        });
        Run(.1f);
        // Part 6 opens the scrolling panel, and its slots are named 42 to 48, which is 6 * 7 plus
        // 0 to 6.
        m.ShowPanel3Props(6);
        Assert.True(Is(m.panel3S, "Pane3Anim"));
        Assert.Equal(Enumerable.Range(42, 7).Select(i => "" + i), slots.Select(s => s.name));
        // The reward id 44 is slot 2 of this part, so the reward button moves into content over
        // slot 2.
        Assert.Equal(content.transform, reward.transform.parent);
        Assert.Equal(slots[2].GetPosition(), reward.GetPosition());
        // Test mode unlocks without an ad and saves 1 under the level mode name followed by 0.
        m.UnlockReward(reward);
        Assert.True(Blocks(slots[2]));
        Assert.Equal(1, PlayerPrefs.GetInt("TreeHouse0"));
        // Slot 2 sets extras[2] on the extra image and sprs[44] on part 6, and the slot goes back
        // under content.
        Drop(m, slots[2], parts[6]);
        Assert.Same(extras[2], extra.GetSprite());
        Assert.Same(sprs[44], parts[6].GetSprite());
        Assert.Equal(content.transform, slots[2].transform.parent);

        m.ShowPanel3Content(1);
        Assert.Equal(470, m.panel3Content.anchoredPosition.y);
        Assert.True(upS.activeSelf && !downS.activeSelf);
        bar.value = .5f;
        // The first Scroll3 at .5 does not yet show the down button; only after a quarter second
        // does a second call show both buttons.
        m.Scroll3(bar);
        Assert.False(downS.activeSelf);
        Run(.25f);
        m.Scroll3(bar);
        Assert.True(downS.activeSelf && upS.activeSelf);
        bar.value = .9f;
        // Near the end of the bar, at .9, the up button hides.
        m.Scroll3(bar);
        Assert.False(upS.activeSelf);
    }

    [Fact]
    public void J16_DressupManagerjijo5_HouseDecor1FillExtraCutLightAndReward()
    {
        var fill = Off("fillD");
        fill.AddComponent<Animator>();
        var cuts = Enumerable.Range(0, 4).Select(i => Obj("cut" + i)).ToArray();
        foreach (var c in cuts) { Anim("cutA", c).AddComponent<ParticleSystem>(); c.SetActive(false); }
        var light = Off("light");
        var lightBtn = Img("lightBtn");
        var lights = new[] { Spr(), Spr(20, 20) };
        var floats = new[] { Spr(), Spr() };
        var m = Add<DressupManagerjijo5>(Obj("decor"), d =>
        {
            // Eleven parts with seven props each; the fill overlay for part 0 starts hidden.
            Build(d, 11, 7); d.levelMode = "HouseDecor1"; d.ModelPartsD = new[] { fill };
            d.extraParicles = cuts; d.extraSprs = floats; d.myLight = light; d.lightBtn = lightBtn; d.lightBtnSprs = lights;
            d.isRewardAvailable = true;
        });
        Run(.1f);
        var old = fill.GetSprite();
        m.ShowPanel3Props(0);
        Assert.False(down.activeSelf || up.activeSelf); // one group
        // A drop away from part 0 leaves the overlay hidden.
        Drop(m, slots[3], -5, -5);
        Assert.False(fill.activeSelf);
        // On part 0 the overlay takes sprs[3] and plays fillColor while the part keeps its own
        // sprite.
        Drop(m, slots[3], parts[0]);
        Assert.Same(old, parts[0].GetSprite());
        Assert.Same(sprs[3], fill.GetSprite());
        Assert.True(fill.activeSelf && Is(fill, "fillColor"));
        Assert.True(ps[0].isPlaying);

        m.ShowPanel3Props(10);
        // Part 10 slot 1 uses sprs[10 * 7 + 1] = sprs[71], and the extra image takes floats[1].
        Drop(m, slots[1], parts[10]);
        Assert.Same(sprs[71], parts[10].GetSprite());
        Assert.Same(floats[1], extra.GetSprite());

        m.ShowPanel3Props(5);
        // Part 5 shows the first cut object, whose child plays its cut animation and particle.
        Drop(m, slots[0], parts[5]);
        var cut = cuts[0].transform.GetChild(0).gameObject;
        Assert.True(cuts[0].activeSelf && Is(cut, "cut") && cut.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(settings.revealClip, LastSound);

        // SwitchControl toggles the light and extra together; when on, the button takes the width
        // of the second sprite, made with Spr(20, 20).
        m.SwitchControl();
        Assert.True(light.activeSelf && extra.activeSelf);
        Assert.Equal(20, lightBtn.GetComponent<RectTransform>().sizeDelta.x);
        m.SwitchControl();
        Assert.False(light.activeSelf || extra.activeSelf);
        Assert.Same(lights[0], lightBtn.GetSprite());

        m.ShowPanel3Props(0);
        Assert.False(Blocks(slots[1]));
        // With no video ad object set, UnlockReward is expected to open the second popup straight
        // away.
        m.UnlockReward(reward);
        Assert.True(pops[1].activeSelf);
        // Playing the ad unlocks slot 1, hides the reward button and saves the key HouseDecor10.
        m.PlayVideoAds();
        Assert.True(Blocks(slots[1]));
        Assert.False(reward.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("HouseDecor10"));
    }

    [Fact]
    public void J16_DressupManagerjijo5_HouseDecorCarriesTheOverlaySprite()
    {
        var saved = CommonManager.dress;
        CommonManager.dress = new Sprite[8];
        try
        {
            var fill = Off("fillD");
            fill.AddComponent<Animator>();
            var m = Add<DressupManagerjijo5>(Obj("decor"), d =>
            {
                Build(d, 4, 4); d.levelMode = "HouseDecor"; d.ModelPartsD = new[] { fill }; d.isSpriteSetMode = true;
            });
            Run(.1f);
            m.ShowPanel3Props(0);
            // In sprite-set mode the overlay sprite, not the part sprite, is stored in
            // CommonManager.dress[0].
            Drop(m, slots[2], parts[0]);
            Assert.Same(sprs[2], fill.GetSprite());
            Assert.Same(sprs[2], CommonManager.dress[0]);
        }
        finally { CommonManager.dress = saved; }
    }

    [Fact]
    public void J16_DressupManagerjijo5_DressModePopsLowerPartsSkipsDressPartIdsAndFinishes()
    {
        bool end = false;
        var m = Add<DressupManagerjijo5>(Obj("dress"), d =>
        {
            // Part 3 is listed in dressPartIds, so the drop on it is expected to leave its sprite
            // unchanged.
            Build(d, 4, 4); d.levelMode = "Dress"; d.dressPartIds = new[] { 3 };
            Wire(d.OnComplete, () => end = true);
        });
        Run(.1f);
        var keep = parts[3].GetSprite();
        for (int i = 0; i < 4; i++)
        {
            m.ShowPanel3Props(i);
            // The same slot 2 is dropped on every part in turn, so part p gets sprs[p * 4 + 2]
            // where it applies.
            Drop(m, slots[2], parts[i]);
        }
        Assert.Same(sprs[2], parts[0].GetSprite());
        Assert.Same(sprs[10], parts[2].GetSprite());
        Assert.Same(keep, parts[3].GetSprite());
        Assert.Equal(1, parts[1].GetScale().x);
        // Part 2 starts at scale 0 right after the drop and is back to 1 after .8 seconds, when
        // the done button is also shown.
        Assert.Equal(0, parts[2].GetScale().x);
        Run(.8f);
        Assert.Equal(1, parts[2].GetScale().x);
        Assert.True(done.activeSelf);
        m.LevelFinished();
        Assert.True(end && Is(panel3, "Pane3AnimR"));
    }

    [Fact]
    public void J17_SimpleDressup_PieceSetsPartThenDoneEndsLevel()
    {
        var panel = Obj("panel");
        var part = Img("part", 4, 0);
        var pieces = new[] { Img("1", -3, 0, panel), Img("2", -3, 2, panel) };
        var run = Off("run");
        var fx = Ps("fx");
        var sprites = new[] { Spr(), Spr(), Spr() };
        bool end = false;
        var s = Add<SimpleDressup>(Obj("simple"), d =>
        {
            d.hand = Img("hand"); d.panel = panel; d.part = part; d.runObj = run; d.rewP = fx; d.hitValue = 1;
            d.doneBtn = done = Off("done"); d.nextBtn = next = Off("next"); d.moreBtn = more = Off("more");
            d.partSprs = sprites; d.isDefaultStart = true;
            Wire(d.OnComplete, () => end = true);
        });
        Run(.1f);
        // One tenth of a second in, the panel is partway through scaling up; by .8 seconds it has
        // reached full size.
        Assert.InRange(panel.GetScale().x, .05f, .3f);
        Run(.7f);
        Assert.Equal(1, panel.GetScale().x);

        var keep = part.GetSprite();
        // Piece 2 dropped at (0, -4), far from the part, changes nothing and the done button stays
        // hidden.
        s.BeginDrag(pieces[1]);
        Pointer(0, -4);
        s.Drag();
        s.EndDrag();
        Assert.False(done.activeSelf);
        Assert.Same(keep, part.GetSprite());

        // Beginning a drag shows runObj and makes the piece fully transparent.
        s.BeginDrag(pieces[0]);
        Assert.True(run.activeSelf);
        Assert.Equal(0, pieces[0].getAlpha());
        Pointer(4, 0);
        s.Drag();
        s.EndDrag();
        // Piece 1 sets partSprs[1] on the part, shows done, plays the particle, hides runObj and
        // restores the piece's alpha.
        Assert.Same(sprites[1], part.GetSprite());
        Assert.True(done.activeSelf && fx.isPlaying && !run.activeSelf);
        Assert.Equal(1, pieces[0].getAlpha());
        Assert.Equal(settings.revealClip, LastSound);

        // FromDone hides the done button at once; completion, the manager's deactivation and the
        // panel's scale 0 come only after .8 seconds.
        s.FromDone();
        Assert.False(done.activeSelf || end);
        Run(.8f);
        Assert.True(end);
        Assert.False(s.gameObject.activeSelf);
        Assert.Equal(0, panel.GetScale().x);
        s.LevelEnd();
        Assert.True(next.activeSelf && more.activeSelf);
        Assert.Equal(settings.levelFinishClip, LastSound);
    }
}
