using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using CyviRa;
using CyviRa.Utilities;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Implements IDamageable so damage code can reach the chaser without knowing its concrete type.
/// </summary>
public class Chaser : MonoSingleton<Chaser>, IDamageable, Enemy
{
  public float speed;
  public float unseenSpeed;
  public float chanceOfChoosingRandomEntry;
  public float chanceOfRandomTeleport;
  public float chaseTeleportChance;
  [Tooltip("determines the amount of rooms where the chaser will teleport in while chasing from it's previous room when in teleport mode")]
  public int teleportRoomDistance;
  public float catchDistance;
  public Vector2 chaseTimeMinMax;
  [SerializeField]
  private Timer _despawnDelay;
  public Player player;
  public Renderer rend;
  public Animator animator;
  public AudioSource source;
  public AudioClip[] sawChaserRoomSounds;
  public AudioClip[] chaseSounds;
  public Vector2 timeBetweenChaseSoundsMinMax;
  public AudioClip teleportSound;
  public AudioClip[] stopChaseSounds;
  public AudioClip unseedDoorBustSound;
  public AudioClip hitPlayerSound;
  public Vector3 worldOffset;
  private bool _justSpawned;
  /// <summary>
  /// Hidden in the Inspector but, being public, still serialized with the scene.
  /// </summary>
  [HideInInspector]
  public Room currentRoom;
  protected float currentDistanceInRoom;
  protected bool chasing;
  protected bool stopped;
  protected bool visible;
  protected bool willTeleportWhenChasing;
  protected bool teleportedDuringChase;
  [HideInInspector]
  public float remainingChaseTime;
  private bool _firstSpotted;
  private int _currentHealth;
  private Ragdoll _ragdoll;
  private Collider _collider;
  protected float timeToNextSound;
  /// <summary>
  /// A public delegate field, not an event: any script can invoke or replace it, and assigning with
  /// = drops earlier subscribers.
  /// </summary>
  public Chaser.d_attack OnPlayerAttacked;

  public GameObject model { get; private set; }

  public bool Chasing
  {
    get
    {
      return chasing;
    }
  }

  public bool Dead
  {
    get
    {
      return _currentHealth <= 0;
    }
  }

  private void OnEnable()
  {
    AddDamageable(this);
  }

  private void OnDisable()
  {
    RemoveDamageable(this);
  }

  /// <summary>
  /// Seeing the chaser's room starts a chase of random length, unless one is on.
  /// </summary>
  public void PlayerSawRoom(Room room)
  {
    if (room != currentRoom || Dead)
      return;
    visible = true;
    if (chasing)
      return;
    chasing = true;
    remainingChaseTime = Random.Range(chaseTimeMinMax.x, chaseTimeMinMax.y);
    timeToNextSound = Random.Range(timeBetweenChaseSoundsMinMax.x, timeBetweenChaseSoundsMinMax.y);
    willTeleportWhenChasing = Random.value < chaseTeleportChance;
    teleportedDuringChase = false;
    PlayRandomSound(sawChaserRoomSounds);
    MusicManager.Instance.PlayTrack(true);
  }

  /// <summary>
  /// In teleport mode the chaser jumps once per chase teleportRoomDistance rooms along its way to
  /// the player's new room.
  /// </summary>
  public void PlayerEnteredRoom(Room room)
  {
    if (!chasing || !willTeleportWhenChasing || teleportedDuringChase)
      return;
    List<Room> path = PathTo(room);
    if (path.Count == 0)
      return;
    teleportedDuringChase = true;
    MoveToNextRoom(path[Mathf.Clamp(teleportRoomDistance, 1, path.Count) - 1], true);
  }

  /// <summary>
  /// [Optional] lets callers leave out room; the argument then arrives as null.
  /// Without a room the chaser takes the way to the player through open doors, or a random open
  /// door by chanceOfChoosingRandomEntry; unseen, it also busts through a shut door on its way.
  /// Unseen and not chasing, it may teleport to a random room.
  /// </summary>
  protected void MoveToNextRoom([Optional] Room room, bool teleport = false)
  {
    if (room == null)
    {
      List<Room> neighbours = Neighbours(currentRoom);
      if (!chasing && !visible && Random.value < chanceOfRandomTeleport)
      {
        room = RandomHiddenRoom();
        teleport = true;
      }
      else if (neighbours.Count == 0)
        return;
      else
      {
        List<Room> path = PathTo(DungeonGenerator.Instance.currentRoom);
        room = path.Count > 0 && Random.value >= chanceOfChoosingRandomEntry ? path[0] : neighbours[Random.Range(0, neighbours.Count)];
      }
    }
    if (teleport)
    {
      transform.position = room.transform.position + worldOffset;
      if (!_justSpawned)
        source.PlayOneShot(teleportSound);
    }
    else
    {
      Door door = Array.Find(currentRoom.doors, d => d != null && (d.room1 == room || d.room2 == room));
      if (!door.doorIsOpen && !door.destroyed)
      {
        door.Shatter(Mathf.Sign(Vector3.Dot(room.transform.position - door.transform.position, door.transform.forward)));
        source.PlayOneShot(unseedDoorBustSound);
      }
    }
    _justSpawned = false;
    currentRoom = room;
    visible = false;
    if (room.Visualized)
      PlayerSawRoom(room);
  }

