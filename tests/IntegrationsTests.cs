/*
 * Exercises integrations used by the game by building small scenes inside Engine.Build and
 * stepping time: SALSA lip-sync with text-to-speech and text sync, fracture explosions, a
 * self-destroying sound object, a transform-copying component and the tracking-consent screen.
 * Several checks read what components print. Printed swaps Console.Out for a buffer around an
 * action and returns what was written. The consent checks drive a settable status on the static
 * ATTrackingStatusBinding, so the last one puts it back to NOT_DETERMINED.
 */
using System;
using System.IO;
using CrazyMinnow.SALSA;
using CrazyMinnow.SALSA.RTVoice;
using CrazyMinnow.SALSA.TextSync;
using DinoFracture;
using DinoFracture.Internal;
using MalbersAnimations;
using Unity.Advertisement.IosSupport;
using Unity.Advertisement.IosSupport.Components;
using Unity.Advertisement.IosSupport.Samples;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Status = Unity.Advertisement.IosSupport.ATTrackingStatusBinding.AuthorizationTrackingStatus;

public class IntegrationsTests : TestBase
{
    static string Printed(Action run)
    {
        // Console.Out is restored in finally, so an action that throws cannot leave later output
        // captured.
        var old = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { run(); }
        finally { Console.SetOut(old); }
        return output.ToString();
    }

    [Fact]
    public void SpeakSwitchSpeaksAndNativeLipSyncsOnlyItsOwnWords()
    {
        Salsa_RTVoice voice = null;
        Salsa_RTVoice_Native_iOS native = null;
        SalsaTextSync textSync = null;
        Engine.Build(() =>
        {
            var face = new GameObject("Face");
            voice = face.AddComponent<Salsa_RTVoice>();
            voice.audioSrc = face.AddComponent<AudioSource>();
            voice.speakText = "hello there";
            textSync = face.AddComponent<SalsaTextSync>();
            native = face.AddComponent<Salsa_RTVoice_Native_iOS>();
            native.textSync = textSync;
            native.speakText = "one two three";
        });
        // Both speak flags act as one-shot requests. Two frames later both are cleared and the
        // voice's audio source is playing, while the text sync has no word yet.
        voice.speak = native.speak = true;
        Engine.Frames(2);
        Assert.False(voice.speak || native.speak);
        Assert.True(voice.audioSrc.isPlaying);
        Assert.Equal("", textSync.player.Text);

        // The native voice passes its words one at a time to the text sync: "one" is current at
        // 0.7 s and "three" a second later.
        Engine.Seconds(0.7f);
        Assert.Equal("one", textSync.player.Text);
        Engine.Seconds(1f);
        Assert.Equal("three", textSync.player.Text);

        // With the native component off, only the plain voice speaks. The two speak requests split
        // the captured output into three parts, meaning the line was printed twice.
        native.enabled = false;
        voice.speak = true;
        Engine.Frame();
        voice.speak = true;
        Assert.Equal(3, Printed(() => Engine.Seconds(1f)).Split("speech: hello there").Length);
    }

    [Fact]
    public void TextSyncExamplesSendAndShowDialogueTemplatesSubscribe()
    {
        SalsaTextSync_ExampleTextSyncTester tester = null;
        Salsa salsa = null;
        GameObject templates = null;
        Engine.Build(() =>
        {
            tester = new GameObject("Tester").AddComponent<SalsaTextSync_ExampleTextSyncTester>();
            tester.salsaTextSync = tester.gameObject.AddComponent<SalsaTextSync>();
            tester.gameObject.AddComponent<SalsaTextSync_ExampleBasicGUI>().fillPercentage = 25f;
            salsa = new GameObject("Salsa").AddComponent<Salsa>();
            templates = new GameObject("Templates");
            templates.AddComponent<SALSA_Template_SalsaEventSubscriber>().salsa = salsa;
            Engine.Set(templates.AddComponent<SALSA_Template_SalsaVisemeTriggerEventSubscriber>(), "salsaInstance", salsa);
        });
        // No GUI box is printed before a message is sent.
        Assert.DoesNotContain("gui box", Printed(() => Engine.Frame()));

        // Sending clears the flag and puts the dialogue into the text sync, which prints one
        // lip-sync line. The 25 % box covers the bottom 270 of 1080 units, at y 810 across the
        // full 1920 width.
        tester.sendMessage = true;
        var shown = Printed(() => Engine.Frames(2));
        Assert.False(tester.sendMessage);
        Assert.Equal(tester.dialogue, tester.salsaTextSync.player.Text);
        Assert.Equal(2, shown.Split("lip-sync:").Length);
        Assert.Contains("gui box (x:0.00, y:810.00, width:1920.00, height:270.00): Hey guys.", shown);
        // By 18.3 s the dialogue has ended and no box is drawn.
        Engine.Seconds(18.3f);
        Assert.DoesNotContain("gui box", Printed(() => Engine.Frame()));

        var events = new[] { "startedSalsaingEvent", "stoppedSalsaingEvent", "visemeTriggeredEvent" };
        // Each template subscribes to its salsa events while active. Deactivating the templates
        // leaves all three event fields null again.
        Assert.All(events, e => Assert.NotNull(Engine.Get(salsa, e)));
        templates.SetActive(false);
        Assert.All(events, e => Assert.Null(Engine.Get(salsa, e)));
    }

