using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CyviRa;
using CyviRa.Utilities;
using GameEvents;
using UnityEngine;
using Random = UnityEngine.Random;

#nullable enable
/// <summary>
/// Implements IDamageable so damage code can reach the chaser without knowing its concrete type.
/// </summary>
public class Chaser : MonoSingleton<Chaser>, IDamageable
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

  public bool Chasing
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get
    {
      return false;
    }
  }

  public bool Dead
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get
    {
      return false;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnEnable()
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnDisable()
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void PlayerSawRoom(Room room)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void PlayerEnteredRoom(Room room)
  {
  }

  /// <summary>
  /// [Optional] lets callers leave out room; the argument then arrives as null.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  protected void MoveToNextRoom([Optional] Room room, bool teleport = false)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Initialize(Room startRoom)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void Awake()
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void Start()
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void Update()
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Damage(int damage, Vector3 hitPoint, float force)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void AddDamageable(IDamageable dmg)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void RemoveDamageable(IDamageable dmg)
  {
  }

  /// <summary>
  /// Takes no arguments, so listeners learn only that an attack happened.
  /// </summary>
  public delegate void d_attack();
}
