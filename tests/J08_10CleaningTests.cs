using UnityEngine;
using Xunit;

public class J08_10CleaningTests : Scene
{
    [Fact]
    public void J10_CleanToolControl_Mode1_WipesDustAndDust1ThenCompletes()
    {
        var dust = Imgs("dust", 2, 3, 0);
        var dust1 = Imgs("dustb", 2, 3, 0);
        var bar = Obj("bar");
        bool done = false;
        var tool = Img("tool", -3, 0);
        var t = tool.AddComponent<CleanToolControl>();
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
        Assert.Equal(new Vector3(-3, 0, 0), tool.transform.position);

        t.BeginDrag();
        for (int i = 0; i < 100 && !done; i++) t.onDrag();
        Assert.True(done);
        Assert.False(tool.activeSelf);
        Assert.Equal(0f, dust.getAlpha());
    }
}
