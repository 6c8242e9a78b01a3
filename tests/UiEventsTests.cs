/*
 * Checks the UI bars and event components by hooking their private UnityEvents to a shared log and
 * comparing the order of entries. On adds a listener that logs a name, or a name followed by the
 * value for events with an argument. TwoEvents gives two events that log a and b. Set writes
 * several private fields by name and returns the target, and Add builds a component on a new
 * GameObject.
 */
using System.Collections.Generic;
using CyviRa.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class UiEventsTests : TestBase
{
    readonly List<string> log = new List<string>();

    void On(object owner, string field, string name) { ((UnityEvent)Engine.Get(owner, field)).AddListener(() => log.Add(name)); }

    void On<T>(object owner, string field, string name) { ((UnityEvent<T>)Engine.Get(owner, field)).AddListener(v => log.Add(name + v)); }

    UnityEvent[] TwoEvents()
    {
        var events = new[] { new UnityEvent(), new UnityEvent() };
        events[0].AddListener(() => log.Add("a"));
        events[1].AddListener(() => log.Add("b"));
        return events;
    }

    static T Set<T>(T target, params (string, object)[] fields)
    {
        foreach (var (f, v) in fields) Engine.Set(target, f, v);
        return target;
    }

    static T Add<T>(string name) where T : Component
    {
        T c = null;
        Engine.Build(() => c = new GameObject(name).AddComponent<T>());
        return c;
    }

    [Fact]
    public void FillBarClampsFiresAndAnimatesWithItsTrace()
    {
        DynamicFillBar bar = null;
        Image fill = null, trace = null;
        Text current = null, max = null;
        Engine.Build(() =>
        {
            fill = new GameObject("Fill").AddComponent<Image>();
            trace = new GameObject("Trace").AddComponent<Image>();
            bar = new GameObject("Bar").AddComponent<DynamicFillBar>();
            Set(bar, ("_fillBar", fill), ("_emptyTrace", trace), ("_fillSpeed", 5f), ("_emptySpeed", 10f), ("_emptyTraceDelay", 0.5f), ("_emptyTraceSpeed", 1f));
            Set(bar.gameObject.AddComponent<DynamicBarText>(), ("_bar", bar), ("_currentValue", current = new GameObject("Current").AddComponent<Text>()),
                ("_maxValue", max = new GameObject("Max").AddComponent<Text>()));
        });
        On<float>(bar, "_onValueChange", "change ");
        On<float>(bar, "_onEmpty", "empty ");
        On<float>(bar, "_onFill", "fill ");

        // A value of 15 is clamped to the max of 10. At fill speed 5 the shown value is 5 after
        // one second, half the fill image, and 10 a second later, when the texts show 10 and 10.
        bar.MaxValue = 10;
        bar.Value = 15;
        Assert.Equal(10, bar.Value);
        Engine.Seconds(1);
        Assert.Equal(5, bar.VisualValue, 3);
        Assert.Equal(0.5f, fill.fillAmount, 3);
        Engine.Seconds(1);
        Assert.Equal(("10", "10"), (current.text, max.text));

        // Dropping to 5 empties at 10 per second: 10 − 2.5 = 7.5 after 0.25 s, while the trace
        // waits out its 0.5 s delay at full. By 0.75 s the fill has reached 0.5 and the trace has
        // begun to follow, now between 0.7 and 0.8.
        bar.Value = 5;
        Engine.Seconds(0.25f);
        Assert.Equal(10, bar.PreviousValue);
        Assert.Equal(7.5f, bar.VisualValue, 3);
        Assert.Equal(1, trace.fillAmount, 3);
        Engine.Seconds(0.5f);
        Assert.Equal(0.5f, fill.fillAmount, 3);
        Assert.InRange(trace.fillAmount, 0.7f, 0.8f);

        // Only the first Empty logs change and empty; the second Empty and the new max add
        // nothing. The earlier change and fill entries report the clamped 10, not 15.
        bar.Empty();
        bar.Empty();
        bar.MaxValue = 4;
        Assert.Equal(new[] { "change 10", "fill 10", "change 5", "change 0", "empty 0" }, log);
    }

    [Fact]
    public void UnscaledBarMovesWhileTimeIsStopped()
    {
        DynamicFillBar bar = null;
        Engine.Build(() => bar = Set(new GameObject("Bar").AddComponent<DynamicFillBar>(), ("_fillBar", new GameObject("Fill").AddComponent<Image>()), ("_fillSpeed", 1f)));
        bar.MaxValue = 10;
        bar.Fill();
        // With time stopped, the bar does not move on scaled time. With _unescaledDeltaTime set,
        // it moves 1 in one second at fill speed 1.
        Time.timeScale = 0;
        Engine.Seconds(1);
        Assert.Equal(0, bar.VisualValue);
        Engine.Set(bar, "_unescaledDeltaTime", true);
        Engine.Seconds(1);
        Assert.Equal(1, bar.VisualValue, 3);
    }

    [Fact]
    public void UnitsBarBuildsUnitsFromTemplateAndFillsCoveredOnes()
    {
        GameObject row = null;
        DynamicUnitsBar bar = null;
        Engine.Build(() =>
        {
            row = new GameObject("Row");
            var fill = new GameObject("Full");
            var empty = new GameObject("Hollow");
            fill.transform.SetParent(row.transform);
            empty.transform.SetParent(row.transform);
            bar = new GameObject("Units").AddComponent<DynamicUnitsBar>();
            // At half a unit per value, max 6 makes three units and value 4 covers two. Each unit
            // is a Full and a Hollow object under Row, and Shown lists the first letter of the
            // active ones.
            Set(bar, ("_unitsPerValue", 0.5f), ("_maxValue", 6f), ("_value", 4f), ("_emptySpeed", 100f), ("_unitTemplate._fill", fill), ("_unitTemplate._empty", empty));
        });
        string Shown()
        {
            var s = "";
            foreach (Transform c in row.transform)
                if (c.gameObject.activeSelf) s += c.name[0];
            return s;
        }

        Assert.Equal("FFH", Shown());
        // Max 4 gives two units, and 2.9 × 0.5 = 1.45 covers only one, so FH shows. The six
        // children remain, because the third unit's objects are hidden rather than removed.
        bar.MaxValue = 4;
        bar.Value = 2.9f;
        Engine.Frames(5);
        Assert.Equal("FH", Shown());
        Assert.Equal(6, row.transform.childCount);
    }

    [Fact]
    public void DelayEnabledAndTriggerEventsFollowLifecycle()
    {
        GameObject host = null;
        DelayEvent delay = null;
        Engine.Build(() =>
        {
            host = new GameObject("Host");
            delay = host.AddComponent<DelayEvent>();
            Set(delay, ("_autoStart", true), ("_time", 0.5f));
            On(delay, "_onStart", "start");
            On(delay, "_onTimeOut", "out");
            var enabled = host.AddComponent<EnabledEvent>();
            On(enabled, "_onEnable", "on");
            On(enabled, "_onDisable", "off");
            On(host.AddComponent<OnTriggerEvent>(), "_onTriggerEnter", "enter");
        });
        // Auto start logs start on creation, and enabling logs on. The 0.5 s timeout has not come
        // at 0.45 s but has by 0.55 s.
        Assert.Equal(new[] { "start", "on" }, log);
        Engine.Seconds(0.45f);
        Assert.Equal(2, log.Count);
        Engine.Seconds(0.1f);
        // A trigger with a null collider is still logged. Disabling logs off, and re-enabling logs
        // start and on again.
        host.SendMessage("OnTriggerEnter", (Collider)null);
        host.SetActive(false);
        host.SetActive(true);
        // Trigger(2f) logs start. One out is logged by 1.9 s, and a tenth entry follows by 2.1 s.
        delay.Trigger(2f);
        Engine.Seconds(1.9f);
        Assert.Equal(new[] { "start", "on", "out", "enter", "off", "start", "on", "start", "out" }, log);
        Engine.Seconds(0.2f);
        Assert.Equal(10, log.Count);
    }

    [Fact]
    public void LifetimeRunsAtSpeedThroughCurveThenFinishes()
    {
        var life = Add<LifetimeEvent>("Life");
        Set(life, ("_speed", 2f), ("_maxTime", 0.1f));
        On<float>(life, "_onTimePass", "");
        On(life, "_onFinish", "done");
        life.Trigger();
        // At speed 2, each 0.025 s frame advances 0.05, so the logged times are 0, 0.05 and 0.1,
        // then done; the fifth frame adds nothing.
        Engine.Frames(5, 0.025f);
        Assert.Equal(new[] { "0", "0.05", "0.1", "done" }, log);

        log.Clear();
        // With the curve, times 0, 0.05 and 0.1 map to 10, 15 and 20.
        Set(life, ("_useCurve", true), ("_curve", new AnimationCurve(new Keyframe(0, 10), new Keyframe(0.1f, 20))));
        life.Trigger();
        Engine.Frames(5, 0.025f);
        Assert.Equal(new[] { "10", "15", "20", "done" }, log);
    }

    [Fact]
    public void SwitchAndSequenceStepThroughEvents()
    {
        var host = Add<SwitchEvent>("Switch");
        On(host, "_on", "on");
        On(host, "_off", "off");
        // Switch toggles on, then off, and Switch(false) fires off even when already off.
        host.Switch();
        host.Switch();
        host.Switch(false);

        var sequence = host.gameObject.AddComponent<SequencedEvents>();
        Engine.Set(sequence, "_events", TwoEvents());
        // Without repeat, the third trigger past the end logs nothing. With repeat, the sequence
        // starts over at a.
        for (int i = 0; i < 3; i++) sequence.Trigger();
        Engine.Set(sequence, "_repeat", true);
        for (int i = 0; i < 2; i++) sequence.Trigger();
        Assert.Equal(new[] { "on", "off", "off", "a", "b", "a", "b" }, log);
    }

    [Fact]
    public void RandomEventsKeepToChanceChoicesAndRange()
    {
        var chance = Add<RandomChanceEvent>("Random");
        On(chance, "_event", "hit");
        Engine.Set(chance, "_chances", 25f);
        // At a 25 % chance, 400 triggers should hit about 100 times, and 70 to 130 allows for
        // chance. At 0 % nothing hits.
        for (int i = 0; i < 400; i++) chance.Trigger();
        Assert.InRange(log.Count, 70, 130);
        log.Clear();
        Engine.Set(chance, "_chances", 0f);
        for (int i = 0; i < 100; i++) chance.Trigger();
        Assert.Empty(log);

        var pick = chance.gameObject.AddComponent<RandomEvent>();
        Engine.Set(pick, "_events", TwoEvents());
        // Twenty random picks are expected to include both events.
        for (int i = 0; i < 20; i++) pick.Trigger();
        Assert.Contains("a", log);
        Assert.Contains("b", log);

        var range = Set(chance.gameObject.AddComponent<RandomRangeEvent>(), ("_range._minRange", 3f), ("_range._maxRange", 4f));
        float value = 0;
        ((UnityEvent<float>)Engine.Get(range, "_onTrigger")).AddListener(v => value = v);
        // RandomRangeEvent passes on a value between the min and max of its range.
        range.Trigger();
        Assert.InRange(value, 3f, 4f);
    }

    [Fact]
    public void TimedPatternGivesEntryAtTimeAndFinishesAfterEnd()
    {
        var entries = new[] { new TimedPattern.PatternData(), new TimedPattern.PatternData() };
        // Entry one lasts 1 s with value 2 and entry two lasts 0.5 s with value 0, so the pattern
        // spans 1.5 s. At 1.2 s entry two's 0 reads false, at 0.2 s entry one's 2 reads true, and
        // 1.6 s is past the end.
        Set(entries[0], ("_length", 1f), ("_value", 2));
        Engine.Set(entries[1], "_length", 0.5f);
        var pattern = Engine.Set(new TimedPattern(), "_pattern", entries);

        Assert.True(pattern.Evaluate(1.2f, out bool lit) && !lit);
        Assert.True(pattern.Evaluate(0.2f, out lit) && lit);
        Assert.False(pattern.Evaluate(1.6f, out int _));

        var player = Add<TimedPatternEvent>("Pattern");
        Engine.Set(player, "_pattern", pattern);
        On<int>(player, "_event", "v");
        On(player, "_onFinish", "done");
        // At 0.99 s the event gives entry one's 2, at exactly 1 s entry two's 0 starts, and 2 s is
        // past the end, which fires onFinish.
        player.Evaluate(0.99f);
        player.Evaluate(1f);
        player.Evaluate(2f);
        Assert.Equal(new[] { "v2", "v0", "done" }, log);
    }
}
