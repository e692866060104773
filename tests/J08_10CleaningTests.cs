/*
 * Scene tests for the cleaning scripts CleaningManager, CleanControl and CleanToolControl. Each
 * test lays out image objects for items, tools and dirt layers, and wires the component's fields
 * and completion events. It then plays the player's part: it places the pointer and calls the
 * begin, drag and end handlers in the order a drag would. Progress is read from the bar's x scale,
 * the alpha of the dirt layers, active flags and the last sound played. Hits depend on distance,
 * so tools rest a few units from their layers and the pointer is put on the layers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J08_10CleaningTests : Scene
{
    /// <summary>
    /// Makes n particle systems on fresh objects p0, p1 and so on.
    /// </summary>
    static ParticleSystem[] Ps(int n) => Enumerable.Range(0, n).Select(i => Obj("p" + i).AddComponent<ParticleSystem>()).ToArray();
    /// <summary>
    /// True while the object's CanvasGroup takes raycasts, so it can be dragged or clicked.
    /// </summary>
    static bool Drags(GameObject o) => o.GetComponent<CanvasGroup>().blocksRaycasts;
    static bool[] Shown(GameObject[] objs) => objs.Select(o => o.activeSelf).ToArray();
    /// <summary>
    /// Gives a mask that is true at id alone: Only(4, 1) is false, true, false, false.
    /// </summary>
    static bool[] Only(int n, int id) => Enumerable.Range(0, n).Select(i => i == id).ToArray();

    [Theory]
    [InlineData(false, "012345")]
    [InlineData(true, "0124")] // skips tool 3
    public void J08_CleaningManager_GroupDropsThenToolsInOrder(bool icon, string order)
    {
        // Three items at (0, -3) with end slots at (0, 3). dragItemsSeperator splits them two then
        // one: items 0 and 1 belong on hitA and item 2 on hitB.
        var items = Imgs("item", 3, 0, -3);
        var ends = Imgs("end", 3, 0, 3);
        var tools = Imgs("tool", 6, 3, -4); // a finished tool rests within reach of what is left
        var icons = Imgs("icon", 6, -6, 4);
        GameObject[] L(float a) => Imgs("layer", 2, 3, 0, a); // two patches under the tool
        // Six layer pairs, all at (3, 0). The dust pairs start opaque; bubble, water and dummy
        // start clear.
        GameObject[] dust1 = L(1), bubble = L(0), water = L(0), dust2 = L(1), dust3 = L(1), dummy = L(0);
        var panel = Obj("panel");
        var text = Obj("count").AddComponent<Text>();
        bool dragged = false, cleaned = false;
        var cm = Obj("cm").AddComponent<CleaningManager>();
        cm.DragObjects = items; cm.DragEndObjs = ends; cm.DragHit = new[] { Obj("hitA", -4, 2), Obj("hitB", 4, 2) };
        cm.dragItemsSeperator = new[] { "2", "1" }; cm.dragCountText = text; cm.popup = Obj("popup");
        cm.StarParticle = Ps(1)[0]; cm.handArrow = Img("hand"); cm.cleanObjPanel = panel;
        cm.CleanObjects = tools; cm.cleanIconBtn = icons; cm.CleanHit = new GameObject[6]; cm.CleanParticle = icon ? new ParticleSystem[0] : Ps(6);
        cm.dust1 = dust1; cm.bubble = bubble; cm.water = water; cm.dust2 = dust2; cm.dust3 = dust3; cm.dummy = dummy;
        // soundStartIndex 2 offsets the clips, so tool id plays particleClips[2 + id].
        cm.loader = Obj("loader"); cm.bar = Obj("bar"); cm.soundStartIndex = 2; cm.cleaningOrder = order; cm.isIconClean = icon;
        Wire(cm.onCompleteDragItem, () => dragged = true);
        Wire(cm.onCompleteCleaning, () => cleaned = true);
        Run(.1f);

        // One drop: begin on the item, move the pointer to x at height 2 where the hits are, drag
        // once and release.
        void Drop(GameObject o, float x) { cm.beginDragItems(o); Pointer(x, 2); cm.onDragItems(); cm.EndDragItems(); }
        Drop(items[2], -4); // on the other group's hit: back
        Assert.Equal(new Vector3(0, -3, 0), items[2].transform.position);
        Drop(items[2], 4);
        Assert.Equal(new[] { true, true, false }, Shown(items));
        Assert.Equal(new[] { false, false, true }, Shown(ends));
        // The count text reads dropped/total, and the reveal sound marks a correct drop.
        Assert.Equal("1/3", text.text);
        Assert.Equal(settings.revealClip, LastSound);
        Drop(items[0], -4);
        // With two of three placed, the drag event has not fired and the first tool is not shown
        // yet.
        Assert.False(dragged || tools[0].activeSelf);
        Drop(items[1], -4);
        Assert.True(dragged);
        Assert.Equal("3/3", text.text);

        // The layer each tool leaves behind. Tools 1, 2 and 5 bring theirs in (alpha 1 on each of
        // two patches, 2 in sum). Tools 0, 3 and 4 wipe theirs out, and tool 3 clears the water
        // that tool 2 laid.
        var layerOf = new[] { dust1, bubble, water, water, dust3, dummy };
        foreach (char c in order)
        {
            int id = c - '0';
            if (icon)
            {
                // In icon mode only the current tool's icon takes clicks until EnableObj, and only
                // that tool shows.
                Assert.Equal(Only(6, id), icons.Select(Drags));
                cm.EnableObj(id); // the icon's click
            }
            Assert.Equal(Only(6, id), Shown(tools));
            cm.BeginClean(tools[id]);
            Assert.Equal(settings.particleClips[2 + id], particle.clip);
            Pointer(3, 0);
            // 100 drag calls fill half the bar, so a step takes about 200. The second loop stops
            // once the tool has hidden itself.
            for (int i = 0; i < 100; i++) cm.onDrag();
            Assert.Equal(.5f, cm.bar.transform.localScale.x, 1);
            for (int i = 0; i < 150 && tools[id].activeSelf; i++) cm.onDrag();
            cm.EndClean();
            Assert.False(tools[id].activeSelf);
            Assert.Equal(.01f, cm.bar.transform.localScale.x); // the loop stops with the step
            Assert.Equal("125".Contains(c) ? 2 : 0, layerOf[id].getAlpha(), 1); // summed
            // onCompleteCleaning fires only with the last character of the order.
            Assert.Equal(c == order[^1], cleaned);
        }
        Assert.Equal(0, bubble.getAlpha() + dust2.getAlpha(), 1); // the rinse took foam and dust2
        Assert.DoesNotContain(true, Shown(tools));
        Run(1);
        // In icon mode the icon panel has shrunk to zero x scale within a second.
        if (icon) Assert.Equal(0, panel.transform.localScale.x, 2);
    }

    [Fact]
    public void J09_CleanControl_ToolsShampooFingerWipeThenLevelEnd()
    {
        var tools = Imgs("", 4, -6, -3); // named by tool id; 3 is the shampoo
        var pastes = Enumerable.Range(0, 6).Select(i => Img("paste", 2 * i, 0)).ToArray();
        foreach (var p in pastes) p.SetScale(0);
        var layers = Imgs("layer", 4, 3, 0); // dust, liquid, bugs, liquid1
        layers[1].setAlpha(0); layers[3].setAlpha(0);
        var panel = Obj("panel");
        var anim = Obj("animShamp");
        int done = 0;
        var c = panel.AddComponent<CleanControl>();
        // Order "0123": three wiping tools, then the shampoo as tool 3. isParticleOnTypes is all
        // false.
        c.isDefaultStart = true; c.cleaningOrder = "0123"; c.cleanObjs = tools; c.cleanParticles = Ps(4); c.isParticleOnTypes = new bool[4];
        c.dust = new[] { layers[0] }; c.liquid = new[] { layers[1] }; c.bugs = new[] { layers[2] }; c.liquid1 = new[] { layers[3] };
        c.shampPastes = pastes; c.shamppastParent = Obj("pasteParent", 3, 0); c.animShamp = anim; c.runObj = Obj("finger");
        c.loader = Obj("loader"); c.bar = Obj("bar"); c.hand = Img("hand");
        c.nextBtn = Obj("next"); c.moreBtn = Obj("more"); c.nextBtn.SetActive(false); c.moreBtn.SetActive(false);
        Wire(c.OnComplete, () => done++);
        Run(.1f);

        // Each of tools 0 to 2 is at half the bar after 50 calls and finished after 110.
        for (int id = 0; id < 3; id++)
        {
            Assert.Equal(Only(4, id), Shown(tools));
            c.BeginDrag(tools[id]);
            Pointer(3, 0);
            for (int i = 0; i < 50; i++) c.onDrag();
            Assert.Equal(.5f, c.bar.transform.localScale.x, 1);
            for (int i = 0; i < 60; i++) c.onDrag();
            c.EndDrag();
        }
        // Dust, liquid and bugs end clear, while liquid1 has risen from 0 to 1 for the finger
        // wipe.
        Assert.Equal(new[] { 0f, 0, 0, 1 }, layers.Select(l => (float)System.Math.Round(l.getAlpha(), 1)));

        Assert.Equal(Only(4, 3), Shown(tools));
        c.BeginDragShamp(tools[3]);
        Pointer(-5, -4); c.onDragShamp(); c.EndDragShamp(); // too far: back
        Assert.Equal(new Vector3(-6, -3, 0), tools[3].transform.position);
        c.BeginDragShamp(tools[3]);
        // Dropped near the paste parent, the shampoo hides, plays the drop sound and starts the
        // pastes. After 1 s only the first is full size; after 8 s all six are, the animation is
        // off and the last paste takes drags.
        Pointer(3, 1); c.onDragShamp(); c.EndDragShamp();
        Assert.False(tools[3].activeSelf);
        Assert.Equal(settings.dropClip, LastSound);
        Run(1);
        Assert.Equal(new[] { 1f, 0, 0, 0, 0, 0 }, pastes.Select(p => p.transform.localScale.x));
        Run(7);
        Assert.Equal(Enumerable.Repeat(1f, 6), pastes.Select(p => p.transform.localScale.x));
        Assert.True(!anim.activeSelf && Drags(pastes[5]) && done == 0);

        // The finger is dragged over each paste in turn. OnComplete fires once, hides every tool
        // and takes the panel's CanvasGroup alpha to 0. LevelFinished then shows next and more
        // with the finish sound.
        foreach (var p in pastes)
        {
            Pointer(p.transform.position.x, 0);
            for (int i = 0; i < 100 && done == 0; i++) c.onDragFinger();
        }
        for (int i = 0; i < 20; i++) c.onDragFinger(); // the finger goes on moving after the wipe
        Assert.Equal(1, done);
        Assert.DoesNotContain(true, Shown(tools));
        Assert.Equal(0, panel.GetComponent<CanvasGroup>().alpha);
        c.LevelFinished();
        Assert.True(c.nextBtn.activeSelf && c.moreBtn.activeSelf);
        Assert.Equal(settings.levelFinishClip, LastSound);
    }

    [Fact]
    public void J09_CleanControl_WithoutParticles_StepEndsWhereItFinishes()
    {
        var tools = Imgs("", 2, 3, -1); // named by tool id; they rest within reach of the dust
        var c = Obj("panel").AddComponent<CleanControl>();
        c.isDefaultStart = true; c.cleaningOrder = "01"; c.cleanObjs = tools; c.isParticleOnTypes = new bool[2];
        // Dust at alpha 0.01 goes in one drag call. The foam sits at y 5, out of reach of the
        // pointer at y 0.
        c.dust = Imgs("dust", 2, 3, 0, .01f); c.liquid = Imgs("foam", 2, 3, 5, 0);
        c.loader = Obj("loader"); c.bar = Obj("bar"); c.hand = Img("hand");
        Run(.1f);

        c.BeginDrag(tools[0]);
        Pointer(3, 0);
        c.onDrag(); // the first piece ends the step while the second is still in reach
        Assert.Equal(.01f, c.bar.transform.localScale.x);
        // The second dust piece keeps its 0.01 because the step already ended.
        Assert.Equal(.01f, c.dust[1].getAlpha());
        c.EndDrag();
        c.BeginDrag(tools[1]);
        Pointer(-3, 0);
        c.onDrag(); // away from the foam: the next step has not started
        Assert.True(tools[1].activeSelf);
    }

    [Fact]
    public void J09_CleanControl_IconZoomMode_RevealsDustOnDrop()
    {
        var lens = Img("0", -3, -3);
        var icon = Img("icon", -6, 4);
        bool done = false;
        var c = Obj("panel").AddComponent<CleanControl>();
        // cleanId 5 with isIconClean: the lens stays hidden until its icon is clicked, and dirt is
        // revealed by dropping the lens on it with EndDragZoom.
        c.isDefaultStart = c.isIconClean = true; c.cleanId = 5; c.cleaningOrder = "0"; c.cleanObjs = new[] { lens };
        c.cleanIconBtn = new[] { icon }; c.cleanObjPanel = Obj("icons"); c.dust = new[] { Img("d0", 2, 0), Img("d1", 5, 0) };
        c.rewP = Ps(1)[0]; c.loader = Obj("loader"); c.bar = Obj("bar"); c.hand = Img("hand");
        Wire(c.OnComplete, () => done = true);
        Run(.1f);

        Assert.True(!lens.activeSelf && Drags(icon));
        c.EnableObj(0); // the icon's click
        Assert.True(lens.activeSelf && !Drags(icon));
        c.BeginDragShamp(lens);
        Pointer(2, 2); c.onDragShamp(); c.EndDragZoom(); // 2 from the dust: nothing
        Assert.True(c.dust[0].activeSelf);
        // At 1 from d0 the drop hides it, plays the reward particle and the reveal sound, and sets
        // the bar to half for one of two pieces. Dropping on d1 then completes.
        Pointer(2, 1); c.onDragShamp(); c.EndDragZoom();
        Assert.False(c.dust[0].activeSelf);
        Assert.True(c.rewP.isPlaying && c.bar.transform.localScale.x == .5f && !done);
        Assert.Equal(settings.revealClip, LastSound);
        Pointer(5, 0); c.onDragShamp(); c.EndDragZoom();
        Assert.True(done && !lens.activeSelf);
    }

    [Fact]
    public void J10_CleanToolControl_Mode1_WipesDustAndDust1ThenCompletes()
    {
        var dust = Imgs("dust", 2, 3, 0);
        var dust1 = Imgs("dustb", 2, 3, 0);
        var bar = Obj("bar");
        bool done = false;
        var tool = Img("tool", -3, 0);
        var t = tool.AddComponent<CleanToolControl>();
        // cleanId 1 wipes both dust and dust1. Each call takes 0.01 off alpha, so 40 calls leave
        // 0.6 on both and the bar at 0.4.
        t.cleanId = 1; t.defaultStart = true; t.hitValue = 2; t.fadeValue = .01f;
        t.dust = dust; t.dust1 = dust1; t.bar = bar; t.loader = Obj("loader"); t.hand = Img("hand");
        Wire(t.OnComplete, () => done = true);
        Run(.1f);

        t.BeginDrag();
        Assert.Equal(particle.clip, settings.particleClips[0]);
        Pointer(3, 0);
        for (int i = 0; i < 40; i++) t.onDrag();
        Assert.Equal(.6f, dust[0].getAlpha(), 3);
        Assert.Equal(.6f, dust1[1].getAlpha(), 3);
        Assert.Equal(.4f, bar.transform.localScale.x, 3);
        t.EndDrag();
        // Ending a drag puts the tool back where it started.
        Assert.Equal(new Vector3(-3, 0, 0), tool.transform.position);

        t.BeginDrag();
        // Resumed where it stopped, the wipe completes within 100 more calls, hides the tool and
        // leaves all dust at 0.
        for (int i = 0; i < 100 && !done; i++) t.onDrag();
        Assert.True(done);
        Assert.False(tool.activeSelf);
        Assert.Equal(0f, dust.getAlpha());
    }

    [Fact]
    public void J10_CleanToolControl_Modes0And2_DragSprite()
    {
        int done = 0;
        CleanToolControl Tool(int mode, float a)
        {
            var t = Img("tool", -3, 0).AddComponent<CleanToolControl>();
            t.cleanId = mode; t.defaultStart = true; t.hitValue = 2; t.fadeValue = .01f; t.dust = Imgs("dust", 2, 3, 0, a);
            t.bar = Obj("bar"); t.loader = Obj("loader"); t.hand = Img("hand");
            Wire(t.OnComplete, () => done++);
            return t;
        }
        // Mode 0 starts from clear patches and builds them up, while mode 2 starts from opaque
        // ones.
        var t0 = Tool(0, 0);
        t0.dragSpr = Spr(50, 80); t0.cleanParticle = Ps(1)[0]; t0.soundIndex = 3;
        t0.transform.position = new Vector3(3, -1.5f, 0); // rests within reach of the patches
        var t2 = Tool(2, 1);
        t2.bubble = Imgs("bubble", 2, 3, 0, 0); t2.past = Imgs("past", 2, 3, 0);
        Run(.1f);
        var spr = t0.gameObject.GetSprite();

        t0.BeginDrag();
        // A drag swaps in dragSpr and plays particleClips[soundIndex]; ending the drag puts the
        // old sprite back.
        Assert.Equal(t0.dragSpr, t0.gameObject.GetSprite());
        Assert.Equal(settings.particleClips[3], particle.clip);
        Pointer(3, 0);
        for (int i = 0; i < 50; i++) t0.onDrag();
        Assert.Equal(.5f, t0.bar.transform.localScale.x, 2);
        Assert.True(t0.cleanParticle.particleCount > 0);
        t0.EndDrag();
        Assert.Equal(spr, t0.gameObject.GetSprite());
        t0.BeginDrag();
        // 50 calls reach half and 60 more finish: done once, bar back to 0.01, tool hidden,
        // patches summed to 2.
        for (int i = 0; i < 60; i++) t0.onDrag();
        Assert.Equal(1, done);
        Assert.Equal(.01f, t0.bar.transform.localScale.x);
        Assert.False(t0.gameObject.activeSelf);
        Assert.Equal(2, t0.dust.getAlpha(), 1);

        t2.BeginDrag();
        for (int i = 0; i < 110; i++) t2.onDrag();
        Assert.Equal(2, done);
        // Mode 2 ends with dust clear, bubble full on both patches and past clear.
        Assert.Equal(new[] { 0f, 2, 0 }, new[] { t2.dust, t2.bubble, t2.past }.Select(l => (float)System.Math.Round(l.getAlpha(), 1)));
    }

    [Fact]
    public void J10_CleanToolControl_ZoomRevealAndShampooPaste()
    {
        int done = 0;
        var lens = Img("0", -3, -3);
        var z = lens.AddComponent<CleanToolControl>();
        z.cleanId = 5; z.defaultStart = true; z.hitValue = 1; z.dust = new[] { Img("d0", 2, 0), Img("d1", 5, 0) };
        z.rewP = Ps(1)[0]; z.bar = Obj("bar"); z.loader = Obj("loader"); z.hand = Img("hand");
        Wire(z.OnComplete, () => done++);
        var shamp = Img("1", -3, 3);
        var s = shamp.AddComponent<CleanToolControl>();
        s.defaultStart = true; s.shamppastParent = Obj("pasteParent", 3, 3); s.animShamp = Obj("anim"); s.hand = z.hand;
        s.shampPastes = Imgs("paste", 3, 3, 3);
        foreach (var p in s.shampPastes) p.SetScale(0);
        // The shampoo's completion adds 10, so done tells the two tools apart: 1 means only the
        // lens finished, 11 means both did.
        Wire(s.OnComplete, () => done += 10);
        Run(.1f);

        z.BeginDragShamp(lens);
        Pointer(2, 2); z.onDragShamp(); z.EndDragZoom(); // 2 from the dust: nothing
        Assert.True(z.dust[0].activeSelf);
        // At 0.5 from d0 the drop reveals it. The reward particle moves to d0's position, the
        // reveal sound plays and the bar goes to half.
        Pointer(2, .5f); z.onDragShamp(); z.EndDragZoom();
        Assert.False(z.dust[0].activeSelf);
        Assert.True(z.rewP.isPlaying);
        Assert.Equal(new Vector3(2, 0, 0), z.rewP.transform.position);
        Assert.Equal(settings.revealClip, LastSound);
        Assert.Equal(.5f, z.bar.transform.localScale.x);
        Pointer(5, 0); z.onDragShamp(); z.EndDragZoom();
        Assert.Equal(1, done);
        Assert.False(lens.activeSelf);

        s.BeginDragShamp(shamp);
        Pointer(0, 3); s.onDragShamp(); s.EndDragShamp(); // 3 from the paste parent: back
        Assert.Equal(new Vector3(-3, 3, 0), shamp.transform.position);
        Assert.NotEqual(settings.dropClip, LastSound);
        s.BeginDragShamp(shamp);
        Pointer(3, 2); s.onDragShamp(); s.EndDragShamp();
        // A good drop fades the shampoo out while the pastes grow.
        Assert.Equal(0, shamp.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(settings.dropClip, LastSound);
        // The shampoo completes between 3.4 and 3.6 s after the drop. By then the pastes are full
        // size, its alpha is back to 1 and the animation is off.
        Run(3.4f);
        Assert.Equal(1, done);
        Run(.2f);
        Assert.Equal(11, done);
        Assert.Equal(Enumerable.Repeat(1f, 3), s.shampPastes.Select(p => p.transform.localScale.x));
        Assert.True(shamp.GetComponent<CanvasGroup>().alpha == 1 && !s.animShamp.activeSelf);
    }
}
