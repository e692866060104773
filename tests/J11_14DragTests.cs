/*
 * Drives four drag-and-drop level managers through scenes built from the Scene base helpers. Each
 * test creates objects, assigns them to the manager inside the Add callback and advances time with
 * Run before and between steps. Every drag goes through D, which calls a begin handler, moves the
 * pointer, then calls the drag and end handlers in that fixed order. Assertions read back object
 * names, active state, positions, counter text and the last sound played. A local done counter,
 * wired to the completion event, checks that a level reports it finished once.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J11_14DragTests : Scene
{
    /// <summary>
    /// Builds an image through Img, passing .5f as the fifth argument, and deactivates it before
    /// returning, so callers get an object that starts hidden.
    /// </summary>
    static GameObject Off(string n, float x = 0, float y = 0)
    {
        var g = Img(n, x, y, null, .5f);
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Creates k objects named n0 to n(k-1), all at the same (x, y); with on false each one is
    /// built through Off, so the whole set starts inactive.
    /// </summary>
    static GameObject[] Set(string n, int k, float x, float y, bool on = true) =>
        Enumerable.Range(0, k).Select(i => on ? Img(n + i, x, y) : Off(n + i, x, y)).ToArray();

    /// <summary>
    /// Replays one drag. The begin handler runs before the pointer moves, so it still sees the old
    /// pointer. The drag handler runs after the move to (x, y), so the end handler judges the drop
    /// at that point.
    /// </summary>
    static void D(Action<GameObject> begin, Action drag, Action end, GameObject o, float x, float y)
    {
        begin(o); Pointer(x, y); drag(); end();
    }

    [Fact]
    public void J11_DragAndDropManager_GroupsDropsCountsAndMovesBinBack()
    {
        // All three items start at (-4, -2), which is where a refused drop is expected to send an
        // item back.
        var objs = Imgs("item", 3, -4, -2);
        var ends = Set("end", 3, 0, 0);
        var bin = Img("bin", 10, 0);
        var hit1 = Img("hit", -4, 3);
        var poses = new[] { Obj("out", 10, 0), Obj("in", 4, 0) };
        var txt = Obj("count").AddComponent<Text>();
        int done = 0;
        var m = Add<DragAndDropManager>(Obj("DnD"), d =>
        {
            // DragHit lists the bin first and hit1 second; the drops below show group 0 items land
            // on the bin and the group 1 item lands on hit1.
            d.DragObjects = objs; d.DragHit = new[] { bin, hit1 }; d.DragEndObjects = ends;
            // ItemSeparator sizes the groups as 2 then 1; the renaming checked below gives items 0
            // and 1 group 0 and item 2 group 1, each name ending with the item's own index.
            d.ItemSeparator = new[] { "2", "1" }; d.dustbinMovePoses = poses; d.countTxt = txt;
            d.StarParticle = Obj("star").AddComponent<ParticleSystem>(); d.isStartMove = d.isEndMove = true;
        });
        Wire(m.onCompleteDrag, () => done++);
        // After one second the items still carry their original names; only after a further 1.1
        // seconds are they renamed.
        Run(1);
        Assert.Equal("item0", objs[0].name);
        Run(1.1f);
        Assert.Equal(new[] { "DragObjects-0-0", "DragObjects-0-1", "DragObjects-1-2" }, objs.Select(o => o.name));
        Assert.True(objs[2].GetComponent<CanvasGroup>().blocksRaycasts);
        // Targets start hidden and appear only when a matching item is dropped.
        Assert.False(ends[0].activeSelf);
        // With isStartMove set, the bin has slid from its start at (10, 0) to the in position (4,
        // 0), which the drop points below aim at.
        Assert.Equal(poses[1].GetPosition(), bin.GetPosition());

        // Item 2 belongs to group 1, so dropping it at (4, 1) over the bin is refused and it
        // returns to its start position.
        D(m.beginDragItems, m.onDragItems, m.EndDragItems, objs[2], 4, 1);
        Assert.True(objs[2].activeSelf);
        Assert.Equal(new Vector3(-4, -2, 0), objs[2].GetPosition());
        // Item 0 is group 0, so the bin accepts it: the item hides, its own target ends[0] shows,
        // and the counter reads 1/3 without spaces.
        D(m.beginDragItems, m.onDragItems, m.EndDragItems, objs[0], 5, 1);
        Assert.False(objs[0].activeSelf);
        Assert.True(ends[0].activeSelf);
        Assert.Equal("1/3", txt.text);
        Assert.Equal(settings.revealClip, LastSound);
        // Item 1 also goes to the bin, and item 2 goes to (-4, 2) beside hit1 at (-4, 3),
        // completing all three drops.
        D(m.beginDragItems, m.onDragItems, m.EndDragItems, objs[1], 4, 0);
        D(m.beginDragItems, m.onDragItems, m.EndDragItems, objs[2], -4, 2);
        Assert.Equal("3/3", txt.text);
        Assert.True(ends[2].activeSelf);
        // Completion fires exactly once, and the manager object is expected to deactivate itself.
        Assert.Equal(1, done);
        Assert.False(m.gameObject.activeSelf);
        // With isEndMove set, the bin slides back to the out position during the following 1.1
        // seconds.
        Run(1.1f);
        Assert.Equal(poses[0].GetPosition(), bin.GetPosition());
    }

    [Fact]
    public void J11_DragAndDropManager_FreezeModeAndFridgeEnd()
    {
        var objs = Imgs("item", 2, -4, 0);
        var ends = Set("end", 2, 0, 0);
        // The first target starts grey and half transparent so the drop can be seen to restore it
        // to white.
        ends[0].SetColor(new Color(.5f, .5f, .5f, .5f));
        int done = 0;
        var m = Add<DragAndDropManager>(Obj("DnD"), d =>
        {
            d.DragObjects = objs; d.DragHit = new[] { Img("fridge", 4, 0) }; d.DragEndObjects = ends;
            // A single group of two items shares the one fridge target; CustomEndMode and
            // LevelName are set alongside freeze mode.
            d.ItemSeparator = new[] { "2" }; d.isFreezeMode = d.CustomEndMode = true; d.LevelName = "Fridge";
        });
        Wire(m.onCompleteDrag, () => done++);
        Run(1.1f);
        D(m.beginDragItems, m.onDragItems, m.EndDragItems, objs[0], 4, 0);
        Assert.Equal(Color.white, ends[0].GetComponent<Image>().color);
        // With freeze mode on, a second drop right after the first is refused: the item stays out
        // and its target stays hidden.
        D(m.beginDragItems, m.onDragItems, m.EndDragItems, objs[1], 4, 0);
        Assert.True(objs[1].activeSelf);
        Assert.False(ends[1].activeSelf);
        // Clearing isFreeze by hand lets the same drop succeed on the next try.
        m.isFreeze = false;
        D(m.beginDragItems, m.onDragItems, m.EndDragItems, objs[1], 4, 0);
        Assert.True(ends[1].activeSelf);
        Assert.Equal(1, done);
        // Unlike the first test, the manager is expected to stay active after completion in this
        // mode.
        Assert.True(m.gameObject.activeSelf);
    }

    [Fact]
    public void J12_DustbinCleanup_SortsIntoDustbinsWithLid()
    {
        var root = Obj("Cleanup");
        // Both bins share the name Dustbin, and the lid is a child of the first; the asserts after
        // setup show the manager finds them under root by itself.
        var bin0 = Img("Dustbin", 4, 0, root);
        var lid = Img("Lid", 4, 1, bin0);
        var bin1 = Img("Dustbin", -4, 3, root);
        // The two pose objects are named DustBinOutPos and DustBinInPos and parented to root, so
        // the manager can pick them up into dustbinMovePoses.
        var poses = new[] { Obj("DustBinOutPos", 10, 0, root), Obj("DustBinInPos", 4, 0, root) };
        GameObject items = Obj("Items"), ends = Obj("Ends");
        // Items sit at x = -2, -1 and 0 on y = -3, so item 2 starts at (0, -3), the position a
        // refused drop must restore.
        for (int i = 0; i < 3; i++) { Img("item" + i, i - 2, -3, items); Img("end" + i, 0, 0, ends); }
        var txt = Obj("count").AddComponent<Text>();
        int done = 0;
        var m = Add<DustbinCleanup>(root, d =>
        {
            d.DragObjectParent = items; d.DragEndObjectParent = ends; d.ItemSeparator = new[] { "2", "1" };
            d.dragCountText = txt; d.CanLidAnimMode = true;
        });
        Wire(m.onCompleteDrag, () => done++);
        Run(.1f);
        var it = m.DragObjects;
        Assert.Same(items.transform.GetChild(2).gameObject, it[2]);
        Assert.Equal("DragObjects-1-2", it[2].name);
        Assert.Equal(new[] { bin0, bin1 }, m.DragHit);
        Assert.Equal(poses, m.dustbinMovePoses);
        Assert.Same(lid, m.DustbinLid);
        Assert.False(m.DragEndObjects[0].activeSelf);
        // This manager formats the counter with spaces around the slash.
        Assert.Equal("0 / 3", txt.text);

        // Reads the lid's rotation about z, the angle the hover checks compare.
        float Z() => lid.transform.eulerAngles.z;
        // A held item calls onDragItems every frame; the lid gets there all the same.
        void Hold(float x, float y) { Pointer(x, y); for (int f = 0; f < 66; f++) { m.onDragItems(); Engine.Frame(); } }
        // Item 2 is in group 1, whose bin is bin1; the lid of bin0 still opens while the item
        // hovers over bin0.
        m.beginDragItems(it[2]);
        // Hovering near bin0 at (4, -1) is expected to turn the lid to -40 degrees; moving away to
        // (0, -3) returns it to 0.
        Hold(4, -1);
        Assert.Equal(-40f, Z(), 3);
        Hold(0, -3);
        Assert.Equal(0f, Z(), 3);
        // Releasing item 2 over bin0 is refused: the lid stays open, the item returns to (0, -3)
        // and the count stays 0 / 3.
        Pointer(4, -1); m.onDragItems(); m.EndDragItems(); Run(1.1f);
        Assert.Equal(-40f, Z(), 3);
        Assert.True(it[2].activeSelf);
        Assert.Equal(new Vector3(0, -3, 0), it[2].GetPosition());
        Assert.Equal("0 / 3", txt.text);

        // Item 0 is in group 0, so bin0 accepts it; after 1.1 seconds the lid has closed again and
        // the drop clip was the last sound.
        D(m.beginDragItems, m.onDragItems, m.EndDragItems, it[0], 4, -1);
        Run(1.1f);
        Assert.Equal(0f, Z(), 3);
        Assert.False(it[0].activeSelf);
        Assert.True(m.DragEndObjects[0].activeSelf);
        Assert.Equal("1 / 3", txt.text);
        Assert.Equal(settings.dropClip, LastSound);
        // Item 1 lands at (3, 0) near bin0 and item 2 at (-4, 2) near bin1 at (-4, 3), finishing
        // the level.
        D(m.beginDragItems, m.onDragItems, m.EndDragItems, it[1], 3, 0);
        D(m.beginDragItems, m.onDragItems, m.EndDragItems, it[2], -4, 2);
        Assert.Equal("3 / 3", txt.text);
        Assert.Equal(1, done);
    }

    [Fact]
    public void J13_FootBallCleanup_WholeLevel()
    {
        // Twenty-three pieces of litter named 0 to 22 start at (-8, -4); their targets e0 to e22
        // start hidden.
        var lit = Set("", 23, -8, -4);
        var litEnd = Set("e", 23, 0, 0, false);
        var tools = Set("tool", 5, 0, 8);
        // Each tool gets two particle children; the grass step later checks the second one plays.
        foreach (var t in tools)
            for (int k = 0; k < 2; k++) Obj("c" + k, 0, 8, t).AddComponent<ParticleSystem>();
        // The bin and the Hit point both sit at (5, 0), the spot litter must be dropped near.
        GameObject bin = Img("bin", 5, 0), binEnd = Obj("binEnd", 12, 0), inner = Obj("inner", 0, -3);
        GameObject dust = Img("dust", -3, -1), grass = Img("grass", 3, -1), loader = Off("loader"), bar = Obj("bar");
        bar.SetScale(0, 1, 1);
        // Three net hit points at x = -2, 0 and 2 on y = 2, each paired with a hidden hammer of
        // the same index.
        var hits = new[] { Obj("h0", -2, 2), Obj("h1", 0, 2), Obj("h2", 2, 2) };
        var hammers = Set("hammer", 3, 0, 2, false);
        var parts = Set("part", 3, 0, 2);
        var netDust = Set("nd", 3, 0, 2);
        var sprs = new[] { Spr(), Spr(), Spr() };
        var fin = Set("fin", 4, 0, 2, false);
        var txt = Obj("txt").AddComponent<Text>();
        var star = Obj("star").AddComponent<ParticleSystem>();
        var hand = Img("hand");
        var m = Add<FootBallCleanup>(Obj("Level"), f =>
        {
            f.DragObj = lit; f.DragEndObj = litEnd; f.PropArr = tools; f.NetHitArr = hits; f.HammerAnimArr = hammers;
            f.NetParts = parts; f.NetDust = netDust; f.NetSpr = sprs; f.NetClear = new bool[3];
            f.Hit = Obj("Hit", 5, 0); f.StarPart = star.gameObject; f.HandAnim = hand; f.DustBin = bin;
            f.DustBinEndpos = binEnd; f.InnerPos = inner; f.DustObj = dust; f.GrassObj = grass; f.NetObj = Obj("net", 0, 2);
            // The four hidden fin objects become the final net, ball, final particle and next
            // button, all expected to appear at the end.
            f.FinalNet = fin[0]; f.Ball = fin[1]; f.FinalPart = fin[2]; f.NextBtn = fin[3];
            f.Loader = loader; f.LoaderBar = bar; f.txt = txt;
        });
        Run(.1f);
        Assert.Equal("0 / 23", txt.text);
        // A drop at the origin is too far from Hit, so litter 0 goes back to its start.
        D(m.OnBeginDrag, m.OnDrag, m.OnEndDrag, lit[0], 0, 0);
        Assert.True(lit[0].activeSelf);
        Assert.Equal(new Vector3(-8, -4, 0), lit[0].GetPosition());
        // Every piece dropped at (6, 1) near Hit is accepted; each plays the drop clip once,
        // giving 23 plays, and the hand hint hides.
        foreach (var o in lit) D(m.OnBeginDrag, m.OnDrag, m.OnEndDrag, o, 6, 1);
        Assert.Equal("23 / 23", txt.text);
        Assert.All(litEnd, e => Assert.True(e.activeSelf));
        Assert.Equal(460, star.particleCount);
        Assert.Equal(23, fx.played.Count(c => c == settings.dropClip));
        Assert.False(hand.activeSelf);

        // After 2.1 seconds the bin has moved to its end position and the first tool has moved to
        // the inner position.
        Run(2.1f);
        Assert.Equal(binEnd.GetPosition(), bin.GetPosition());
        Assert.Equal(inner.GetPosition(), tools[0].GetPosition());
        Assert.True(hand.activeSelf);
        m.DustCleanBeginDrag(tools[0]);
        Pointer(-3, -1);
        // Ten drag calls over the dust at (-3, -1) are expected to show the loader and fill its
        // bar to .05, with the first particle clip set.
        for (int i = 0; i < 10; i++) m.DustCleanDrag();
        Assert.True(loader.activeSelf);
        Assert.Equal(.05f, bar.GetScale().x, 4);
        Assert.Equal(settings.particleClips[0], particle.clip);
        // The loop stops as soon as the dust hides or after 300 calls, so a cleaner that never
        // finishes ends the loop and the asserts then fail.
        for (int i = 0; i < 300 && dust.activeSelf; i++) m.DustCleanDrag();
        Assert.False(dust.activeSelf);
        Assert.False(tools[0].activeSelf);
        Assert.False(loader.activeSelf);
        Run(1.1f);
        Assert.Equal(inner.GetPosition(), tools[1].GetPosition());

        m.GrassCleanBeginDrag(tools[1]);
        Pointer(3, -1);
        // Grass cleaning follows the same loop; once done, the bar is reset to 0 for the next
        // tool.
        for (int i = 0; i < 300 && grass.activeSelf; i++) m.GrassCleanDrag();
        Assert.False(grass.activeSelf);
        Assert.True(tools[1].transform.GetChild(1).GetComponent<ParticleSystem>().particleCount > 0);
        Assert.Equal(0f, bar.GetScale().x);
        Run(1.1f);
        Assert.Equal(inner.GetPosition(), tools[2].GetPosition());

        // The index maps to x = 2i - 2, so 0, 0, 1, 2 hit h0 twice, then h1, then h2; each hit
        // shows its hammer, and the tool stays out until the last.
        foreach (int i in new[] { 0, 0, 1, 2 })
        {
            Assert.True(tools[2].activeSelf);
            D(m.NetCleanBeginDrag, m.NetCleanDrag, m.NetCleanEnddrag, tools[2], 2 * i - 2, 2);
            Assert.True(hammers[i].activeSelf);
        }
        Assert.False(tools[2].activeSelf);
        Assert.Equal(settings.particleClips[9], particle.clip);
        // After 1.05 seconds each net part shows the sprite at the same index in NetSpr and every
        // hammer has hidden again.
        Run(1.05f);
        Assert.Equal(sprs, parts.Select(p => p.GetSprite()));
        Assert.All(hammers, h => Assert.False(h.activeSelf));
        Run(1.1f);
        Assert.Equal(inner.GetPosition(), tools[3].GetPosition());

        m.SprayCleanBeginDrag(tools[3]);
        Pointer(0, 2);
        // Spraying at the net keeps going until the tool hides itself; every net dust image must
        // then be fully transparent.
        for (int i = 0; i < 300 && tools[3].activeSelf; i++) m.SprayCleanDrag();
        Assert.All(netDust, d => Assert.Equal(0f, d.getAlpha()));
        Assert.Contains(settings.particleClips[8], particle.played);
        Run(1.1f);
        Assert.Equal(inner.GetPosition(), tools[4].GetPosition());

        // Dropping the last tool on the net at (0, 2) shows all four fin objects and plays the
        // level finish clip.
        D(m.FinalNetBeginDrag, m.FinalNetDrag, m.FinalNetEnddrag, tools[4], 0, 2);
        Assert.All(fin, f => Assert.True(f.activeSelf));
        Assert.False(tools[4].activeSelf);
        Assert.Contains(settings.levelFinishClip, fx.played);
    }

    [Fact]
    public void J14_SimpleDragManager_TargetsAndGroupSlotsWithMoves()
    {
        var items = Obj("Items");
        // All four items start inactive; the two with a -0 suffix are later dragged with the group
        // handlers into the group slots.
        foreach (var n in new[] { "0", "1", "2-0", "3-0" }) Img(n, -4, -3, items).SetActive(false);
        // Targets t0 and t1 start hidden and are matched to items by position in endObjs.
        var ends = new[] { Off("t0", 2, 2), Off("t1", 4, 2) };
        var slots = new[] { Off("s0", 2, -2), Off("s1", 2.5f, -2) };
        var box = Obj("box", 0, 10);
        var poses = new[] { Obj("out", 0, 10), Obj("in", 0, 0) };
        var run = Off("run");
        int done = 0;
        var m = Add<SimpleDragManager>(Obj("SDM"), s =>
        {
            s.settingMngr = settings; s.hand = Img("hand"); s.runObj = run; s.dragObjsParent = items;
            s.endObjs = ends; s.group0EndObjs = slots; s.moveObj = box; s.movePoses = poses;
            s.rewP = Obj("rew").AddComponent<ParticleSystem>(); s.hitValue = 1;
            s.isDefaultStart = s.isMoveStart = s.isMoveEnd = s.isEndHide = true;
        });
        Wire(m.OnComplete, () => done++);
        // After half a second the items are still hidden; by 1.1 seconds the box has reached the
        // in pose and the items are shown.
        Run(.5f);
        Assert.False(items.transform.GetChild(0).gameObject.activeSelf);
        Run(.6f);
        Assert.Equal(poses[1].GetPosition(), box.GetPosition());
        var o = m.dragObjs;
        Assert.True(o[3].activeSelf);

        // Item 0 dropped over t1 at (4, 2) is refused: it stays visible at full alpha, runObj
        // hides and t1 stays hidden.
        D(m.BeginDrag, m.Drag, m.EndDrag, o[0], 4, 2);
        Assert.True(o[0].activeSelf);
        Assert.Equal(1f, o[0].getAlpha());
        Assert.False(run.activeSelf);
        Assert.False(ends[1].activeSelf);
        // At (2, 2.5) item 0 is near its own target t0, which is shown in white with the reveal
        // clip.
        D(m.BeginDrag, m.Drag, m.EndDrag, o[0], 2, 2.5f);
        Assert.False(o[0].activeSelf);
        Assert.True(ends[0].activeSelf);
        Assert.Equal(Color.white, ends[0].GetComponent<Image>().color);
        Assert.Equal(settings.revealClip, LastSound);
        D(m.BeginDrag, m.Drag, m.EndDrag, o[1], 4, 2);
        // Group drops at (2.2, -2) fill the slots in order: the first fills slot 0 only, the
        // second then fills slot 1.
        D(m.BeginDragGroup, m.Drag, m.EndDragGroup, o[2], 2.2f, -2);
        Assert.True(slots[0].activeSelf);
        Assert.False(slots[1].activeSelf);
        D(m.BeginDragGroup, m.Drag, m.EndDragGroup, o[3], 2.2f, -2);
        Assert.True(slots[1].activeSelf);
        // With isEndHide the manager's CanvasGroup fades to 0 at once, but OnComplete waits until
        // the box has moved back to the out pose.
        Assert.Equal(0f, m.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0, done);
        Run(1.1f);
        Assert.Equal(1, done);
        Assert.Equal(poses[0].GetPosition(), box.GetPosition());
    }

    [Fact]
    public void J14_SimpleDragManager_FeedingAndModelDrops()
    {
        var items = Obj("Items");
        // Items 1 and 2 share the name 1, matching curFoodId, while items 0 and 3 do not.
        foreach (var n in new[] { "0", "1", "1", "3" }) Img(n, -4, -3, items);
        GameObject mouth = Obj("mouth", 0, 3), model = Obj("model", 4, 0), food = Off("food"), place = Obj("place");
        var ends = Set("e", 4, 0, 0, false);
        int done = 0;
        var m = Add<SimpleDragManager>(Obj("SDM"), s =>
        {
            s.settingMngr = settings; s.hand = Img("hand"); s.runObj = Off("run"); s.dragObjsParent = items;
            s.dragObjsEndparent = place; s.endObjs = ends; s.group0EndObjs = new[] { mouth }; s.mouth = mouth;
            s.model = model; s.animFood = food; s.rewP = Obj("rew").AddComponent<ParticleSystem>();
            s.hitValue = 1; s.curFoodId = 1; s.isDefaultStart = true;
        });
        Wire(m.OnComplete, () => done++);
        Run(.1f);
        var o = m.dragObjs;
        // Item 0's name does not match the current food, so the mouth refuses it.
        D(m.BeginDrag, m.Drag, m.EndDragFeed, o[0], 0, 3);
        Assert.True(o[0].activeSelf);
        Assert.Equal(1f, o[0].getAlpha());
        // Item 1 matches, so it hides and the food animation object appears at the mouth.
        D(m.BeginDrag, m.Drag, m.EndDragFeed, o[1], 0, 3);
        Assert.False(o[1].activeSelf);
        Assert.True(food.activeSelf);
        Assert.Equal(mouth.GetPosition(), food.GetPosition());
        // Item 2 also matches but is refused while the food from item 1 is still shown.
        D(m.BeginDrag, m.Drag, m.EndDragFeed, o[2], 0, 3);
        Assert.True(o[2].activeSelf);
        // OnComplete has not fired at 4.9 seconds but has by 5.1, when the food object hides; item
        // 2 is accepted after that.
        Run(4.9f);
        Assert.Equal(0, done);
        Run(.2f);
        Assert.Equal(1, done);
        Assert.False(food.activeSelf);
        D(m.BeginDrag, m.Drag, m.EndDragFeed, o[2], 0, 3);
        Assert.False(o[2].activeSelf);

        // EndDragModel accepts item 3 at (4, .5) near the model and shows ends[3].
        D(m.BeginDrag, m.Drag, m.EndDragModel, o[3], 4, .5f);
        Assert.True(ends[3].activeSelf);
        Assert.False(o[3].activeSelf);
        // While BeginDragObj and DragObj run, the item is reparented to place; the end action here
        // only checks that parent.
        D(m.BeginDragObj, m.DragObj, () => Assert.Same(place.transform, o[0].transform.parent), o[0], -1, -1);
        // Ending away from the model at (-1, -1) puts the item back under items at its start
        // position.
        m.EndDragModelObj();
        Assert.Same(items.transform, o[0].transform.parent);
        Assert.Equal(new Vector3(-4, -3, 0), o[0].GetPosition());
        // Dropping at (4.5, 0) snaps the item onto the model's position and raises the completion
        // count to two.
        D(m.BeginDragObj, m.DragObj, m.EndDragModelObj, o[0], 4.5f, 0);
        Assert.Equal(model.GetPosition(), o[0].GetPosition());
        Assert.Equal(2, done);
    }
}