  public void Initialize(Room startRoom)
  {
    _justSpawned = true;
    MoveToNextRoom(startRoom, true);
  }

  private void Awake()
  {
    _collider = GetComponent<Collider>();
    _ragdoll = GetComponentInChildren<Ragdoll>(true);
    _currentHealth = GameplaySettings.Instance.GetChaserHealth(GameplaySettings.SelectedLevel);
  }

  private void Start()
  {
    player = Player.Instance;
  }

  /// <summary>
  /// Walks to the centre of its room, or to the player in the same room, then on to the next
  /// room; catching the player or running out of chase time sends it away to a hidden room.
  /// </summary>
  private void Update()
  {
    if (Dead)
    {
      // The ragdoll lies until the delay runs out, then the chaser despawns.
      if (_despawnDelay.Tick())
        gameObject.SetActive(false);
      return;
    }
    if (currentRoom == null)
      return;

    if (chasing)
    {
      remainingChaseTime -= Time.deltaTime;
      if (remainingChaseTime <= 0f)
      {
        StopChase();
        MoveToNextRoom(RandomHiddenRoom(), true);
        return;
      }
      timeToNextSound -= Time.deltaTime;
      if (timeToNextSound <= 0f)
      {
        PlayRandomSound(chaseSounds);
        timeToNextSound = Random.Range(timeBetweenChaseSoundsMinMax.x, timeBetweenChaseSoundsMinMax.y);
      }
    }

    Vector3 target = currentRoom == DungeonGenerator.Instance.currentRoom ? player.transform.position : currentRoom.transform.position + worldOffset;
    target.y = transform.position.y;
    transform.position = Vector3.MoveTowards(transform.position, target, (visible ? speed : unseenSpeed) * Time.deltaTime);

    Vector3 toPlayer = player.transform.position - transform.position;
    toPlayer.y = 0f;
    if (toPlayer.magnitude <= catchDistance)
    {
      source.PlayOneShot(hitPlayerSound);
      OnPlayerAttacked?.Invoke();
      StopChase();
      MoveToNextRoom(RandomHiddenRoom(), true);
    }
    else if (transform.position == target)
      MoveToNextRoom();
  }

  /// <summary>
  /// At no health the chaser falls as a ragdoll and despawns after the delay.
  /// </summary>
  public void Damage(int damage, Vector3 hitPoint, float force)
  {
    if (Dead)
      return;
    _currentHealth -= damage;
    if (!Dead)
      return;
    if (chasing)
      StopChase();
    rend.enabled = false;
    _collider.enabled = false;
    _ragdoll.Activate(hitPoint, force);
    _despawnDelay.Reset();
  }

  public void AddDamageable(IDamageable dmg)
  {
    DamageablesManager.WorldDamageables[gameObject] = dmg;
  }

  public void RemoveDamageable(IDamageable dmg)
  {
    DamageablesManager.WorldDamageables.Remove(gameObject);
  }

  public void Initialize3DModel()
  {
    if (model == null)
      model = rend.gameObject;
  }

  private void StopChase()
  {
    chasing = false;
    PlayRandomSound(stopChaseSounds);
    MusicManager.Instance.PlayTrack(false);
  }

  private void PlayRandomSound(AudioClip[] clips)
  {
    source.PlayOneShot(clips[Random.Range(0, clips.Length)]);
  }

  /// <summary>
  /// Rooms joined to room through an open door, or through any door while the chaser is unseen.
  /// </summary>
  private List<Room> Neighbours(Room room)
  {
    List<Room> res = new List<Room>();
    List<Room.Exit> exits = room.Exits;
    for (int i = 0; i < exits.Count; i++)
    {
      if (exits[i].neighbour != null && (room.doors[i].doorIsOpen || !visible))
        res.Add(exits[i].neighbour);
    }
    return res;
  }

  /// <summary>
  /// The shortest way through the doors Neighbours takes from the chaser's room to target, without
  /// the chaser's room; empty when target is that room or cannot be reached.
  /// </summary>
  private List<Room> PathTo(Room target)
  {
    Dictionary<Room, Room> previous = new Dictionary<Room, Room> { { currentRoom, null } };
    Queue<Room> queue = new Queue<Room>();
    queue.Enqueue(currentRoom);
    while (queue.Count > 0 && !previous.ContainsKey(target))
    {
      Room room = queue.Dequeue();
      foreach (Room next in Neighbours(room))
      {
        if (!previous.ContainsKey(next))
        {
          previous[next] = room;
          queue.Enqueue(next);
        }
      }
    }
    List<Room> path = new List<Room>();
    for (Room room = target; previous.ContainsKey(room) && room != currentRoom; room = previous[room])
      path.Insert(0, room);
    return path;
  }

  /// <summary>
  /// A random room other than the player's, one the player does not see if there is any.
  /// </summary>
  private Room RandomHiddenRoom()
  {
    return DungeonGenerator.Instance.dungeon.Cast<Room>().Where(r => r != DungeonGenerator.Instance.currentRoom)
      .OrderBy(r => r.Visualized).ThenBy(r => Random.value).First();
  }

  /// <summary>
  /// Takes no arguments, so listeners learn only that an attack happened.
  /// </summary>
  public delegate void d_attack();
}
