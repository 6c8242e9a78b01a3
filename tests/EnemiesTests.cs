/*
 * Plays the real Level 1 scene and checks its two enemies. For the Chaser, it covers the chase,
 * door handling, teleports and death under pistol fire. For the Stalker, it covers speech, gaze,
 * teleport points and scary mode. Each test loads the level through Level and reaches the enemies,
 * player, generator and speaker through their Instance properties. The test then moves them
 * directly before advancing time. Player actions are simulated by sending trigger messages to
 * rooms and pressing the fire button through Engine.
 */
using System;
using System.Collections.Generic;
using CrazyMinnow.SALSA;
using Crosstales.RTVoice;
using CyviRa.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EnemiesTests : TestBase
{
    static DungeonGenerator Level()
    {
        Scenes.Register();
        GameplaySettings.SelectedLevel = 1;
        SceneManager.LoadScene("Level 1");
        // One frame: the chaser has spawned at least 50 units away and cannot have reached the player yet.
        Engine.Frame();
        return DungeonGenerator.Instance;
    }

    // The stalker alone, on the layer that keeps its own collider out of its line-of-sight check.
    static Stalker LevelWithStalker()
    {
        Level();
        // Disabling the chaser leaves the stalker as the only enemy acting.
        Chaser.Instance.gameObject.SetActive(false);
        // Layer 2 is Unity's built-in Ignore Raycast layer.
        Stalker.Instance.gameObject.layer = 2;
        return Stalker.Instance;
    }

    /// <summary>
    /// Sends the player's own collider, the one a room's trigger treats as the player entering.
    /// </summary>
    static void Enter(Room room) { room.gameObject.SendMessage("OnTriggerEnter", Player.Instance.GetComponent<Collider>()); }

    static void Fire()
    {
        Engine.Press(KeyCode.Mouse0);
        Engine.Frame();
    }

    /// <summary>
    /// A point on the camera's view line. A negative distance lies behind the player.
    /// </summary>
    static Vector3 Ahead(float distance) { return Player.Instance.cam.transform.position + Player.Instance.cam.transform.forward * distance; }

    /// <summary>
    /// Only lines whose speech starts after this call are collected, so call it after any speech
    /// the check should ignore.
    /// </summary>
    static List<string> Said()
    {
        var said = new List<string>();
        Speaker.Instance.OnSpeakStart += w => said.Add(w.Text);
        return said;
    }

    [Fact]
    public void TheChaserChasesThePlayerWhoSeesItsRoomAndLeavesAfterOneCatch()
    {
        var gen = Level();
        var chaser = Chaser.Instance;
        // Room (1,0) borders the starting room (0,0).
        Room room = gen.dungeon[1, 0];
        chaser.Initialize(room);
        Assert.False(chaser.Chasing);

        // Placed 8 units into the room along z and 1 unit up, so the player stands in the chaser's
        // room when entering it.
        Player.Instance.transform.position = room.transform.position + new Vector3(0f, 1f, 8f);
        Enter(room);
        Assert.True(chaser.Chasing);
        int health = GameManager.Instance.PlayerHealth;

        // Waits at most 600 frames, stopping as soon as health drops.
        for (int i = 0; i < 600 && GameManager.Instance.PlayerHealth == health; i++) Engine.Frame();
        Assert.Equal(health - 1, GameManager.Instance.PlayerHealth);
        Assert.False(chaser.Chasing);
        // After its one catch, the chaser stops chasing and leaves for another room.
        Assert.NotSame(room, chaser.currentRoom);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheSeenChaserGoesOnlyThroughOpenDoorsTheUnseenOneBustsAShutDoor()
    {
        var gen = Level();
        var chaser = Chaser.Instance;
        // With no random teleports, any move is through a door.
        chaser.chanceOfRandomTeleport = 0f;
        Room room = gen.dungeon[2, 2];
        foreach (Door door in room.doors)
            if (door != null)
                door.doorIsOpen = false;
        chaser.Initialize(room);
        Engine.Frame();
        // With every door shut, the unseen chaser leaves within one frame by destroying a door.
        // The room it reaches is that door's other side.
        Door bust = Array.Find(room.doors, d => d != null && d.destroyed);
        Assert.Same(bust.room1 == room ? bust.room2 : bust.room1, chaser.currentRoom);

        chaser.Initialize(room);
        // Once seen, it stays behind shut doors for 3 seconds.
        chaser.PlayerSawRoom(room);
        Engine.Seconds(3f);
        Assert.Same(room, chaser.currentRoom);

        int open = Array.FindIndex(room.doors, d => d != null);
        // Opening one door lets it through on the next frame, into that exit's neighbour.
        room.doors[open].doorIsOpen = true;
        Engine.Frame();
        Assert.Same(room.Exits[open].neighbour, chaser.currentRoom);
    }

    [Fact]
    public void InTeleportModeTheChaserJumpsAfterThePlayerOncePerChase()
    {
        var gen = Level();
        var chaser = Chaser.Instance;
        chaser.chaseTeleportChance = 1f;
        // With chance 1 and distance 1, entering a neighbouring room makes the chaser teleport
        // there.
        chaser.teleportRoomDistance = 1;
        Room start = gen.currentRoom;
        chaser.Initialize(start);
        Assert.True(chaser.Chasing);

        int open = Array.FindIndex(start.doors, d => d != null && d.doorIsOpen);
        Room next = start.Exits[open].neighbour;
        Enter(next);
        Assert.Same(next, chaser.currentRoom);
        // The chaser lands at the room's position plus worldOffset.
        Assert.Equal(next.transform.position + chaser.worldOffset, chaser.transform.position);

        // Back in the start room the chaser does not follow: one teleport per chase.
        Enter(start);
        Assert.Same(next, chaser.currentRoom);
    }

    [Fact]
    public void PistolShotsHurtTheChaserFourfoldOnTheHeadAndAtNoHealthItFallsAndDespawns()
    {
        Level();
        var chaser = Chaser.Instance;
        Player.Instance.PickWeapon(Player.weaponType.Gun, 12);
        Engine.Seconds(1.5f);
        Assert.Equal(3, Engine.Get(chaser, "_currentHealth"));

        // With the chaser 0.3 above the view line, the shot costs one point, taking health from 3
        // to 2. Lowered 0.3 instead, the next shot takes its last 2 points.
        chaser.transform.position = Ahead(6f) + Vector3.up * 0.3f;
        Fire();
        Assert.Equal(2, Engine.Get(chaser, "_currentHealth"));
        Assert.False(chaser.Dead);

        // Half a second between shots.
        Engine.Seconds(0.5f);
        chaser.transform.position = Ahead(6f) + Vector3.down * 0.3f;
        Fire();
        Assert.True(chaser.Dead);
        Assert.True(chaser.GetComponentInChildren<Ragdoll>(true).gameObject.activeSelf);
        Assert.False(chaser.GetComponent<Collider>().enabled);

        // Still present 4.5 s after death, and gone by 5.5 s.
        Engine.Seconds(4.5f);
        Assert.True(chaser.gameObject.activeSelf);
        Engine.Seconds(1f);
        Assert.False(chaser.gameObject.activeSelf);
    }

    [Fact]
    public void TheStalkerSpeaksWhenSeenWatchesTheHeadAndCommentsAStareOrAPointedGun()
    {
        var stalker = LevelWithStalker();
        var eyes = stalker.GetComponent<Eyes>();
        var said = Said();
        // 4 units ahead and 0.8 below eye level, in view of the camera.
        stalker.transform.position = Ahead(4f) + Vector3.down * 0.8f;
        Engine.Frames(2);
        Assert.Same(Engine.Get(stalker, "_head"), eyes.LookTarget);
        Engine.Seconds(4f);

        // Behind the camera and out of sight, so its eyes turn back to its own transform.
        stalker.transform.position = Ahead(-4f);
        Engine.Seconds(1f);
        Assert.Same(stalker.transform, eyes.LookTarget);

        Player.Instance.PickWeapon(Player.weaponType.Gun, 12);
        stalker.transform.position = Ahead(4f) + Vector3.down * 0.8f;
        Engine.Seconds(4f);
        // Four lines in order: a line on being seen, a comment on the stare, another line on being
        // seen, then one on the gun.
        Assert.Equal(4, said.Count);
        Assert.Contains(said[0], new[] { "Do you hear that?", "Stay with me." });
        Assert.Equal("Why are you staring?", said[1]);
        Assert.Contains(said[2], new[] { "Do you hear that?", "Stay with me." });
        Assert.Equal("Put that gun down.", said[3]);
    }

    [Fact]
    public void TheUnseenStalkerJumpsOnlyToADoorFlaggedForIt()
    {
        var stalker = LevelWithStalker();
        Engine.Seconds(3f);
        stalker.transform.position = Ahead(-4f);
        Room room = DungeonGenerator.Instance.dungeon[1, 0];
        room.Teleports = new Room.Teleport[4];
        for (int i = 0; i < 4; i++)
            room.Teleports[i] = new Room.Teleport { Stalker = i == 2, Point = new GameObject().transform };
        for (int i = 0; i < 4; i++)
            room.Teleports[i].Point.position = Ahead(-6f) + Player.Instance.transform.right * (i * 2f);
        for (int i = 0; i < 3; i++)
        {
            room.VisualizeRoom();
            Engine.Seconds(2.5f);
            // In each of three rounds it stands on point 2 in x and z, to three decimals. Height
            // is not compared.
            Assert.Equal(room.Teleports[2].Point.position.x, stalker.transform.position.x, 3);
            Assert.Equal(room.Teleports[2].Point.position.z, stalker.transform.position.z, 3);
        }
    }

    [Fact]
    public void ShootingTheStalkerMakesItScaryForAWhileThatFurtherHitsExtend()
    {
        var stalker = LevelWithStalker();
        var emoter = stalker.GetComponent<Emoter>();
        // With no random scary emote, any scream comes from the shot.
        Engine.Set(stalker, "_scaryEmoteChance", 0f);
        Player.Instance.PickWeapon(Player.weaponType.Gun, 12);
        stalker.transform.position = Ahead(5f) + Vector3.down * 0.8f;
        Engine.Seconds(1.5f);
        // Collects only lines said after the stalker has been in view for 1.5 s.
        var said = Said();

        Fire();
        Assert.Equal("scream", emoter.CurrentEmote);
        Engine.Seconds(3f);
        Assert.Equal("That hurts!", said[0]);
        Assert.Contains("GET OUT!", said);

        float duration = ((Timer)Engine.Get(stalker, "_scaryDurationTimer")).Time;
        // The first hit was 3 s ago, so this waits until 1.5 s before the first scary period ends.
        // Two seconds later, 0.5 s past that end, scary mode still holds, which shows the second
        // hit extended it.
        Engine.Seconds(duration - 4.5f);
        Fire();
        Engine.Seconds(2f);
        Assert.True((bool)Engine.Get(stalker, "_scaryMode"));
        // A full duration later scary mode ends, and the emote returns to smile.
        Engine.Seconds(duration);
        Assert.False((bool)Engine.Get(stalker, "_scaryMode"));
        Assert.Equal("smile", emoter.CurrentEmote);
        Assert.Empty(Engine.Exceptions);
    }
}
