/*
 * Checks UpdateManager, which calls ManagedUpdate and ManagedFixedUpdate on registered objects
 * each frame; Counter counts both calls.
 */
using CyviRa.Tools;
using UnityEngine;
using Xunit;

public class ToolsTests : TestBase
{
    class Counter : IUpdateable
    {
        public int updates, fixedUpdates;
        public void ManagedUpdate() { updates++; }
        public void ManagedFixedUpdate() { fixedUpdates++; }
    }

    [Fact]
    public void RegisteredObjectsRunEachFrameUntilRemoved()
    {
        Engine.Build(() => new GameObject("Managers").AddComponent<UpdateManager>());
        var normal = new Counter();
        var late = new Counter();
        UpdateManager.Instance.AddUpdateable(normal);
        // Registered with true, late gets updates but no fixed updates. Three 0.02 s frames give
        // normal three of each.
        UpdateManager.Instance.AddUpdateable(late, true);

        Engine.Frames(3, 0.02f);
        Assert.Equal((3, 3), (normal.updates, normal.fixedUpdates));
        Assert.Equal((3, 0), (late.updates, late.fixedUpdates));

        // After removal, neither counter moves.
        UpdateManager.Instance.RemoveUpdateable(normal);
        UpdateManager.Instance.RemoveUpdateable(late);
        Engine.Frame(0.02f);
        Assert.Equal(3, normal.updates);
        Assert.Equal(3, late.updates);
    }

    [Fact]
    public void EmptyEntriesAreDroppedAndASecondManagerRemovesItself()
    {
        UpdateManager first = null, second = null;
        Engine.Build(() =>
        {
            first = new GameObject("Managers").AddComponent<UpdateManager>();
            second = new GameObject("More managers").AddComponent<UpdateManager>();
        });
        var kept = new Counter();
        // A null entry is dropped without an exception. The second manager destroys only its
        // component, so its GameObject remains and the first manager stays Instance.
        UpdateManager.Instance.AddUpdateable(null);
        UpdateManager.Instance.AddUpdateable(kept);

        Engine.Frames(2);
        Assert.Same(first, UpdateManager.Instance);
        Assert.True(second == null && second.gameObject != null);
        Assert.Equal(2, kept.updates);
        Assert.Empty(Engine.Exceptions);
    }
}