    [Fact]
    public void CollisionFracturesExplosivesAndPushesPiecesWithinRadius()
    {
        // Builds a trigger with one FractureGeometry explosive, a push force of 4 and the given
        // radius.
        TriggerExplosionOnCollision Trigger(string explosive, float radius)
        {
            var trigger = new GameObject(explosive + " trigger").AddComponent<TriggerExplosionOnCollision>();
            trigger.Explosives = new[] { new GameObject(explosive).AddComponent<FractureGeometry>() };
            trigger.Force = 4f;
            trigger.Radius = radius;
            return trigger;
        }
        TriggerExplosionOnCollision near = null, narrow = null;
        Engine.Build(() => (near, narrow) = (Trigger("Bomb", 1f), Trigger("Crate", 0.1f)));
        // A collision is simulated by sending OnCollisionEnter directly with an empty Collision.
        void Hit(Component c) => c.gameObject.SendMessage("OnCollisionEnter", new Collision());
        Hit(near);
        Hit(narrow);
        // The bomb's explosive object is reactivated and hit again, and the check below covers the
        // pieces from every hit.
        near.Explosives[0].gameObject.SetActive(true);
        Hit(near);

        // Every Rigidbody here is a fractured piece. Bomb pieces move straight away from the
        // origin at the force of 4, while at the Crate's 0.1 radius no piece is pushed.
        var pieces = UnityEngine.Object.FindObjectsOfType<Rigidbody>();
        foreach (var piece in pieces)
        {
            var pushed = piece.name.StartsWith("Bomb") ? piece.transform.position.normalized * 4f : Vector3.zero;
            Assert.True(pushed == piece.velocity);
        }
    }

    [Fact]
    public void SoundObjectIsDestroyedWhenItsSoundEnds()
    {
        DestroyOnAudioFinish sound = null;
        Engine.Build(() => sound = new GameObject("Shatter sound").AddComponent<DestroyOnAudioFinish>());
        var source = sound.GetComponent<AudioSource>();
        // The Shatter clip is still playing at 0.9 s and over by 1.1 s, when the object must be
        // gone. The null checks rely on Unity's equality for destroyed objects.
        source.clip = Resources.Load<AudioClip>("Sounds/Shatter");
        source.Play();
        Engine.Seconds(0.9f);
        Assert.True(sound.gameObject != null);
        Engine.Seconds(0.2f);
        Assert.True(sound.gameObject == null);
    }

    [Fact]
    public void UseTransformCopiesWhatItIsToldInItsUpdateMode()
    {
        Transform reference = null;
        UseTransform late = null, fixedStep = null;
        Engine.Build(() =>
        {
            reference = new GameObject("Reference").transform;
            late = new GameObject("Late").AddComponent<UseTransform>();
            fixedStep = new GameObject("Fixed").AddComponent<UseTransform>();
        });
        late.Reference = fixedStep.Reference = reference;
        // late copies only the position, in LateUpdate, and fixedStep copies only the rotation, in
        // FixedUpdate.
        late.position = fixedStep.rotation = true;
        late.updateMode = UseTransform.UpdateMode.LateUpdate;
        fixedStep.updateMode = UseTransform.UpdateMode.FixedUpdate;
        reference.position = new Vector3(1f, 2f, 3f);
        reference.rotation = Quaternion.Euler(0f, 90f, 0f);

        // After one 0.01 s frame, late has the reference's position but fixedStep has not rotated
        // yet, so both rotations still match. A second frame brings the fixed step: fixedStep then
        // holds the reference's rotation and, copying no position, stays at the origin.
        Engine.Frame(0.01f);
        Assert.True(reference.position == late.transform.position);
        Assert.True(late.transform.rotation == fixedStep.transform.rotation);
        Engine.Frame(0.01f);
        Assert.True(reference.rotation == fixedStep.transform.rotation);
        Assert.True(fixedStep.transform.position == Vector3.zero);
    }

    static void ConsentManager(string nextScene, bool noPopup)
    {
        // The view is made as a prefab and handed to the manager as its screen prefab. The next
        // scene and the no-popup flag are set inside the build, before the manager's first frame.
        var view = Engine.Prefab("Consent screen").AddComponent<ContextScreenView>();
        Engine.Build(() =>
        {
            var manager = new GameObject("Consent").AddComponent<ContextScreenManager>();
            Engine.Set(manager, "contextScreenPrefab", view);
            Engine.Set(manager, "_nextScene", nextScene);
            Engine.Set(manager, "_noPopup", noPopup);
        });
    }

    [Fact]
    public void ConsentScreenShowsWhileUndecidedNextSceneLoadsWhenDone()
    {
        // Both target scenes are registered empty, so only the active scene's name changes.
        Engine.RegisterScene("Main Menu", () => { });
        Engine.RegisterScene("Level 1", () => { });
        // While undecided, the screen shows and the scene waits. Requesting tracking from the
        // screen leaves the status DENIED and loads Main Menu.
        ATTrackingStatusBinding.StatusForTests = Status.NOT_DETERMINED;
        ConsentManager("Main Menu", false);
        Engine.Frames(2);
        var screen = UnityEngine.Object.FindObjectOfType<ContextScreenView>();
        Assert.NotNull(screen);
        Assert.NotEqual("Main Menu", SceneManager.GetActiveScene().name);
        screen.RequestAuthorizationTracking();
        Engine.Frame();
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(Status.DENIED, ATTrackingStatusBinding.GetAuthorizationTrackingStatus());

        // When tracking is already authorised, the next scene loads on the first frame with no
        // screen.
        ATTrackingStatusBinding.StatusForTests = Status.AUTHORIZED;
        ConsentManager("Level 1", false);
        Engine.Frame();
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);

        // With the popup turned off, an undecided status becomes DENIED and the scene loads
        // anyway.
        ATTrackingStatusBinding.StatusForTests = Status.NOT_DETERMINED;
        ConsentManager("Main Menu", true);
        Engine.Frame();
        Assert.Equal(Status.DENIED, ATTrackingStatusBinding.GetAuthorizationTrackingStatus());
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        ATTrackingStatusBinding.StatusForTests = Status.NOT_DETERMINED;
    }
}
