/*
 * Tests four level components (a mixing bowl, a fridge, a swing and a toilet tap with a tissue
 * roll). Each test builds UI objects, hands them to the component in the configure callback, then
 * drives the component's public methods and simulated drags between timed runs. It asserts on what
 * a player would see: which objects are active, their scale, alpha, position and sprite, the
 * particle clip and the last sound played. Several steps depend on the earlier ones, so the
 * asserts trace one continuous playthrough of each level.
 */
using UnityEngine;
using Xunit;

public class J18_21LevelTests : Scene
{
    /// <summary>
    /// Reads the CanvasGroup's blocksRaycasts flag, which these tests treat as whether the object
    /// currently accepts drags or taps.
    /// </summary>
    static bool Drag(GameObject o) => o.GetComponent<CanvasGroup>().blocksRaycasts;

    static GameObject Off(string name, float x = 0, float y = 0)
    {
        var go = Obj(name, x, y);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Performs one whole drag gesture in the order the handlers expect: begin on the item, move
    /// the pointer to x on the y = 0 line, drag, then drop. The bowl sits at x = 3, so x = 3 drops
    /// on the bowl and x = 0 misses it.
    /// </summary>
    static void Give(Mixing m, GameObject item, float x)
    {
        m.BeginDragItems(item);
        Pointer(x, 0);
        m.onDragItems();
        m.DropItems();
    }

    /// <summary>
    /// ItemSeperator {3, 3} splits the six items into two sets of three. The asserts show that item
    /// 0 must come first, that index 1 (listed in skipObjects) plays its animation but never shows
    /// its bowl item, and that the second set swaps in once the first is finished.
    /// </summary>
    [Fact]
    public void J18_Mixing_SetsBowlSkipWhiskMixAndEnd()
    {
        var table = Imgs("t", 6, -4, 0);
        var bowlItems = Imgs("b", 6, 3, 0, 0);
        var anims = Imgs("a", 6, 3, 0);
        var panel = Off("panel");
        panel.AddComponent<Animator>();
        var next = Off("next");
        var spr = Spr(50, 150);
        var m = Add<Mixing>(Obj("level"), c =>
        {
            c.TableItems = table; c.BowlItems = bowlItems; c.BowlItemsAnim = anims; c.DragItems = new GameObject[6];
            c.HandArrow = Img("hand"); c.Bowl = Obj("bowl", 3, 0); c.Panel = panel; c.nextBtn = next; c.MixPart = Off("mix");
            c.skipObjects = "1"; c.ItemSeperator = new[] { 3, 3 }; c.AnimTime = new float[] { 1, 1, 1, 1, 1, 1 };
            c.whiskSpr = new[] { Spr(), spr };
        });
        // After the intro only the first set (items 0 to 2) is shown; items 3 to 5 are still at
        // scale 0.
        Run(2.1f);
        Assert.Equal(1f, table[2].transform.localScale.x);
        Assert.Equal(0f, table[3].transform.localScale.x);

        // Item 1 dropped out of order is refused, and item 0 dropped away from the bowl is
        // refused. Both stay on the table, and item 0 is back at its start position.
        Give(m, table[1], 3);
        Give(m, table[0], 0);
        Assert.True(table[1].activeSelf && table[0].activeSelf);
        Assert.Equal(new Vector3(-4, 0, 0), table[0].transform.position);
        Assert.False(bowlItems[1].activeSelf);

        // An accepted drop hides the table item, starts its animation and plays particle clip 3.
        // With AnimTime 1 the bowl item fades in, so it is about half visible after 0.5 s. Once
        // the animation time has passed the animation and particle stop and the table item is
        // active again.
        Give(m, table[0], 3);
        Assert.False(table[0].activeSelf);
        Assert.True(anims[0].activeSelf);
        Assert.Equal(settings.particleClips[3], particle.clip);
        Run(.5f);
        Assert.Equal(.5f, bowlItems[0].getAlpha(), 1);
        Run(.6f);
        Assert.False(anims[0].activeSelf || particle.isPlaying);
        Assert.True(table[0].activeSelf);

        Give(m, table[1], 3);
        Assert.False(bowlItems[1].activeSelf);
        Assert.True(anims[1].activeSelf);
        Run(1.1f);
        // Finishing item 2 ends the first set. After the swap time, set one is at scale 0, set two
        // at scale 1, and item 3 is the next one draggable.
        Give(m, table[2], 3);
        Run(2.1f);
        Assert.Equal(0f, table[0].transform.localScale.x);
        Assert.Equal(1f, table[5].transform.localScale.x);
        Assert.True(Drag(table[3])); // the next set asks for its first item

        m.hideObjAndShowPanel();
        // Choosing whisk 1 puts that sprite on the last item and its animation, resizes the item
        // to the sprite's 50 x 150, and plays the panel's PanelOut state.
        m.selectWhisk(1);
        Assert.Same(spr, table[5].GetSprite());
        Assert.Same(spr, anims[5].GetSprite());
        Assert.Equal(new Vector2(50, 150), ((RectTransform)table[5].transform).sizeDelta);
        Assert.True(panel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PanelOut"));
        for (int i = 3; i < 6; i++)
        {
            Give(m, table[i], 3);
            // The last item gets only 0.5 s, so the mixing stage has started (MixPart active, clip
            // 11) but the next button has not yet appeared.
            Run(i < 5 ? 1.1f : .5f);
        }
        Assert.True(m.MixPart.activeSelf);
        Assert.Equal(settings.particleClips[11], particle.clip);
        Assert.False(next.activeSelf);
        // By the end of the mix every bowl item but the last has faded out, the next button shows
        // and the finish sound plays.
        Run(3f);
        Assert.Equal(0f, bowlItems[0].getAlpha());
        Assert.Equal(0f, bowlItems[4].getAlpha());
        Assert.Equal(1f, bowlItems[5].getAlpha());
        Assert.True(next.activeSelf);
        Assert.Equal("finish", LastSound.name);
    }

    /// <summary>
    /// With no ItemSeperator all items form one set and are shown together. The non-null DragItems
    /// entry for index 1 is the object that gets dragged and dropped in that item's place.
    /// </summary>
    [Fact]
    public void J18_Mixing_NoSeperatorIsOneSetAndDragItemGoesInstead()
    {
        var table = Imgs("t", 2, -4, 0);
        var drag = Img("drag", -4, 2);
        var next = Off("next");
        var m = Add<Mixing>(Obj("level"), c =>
        {
            c.TableItems = table; c.BowlItems = Imgs("b", 2, 3, 0); c.BowlItemsAnim = Imgs("a", 2, 3, 0);
            c.DragItems = new[] { null, drag }; c.HandArrow = Img("hand"); c.Bowl = Obj("bowl", 3, 0);
            c.nextBtn = next; c.AnimTime = new float[] { 1, 1 };
        });
        Run(2.1f);
        Assert.Equal(1f, table[1].transform.localScale.x);
        Give(m, table[0], 3);
        Run(1.1f);
        Give(m, table[1], 3);
        Assert.False(drag.activeSelf);
        Assert.True(table[1].activeSelf);
        Assert.Equal(new Vector3(-4, 2, 0), drag.transform.position);
        Run(2.1f);
        Assert.True(next.activeSelf);
        Assert.Equal(0f, table[1].transform.localScale.x);
    }

    /// <summary>
    /// Traces the fridge level from start to end: the button hint, opening the fridge, the food
    /// move with its StartFoods event, and the closing buttons.
    /// </summary>
    [Fact]
    public void J19_Fridge_OpenFridgeMoveFoodsAndEnd()
    {
        var btn = Obj("fridgeBtn", 2, 1);
        var arrow = Off("arrow");
        var fridge = Img("fridge", 0, 0, null, .3f);
        var spray = Off("spray");
        var foods = Obj("foods", -3, 0);
        var next = Off("next");
        int started = 0;
        var f = Add<Fridge>(Obj("level"), c =>
        {
            c.arrow = arrow; c.fridge = fridge; c.fridgeBtn = btn; c.bugSpray = spray; c.foodObjs = foods;
            c.foodEndPos = Obj("end", 3, 2); c.nextBtn = next; c.moreBtn = Off("more");
        });
        // Counts StartFoods invocations; the asserts below show it fires once, between 0.5 s and
        // 1.1 s after MoveFoodObjs.
        Wire(f.StartFoods, () => started++);
        Run(.1f);
        Assert.True(Drag(btn) && arrow.activeSelf);
        Assert.Equal(btn.transform.position, arrow.transform.position);

        // Opening brings the fridge from alpha 0.3 to 1, shows the bug spray, and disables the
        // button and hides its arrow.
        f.FridgeControl();
        Assert.Equal(1f, fridge.getAlpha());
        Assert.True(spray.activeSelf);
        Assert.False(Drag(btn) || arrow.activeSelf);

        f.MoveFoodObjs();
        Run(.5f);
        Assert.Equal(0, started);
        Run(.6f);
        Assert.Equal(1, started);
        Assert.Equal(new Vector3(3, 2, 0), foods.transform.position);

        f.LevelEnd();
        Assert.False(fridge.activeSelf);
        Assert.True(next.activeSelf && f.moreBtn.activeSelf);
        Assert.Equal("finish", LastSound.name);
    }

    /// <summary>
    /// The object named housead300x250 is never passed to the component, yet the asserts show it is
    /// hidden and moved to local zero at start and shown again at the end.
    /// </summary>
    [Fact]
    public void J20_Swing_PopupThenDressOnBaseAndEnd()
    {
        var hAd = Obj("housead300x250", 5, 5);
        var swing1 = Obj("swing1", 1, 1);
        var swing2 = Off("swing2");
        var arrow = Off("arrow");
        var popup = Off("popup");
        var swingBase = Img("base");
        var next = Off("next");
        var s = Add<Swing>(Obj("level"), c =>
        {
            c.arrow = arrow; c.swing1 = swing1; c.swing2 = swing2; c.popup = popup; c.swingBase = swingBase;
            c.nextBtn = next; c.moreBtn = Off("more");
        });
        // CommonManager.dress is static and shared, so the test swaps in its own sprite and
        // restores the old one in the finally block.
        var old = CommonManager.dress[0];
        var dress = CommonManager.dress[0] = Spr(300, 200);
        try
        {
            Run(.1f);
            Assert.False(hAd.activeSelf);
            Assert.Equal(Vector3.zero, hAd.transform.localPosition);
            Assert.True(Drag(swing1) && arrow.activeSelf);
            Assert.Equal(swing1.transform.position, arrow.transform.position);

            s.ShowPopup();
            Run(.8f);
            Assert.Equal(1f, popup.transform.localScale.x);
            Assert.False(Drag(swing1) || arrow.activeSelf);

            // LevelEnd scales the popup back to 0, and the swing base takes the dress sprite at
            // its size of 300 x 200.
            s.LevelEnd();
            Run(.8f);
            Assert.Equal(0f, popup.transform.localScale.x);
            Assert.Same(dress, swingBase.GetSprite());
            Assert.Equal(new Vector2(300, 200), ((RectTransform)swingBase.transform).sizeDelta);
            Assert.False(swing1.activeSelf);
            Assert.True(swing2.activeSelf && next.activeSelf && s.moreBtn.activeSelf && hAd.activeSelf);
            Assert.Equal("finish", LastSound.name);
        }
        finally { CommonManager.dress[0] = old; }
    }

    /// <summary>
    /// The first tap runs the tap for a time and drains the liquid. The second tap stops it and
    /// opens the panel. The tissue is then finished by dragging the roll onto it, where only a drop
    /// at the tissue counts.
    /// </summary>
    [Fact]
    public void J21_Toylet_TapTwiceTissueThenDone()
    {
        var tab = Obj("tab", 2, 2);
        var arrow = Off("arrow");
        var tabParticle = Off("tp");
        var liquid = Img("liquid");
        var panel = Off("panel");
        var tissue = Img("tissue", 3, -2);
        var run = Img("run");
        run.SetActive(false);
        var roll = Img("1", -3, -2);
        var done = Off("done");
        var next = Off("next");
        var rew = Obj("rew").AddComponent<ParticleSystem>();
        var sprs = new[] { Spr(), Spr(120, 80) };
        var t = Add<Toylet>(Obj("level"), c =>
        {
            c.arrow = arrow; c.hand = Obj("hand"); c.nextBtn = next; c.moreBtn = Off("more"); c.runObj = run; c.tab = tab;
            c.tabParticle = tabParticle; c.liquid = liquid; c.panel = panel; c.tissue = tissue; c.doneBtn = done;
            c.rewP = rew; c.tissueSprs = sprs;
        });
        Run(.1f);
        // The first tap shows the tap particle, plays clip 2 and locks the tap. The liquid fades
        // to about half by 1.5 s and to 0 by 3.1 s, after which the tap unlocks with its arrow.
        t.TabControl();
        Assert.True(tabParticle.activeSelf && particle.isPlaying);
        Assert.Equal(settings.particleClips[2], particle.clip);
        Assert.False(Drag(tab));
        Run(1.5f);
        Assert.Equal(.5f, liquid.getAlpha(), 1);
        Run(1.6f);
        Assert.Equal(0f, liquid.getAlpha());
        Assert.True(Drag(tab) && arrow.activeSelf);

        t.TabControl();
        Assert.False(tabParticle.activeSelf || particle.isPlaying);
        Assert.True(panel.activeSelf);

        var sprite = tissue.GetSprite();
        // x = 0 misses the tissue at (3, -2) and x = 3 hits it. In both cases the roll is hidden
        // and the run object shown while dragging, and both are restored on end. Only the hit
        // shows the done button and swaps the tissue sprite to index 1.
        foreach (var x in new[] { 0f, 3f })
        {
            t.BeginDragRunObj(roll);
            Assert.Equal(0f, roll.getAlpha());
            Pointer(x, -2);
            t.DragRunObj();
            Assert.True(run.activeSelf);
            t.EndDragTissue();
            Assert.Equal(1f, roll.getAlpha());
            Assert.False(run.activeSelf);
            Assert.Equal(x > 0, done.activeSelf);
            Assert.Same(x > 0 ? sprs[1] : sprite, tissue.GetSprite());
        }
        // The hit also plays the reward particle at the tissue's position, along with the reveal
        // sound.
        Assert.Equal(tissue.transform.position, rew.transform.position);
        Assert.True(rew.isPlaying);
        Assert.Equal("reveal", LastSound.name);

        t.FromDone();
        Assert.False(done.activeSelf);
        Assert.True(next.activeSelf && t.moreBtn.activeSelf);
        Assert.Equal("finish", LastSound.name);
    }
}
