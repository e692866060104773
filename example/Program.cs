// The host's part for one cleaning level: builds in code what the level's scene holds, runs the
// engine's frames and drags the tool over the dust as a player would, printing what the game does.
using System;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static GameObject Img(string name, float x, float y)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        // At 100 pixels per unit, the 64-pixel square sprite spans 0.64 by 0.64 world units.
        go.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(.5f, .5f), 100);
        return go;
    }

    static void Main()
    {
        // Camera.main finds the camera through this tag; without it, the pointer mapping in the
        // loop would have no camera.
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);

        var panel = new GameObject("SettingPanel");
        var settings = panel.AddComponent<SettingsManager>();
        panel.AddComponent<SwitchSceneCS>();
        settings.effectSrc = panel.AddComponent<AudioSource>();
        settings.particleSrc = panel.AddComponent<AudioSource>();
        settings.bgmSrc = panel.AddComponent<AudioSource>();
        // At 44100 samples a second, 4410 samples make a 0.1-second clip and 44100 make one
        // second.
        settings.clickClip = AudioClip.Create("click", 4410, 1, 44100, false);
        settings.levelFinishClip = AudioClip.Create("level finish", 44100, 1, 44100, false);
        settings.revealClip = AudioClip.Create("reveal", 4410, 1, 44100, false);
        settings.dropClip = AudioClip.Create("drop", 4410, 1, 44100, false);
        settings.particleClips = new[] { AudioClip.Create("scrub", 44100, 1, 44100, false) };

        var level = new GameObject("CleanLevel");
        var clean = level.AddComponent<CleanControl>();
        clean.isDefaultStart = true;
        clean.cleaningOrder = "0";
        clean.cleanId = 0;
        var tool = Img("0", 0, -3);
        clean.cleanObjs = new[] { tool };
        clean.cleanParticles = new[] { new GameObject("scrub particles").AddComponent<ParticleSystem>() };
        clean.isParticleOnTypes = new[] { false };
        clean.dust = new[] { Img("dust", -3, 1), Img("dust", 0, 1), Img("dust", 3, 1) };
        clean.loader = new GameObject("loader");
        clean.bar = new GameObject("bar");
        clean.hand = Img("hand", 0, 0);
        clean.nextBtn = new GameObject("next");
        clean.moreBtn = new GameObject("more");
        // The loop below stops once the game shows nextBtn, so both buttons must start hidden.
        clean.nextBtn.SetActive(false);
        clean.moreBtn.SetActive(false);
        // Registered as a persistent listener, as a scene would wire it, so OnComplete's
        // GetPersistentEventCount counts it.
        UnityEventTools.AddPersistentListener(clean.OnComplete, clean.LevelFinished);

        // heard indexes effectSrc.played, so each one-shot is printed once; scrubbing mirrors
        // particleSrc.isPlaying, so only changes of the loop are printed.
        int heard = 0;
        bool scrubbing = false;
        Action report = () =>
        {
            for (; heard < settings.effectSrc.played.Count; heard++)
                Console.WriteLine("sound: " + settings.effectSrc.played[heard].name);
            if (settings.particleSrc.isPlaying != scrubbing)
            {
                scrubbing = !scrubbing;
                Console.WriteLine(scrubbing ? "sound: " + settings.particleSrc.clip.name + " (looping)" : "sound: stopped");
            }
        };

        // One second at 60 frames a second runs 60 frames before the drag begins.
        Engine.Run(1f);
        report();
        Console.WriteLine("The tool is out; dragging it over the dust.");
        clean.BeginDrag(tool);
        for (int frame = 0; frame < 2000 && !clean.nextBtn.activeSelf; frame++)
        {
            // The target dust changes every 40 frames: frames 0 to 39 use dust[0], 40 to 79
            // dust[1], 80 to 119 dust[2], and frame 120 starts again at dust[0].
            var piece = clean.dust[(frame / 40) % 3];
            // Dust at (-3, 1) maps to screen point (424, 432) with the camera at the origin,
            // orthographic size 5 and a 720-pixel-high screen.
            Input.mousePosition = Camera.main.WorldToScreenPoint(piece.transform.position);
            clean.onDrag();
            Engine.Frame();
            report();
            // Printed once per dust switch; a bar at localScale.x 0.5 prints 50%.
            if (frame % 40 == 0)
                Console.WriteLine("bar: " + Math.Round(clean.bar.transform.localScale.x * 100) + "%");
        }
        report();
        Console.WriteLine("next button shown: " + clean.nextBtn.activeSelf);
        // Exit code 1 tells the caller the next button never appeared within 2000 frames.
        if (!clean.nextBtn.activeSelf) Environment.Exit(1);
    }
}
