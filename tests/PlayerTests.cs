/*
 * Plays the first level's player through pickups, shooting and melee, the puzzle flight between
 * rooms, and the controller after the game ends, and also checks a standalone keyring. Level loads
 * the scene and hands back the Player singleton. Item builds collectables with a Pivot child and
 * private fields set by reflection. Rig finds weapon rigs by name among the scene's built objects,
 * inactive ones included. Dummy is both damageable and an enemy and records every damage amount,
 * which is how hits and their size are counted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : TestBase
{
    class Dummy : MonoBehaviour, IDamageable, Enemy
    {
        /// <summary>
        /// Each Damage call appends its amount, so the list holds the hits in order.
        /// </summary>
        public List<int> hits = new List<int>();
        public GameObject model { get { return gameObject; } }
        public void Initialize3DModel() { }
        public void Damage(int damage, Vector3 hitPoint, float force) { hits.Add(damage); }
        public void AddDamageable(IDamageable dmg) { }
        public void RemoveDamageable(IDamageable dmg) { }
    }

    // The example's first level, with its player, rigs, dungeon and managers.
    static Player Level()
    {
        Scenes.Register();
        SceneManager.LoadScene("Level 1");
        Engine.Frames(2);
        return Player.Instance;
    }

    static T Item<T>(params (string, object)[] fields) where T : CollectableItem
    {
        T item = null;
        Engine.Build(() =>
        {
            // Every item gets a Pivot child and a rotation speed of 90. Extra (name, value) pairs
            // are set afterwards, so they can override these.
            var g = new GameObject(typeof(T).Name);
            var pivot = new GameObject("Pivot");
            pivot.transform.SetParent(g.transform, false);
            item = g.AddComponent<T>();
            Engine.Set(item, "_pivot", pivot.transform);
            Engine.Set(item, "_rotationSpeed", 90f);
            foreach (var (f, v) in fields) Engine.Set(item, f, v);
        });
        return item;
    }

    /// <summary>
    /// includeInactive is true because the rig not in use is inactive.
    /// </summary>
    static WeaponHandler Rig(string name) { return Scenes.Made.SelectMany(g => g.GetComponentsInChildren<WeaponHandler>(true)).First(w => w.name == name); }

    [Fact]
    public void TouchedItemsAreCountedAWeaponArmsThePlayerAndTheKeyWins()
    {
        var player = Level();
        string Hud(string field) => ((TMPro.TextMeshProUGUI)Engine.Get(UIManager.Instance, field)).text;
        // The HUD counts picked items out of 8. After 30 frames the item has turned and bobs
        // within its 0.5 hover magnitude.
        Assert.Equal("0/8", Hud("_pickItemsText"));
        var item = Item<CollectableItem>(("_hoverSpeed", 2f), ("_hoverMagnitude", 0.5f));
        Engine.Frames(30);
        Assert.NotEqual(Quaternion.identity, item.model.transform.rotation);
        Assert.InRange(item.model.transform.localPosition.y, -0.5f, 0.5f);

        // Only the player's collider picks an item up. The chaser's touch leaves it active, and a
        // second touch on the now inactive item is not counted again, so the HUD shows 1/8.
        item.SendMessage("OnTriggerEnter", Object.FindObjectOfType<Chaser>().GetComponent<Collider>());
        Assert.True(item.gameObject.activeSelf);
        item.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.False(item.gameObject.activeSelf);
        item.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal("1/8", Hud("_pickItemsText"));

        (Player.weaponType, int)? armed = null;
        player.OnPickWeapon += (type, ammo) => armed = (type, ammo);
        // A weapon pickup raises OnPickWeapon with its type and ammo and switches the player's
        // weapon. Picking up the key ends the game.
        Item<WeaponItem>(("_type", Player.weaponType.Gun), ("_ammo", 9)).SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal((Player.weaponType.Gun, 9), armed);
        Assert.Equal(Player.weaponType.Gun, player.WeaponType);

        Assert.False(GameManager.Instance.GameOver);
        Item<KeyItem>().SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.True(GameManager.Instance.GameOver);
    }

    [Fact]
    public void HeldFireEmptiesTheMagazineIntoTheTargetThenReloadsFromTheReserve()
    {
        var player = Level();
        string Hud(string field) => ((TMPro.TextMeshProUGUI)Engine.Get(UIManager.Instance, field)).text;
        Transform cam = player.cam.transform;
        Dummy target = null;
        Engine.Build(() =>
        {
            target = new GameObject("Dummy").AddComponent<Dummy>();
            target.gameObject.AddComponent<BoxCollider>();
        });
        // The target's centre sits 0.3 above the aim line, so shots land below its origin and
        // count 1. Moving it 0.6 down later puts the centre 0.3 below the line.
        target.transform.position = cam.position + cam.forward * 3 + Vector3.up * 0.3f;
        var consumed = new List<int>();
        player.OnConsumeAmmo += consumed.Add;
        // Picking the gun with 7 shows only the pistol rig; its magazine holds 6 and the reserve
        // shows 7.
        player.PickWeapon(Player.weaponType.Gun, 7);
        Engine.Frame();
        WeaponHandler pistol = Rig("Pistol"), melee = Rig("Melee");
        Assert.True(pistol.gameObject.activeSelf && !melee.gameObject.activeSelf);
        Assert.Equal(6, pistol.CurrentMagAmmo);
        Assert.Equal(("6", "7"), (Hud("_mag"), Hud("_ammo")));

        Engine.Hold(KeyCode.Mouse0);
        // Fire is held until the reserve changes, for at most 600 frames. The six rounds hit once
        // each, then one reload takes 6, leaving 7 − 6 = 1 in reserve and a full magazine,
        // reported once through OnConsumeAmmo.
        for (int i = 0; i < 600 && player.Ammo == 7; i++) Engine.Frame();
        Engine.Release(KeyCode.Mouse0);
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, target.hits);
        Assert.Equal(new[] { 6 }, consumed);
        Assert.Equal((1, 6), (player.Ammo, pistol.CurrentMagAmmo));
        Assert.Equal(("6", "1"), (Hud("_mag"), Hud("_ammo")));

        // A hit above the enemy's origin counts four times.
        Engine.Seconds(1);
        target.transform.position += Vector3.down * 0.6f;
        Engine.Press(KeyCode.Mouse0);
        Engine.Frame();
        Assert.Equal(4, target.hits.Last());
        Assert.Equal("5", Hud("_mag"));

        // Each round loaded takes two from the reserve: one left loads none.
        Engine.Set(pistol, "_ammoConsumption", 2);
        player.PickWeapon(Player.weaponType.Gun, 1);
        Assert.Equal((1, 5), (player.Ammo, pistol.CurrentMagAmmo));

        // Switching to melee shows the knife rig and hides the pistol.
        player.PickWeapon(Player.weaponType.Melee, 0);
        Engine.Frame();
        Assert.True(melee.gameObject.activeSelf && !pistol.gameObject.activeSelf);
        // The knife reaches 2, the target stands 3 away.
        int hits = target.hits.Count;
        Engine.Press(KeyCode.Mouse0);
        Engine.Frame();
        // The swing out of reach adds no hit, and nothing may have thrown along the way.
        Assert.Equal(hits, target.hits.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheFlightShattersTheWallsLandsInTheTargetRoomAndGivesControlBack()
    {
        var player = Level();
        // The target room is dungeon[1,0]. EnterPuzzle succeeds only when the player is not
        // already in a puzzle.
        Room target = DungeonGenerator.Instance.dungeon[1, 0];
        Assert.True(player.EnterPuzzle());
        Assert.False(player.EnterPuzzle());
        player.SendFlying(target.Position);
        // flyTime is read right after SendFlying, before any frame, for comparison with the second
        // flight. Three fake walls lie on this route.
        float flyTime = player.flyTime;
        var walls = (List<ShatteredObject>)Engine.Get(player, "fakeWalls");
        Assert.Equal(3, walls.Count);

        var states = new List<Player.States>();
        // Each state is recorded once as it changes, for up to 900 frames or until the player is
        // back to normal: flying, standing up, then normal.
        for (int i = 0; i < 900 && (states.Count == 0 || player.State != Player.States.normal); i++)
        {
            Engine.Frame();
            if (states.LastOrDefault() != player.State || states.Count == 0) states.Add(player.State);
        }
        Assert.Equal(new[] { Player.States.flying, Player.States.standing_up, Player.States.normal }, states);
        // Every fake wall has left idle, the player is inside the target room, and both
        // controllers are enabled again.
        Assert.All(walls, w => Assert.NotEqual(ShatteredObject.State.idle, w.state));
        Assert.True(target.CheckIfInside(player.transform.position));
        Assert.True(player.FpController.enabled && player.FpController.characterController.enabled);

        // Leaving a puzzle returns the player to the normal state.
        player.EnterPuzzle();
        Assert.True(player.ExitPuzzle());
        Assert.Equal(Player.States.normal, player.State);

        // The next flight over the same way lasts as long.
        player.EnterPuzzle();
        player.SendFlying(target.Position);
        Assert.Equal(flyTime, player.flyTime);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AfterWinOrLoseTheControllerStaysOff(bool win)
    {
        var player = Level();
        // Whether the game is won or lost, the first-person controller must stay off for the
        // frames that follow.
        if (win) GameManager.Instance.Win();
        else GameManager.Instance.Lose();
        Engine.Frames(3);
        Assert.False(player.FpController.enabled);
    }

    [Fact]
    public void TheKeyringPicksUpKeysInReachAndKnowsThemByName()
    {
        Key Lying(string name, float x)
        {
            var key = new GameObject(name).AddComponent<Key>();
            key.transform.position = new Vector3(x, 0, 0);
            // Engine.Set returns the key, so a named key comes back in one step.
            return Engine.Set(key, "_name", name);
        }
        Keyring ring = null;
        Key cellar = null, attic = null;
        Engine.Build(() =>
        {
            var sfx = new GameObject("SFX").AddComponent<SFXManager>();
            // The SFX manager gets a single channel from a prefab AudioSource, so the pickup sound
            // can be checked on it.
            Engine.Set(Engine.Set(sfx, "_sfxChannel", Engine.Prefab("Channel").AddComponent<AudioSource>()), "_totalSfxChannels", 1);
            ring = new GameObject("Ring").AddComponent<Keyring>();
            ring.getKeySound = new AudioClip { name = "GetKey" };
            cellar = Lying("Cellar", 3);
            attic = Lying("Attic", 20);
        });
        Engine.Frame();
        // Within keyPickUpDistance (10) the key is taken with a sound; beyond it, it stays
        Assert.Equal((false, true, true), (cellar.gameObject.activeSelf, attic.gameObject.activeSelf, SFXManager.Instance.GetComponentInChildren<AudioSource>().isPlaying));
        // HasKey compares by name. A new key called Cellar that was never picked up still matches,
        // while the attic key left lying does not.
        Assert.True(ring.HasKey(Lying("Cellar", 50)));
        Assert.False(ring.HasKey(attic));
    }
}
