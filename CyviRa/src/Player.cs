/*
 * Moves the player between normal first-person control, a scripted flight to a chosen point, and a
 * short stand-up after landing, while keeping the weapon rigs in step with the held weapon.
 * SendFlying picks the start and target rooms from the dungeon, spawns three fake walls near the
 * landing point and switches to flying. Update then moves the rigidbody along curves, destroys the
 * walls one by one at random fractions of the flight prepared in Start, and counts down through
 * standing_up until control returns. PickWeapon and ConsumeAmmo hold the weapon type and ammo
 * reserve that WeaponHandler reads, and they report changes through two delegates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CyviRa.Utilities;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// Drives the room-to-room flight, which runs as a state machine of
/// normal, flying and standing_up in Update.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(FirstPersonAIO))]
public class Player : MonoSingleton<Player>
{
    [Header("Other")]
    public int lives;
    public int collectedItems;

    [Header("References")]
    public Camera cam;
    public Transform floorPositionObject;
    public ShatteredObject fakeWallPrefab_first;
    public ShatteredObject fakeWallPrefab_middle;

    [Header("Fly")]
    public Vector2 flyDistanceMinMax;
    [Tooltip("Only Y")]
    public Vector2 fakeWallsDistanceMinMax;
    public float flyTime;
    public AnimationCurve flyXCurve;
    public AnimationCurve flyYCurve;
    public float maxFlyHeight;
    public AnimationCurve lookCurve;
    public float maxLookElevation;
    public float maxRotationSpeed;
    [Header("Landing")]
    public float landingHeightDiff;
    public float standingUpTime;
    public AnimationCurve standingUpHeightCurve;
    public AnimationCurve standingUpCameraCurve;

    public Vector3 fpControllerFollowAngles;
    public float fpControllerMouseSensitivity;

    [Space]
    [Header("Weapons")]
    [SerializeField] private WeaponHandler _pistolRig;
    [SerializeField] private WeaponHandler _meleeRig;

    [Space]
    [Header("Input")]
	[SerializeField] private KeyCode _fireInput;

    public enum States
    {
        normal,
        flying,
        standing_up
    }
    public States State { get { return _state; } }
    public enum weaponType
    {
        None,

        Melee,
        Gun
    }
	public weaponType WeaponType { get { return _weaponType; } }
    public FirstPersonAIO FpController { get { return fpController; } }
    public int Ammo { get { return _ammo; } }
    /// <summary>
    /// Falls back to the melee rig for None, so callers that skip the type check still get a rig;
    /// RigsRoutine only uses it while a weapon is held.
    /// </summary>
    public WeaponHandler CurrentWeapon
    {
        get
        {
            switch (_weaponType)
            {
                default:
                    return _meleeRig;
                case weaponType.Melee:
                    return _meleeRig;
                case weaponType.Gun:
                    return _pistolRig;
            }
        }
    }

    protected States _state;
    /// <summary>
    /// Counts up from zero while flying and down from standingUpTime while standing up.
    /// </summary>
    protected float _stateTimer;
    protected Quaternion camRot;
    protected Vector3 lookTarget;

    protected Vector3 startPos;
    protected Vector3 endPos;
    protected Room startRoom;
    protected Room targetRoom;
    /// <summary>
    /// Fractions of the flight, one per shard of the first fake wall prefab, at which walls break;
    /// filled once in Start.
    /// </summary>
    protected float[] shatterThresholds;
    /// <summary>
    /// Index of the next fake wall to destroy; it is reset to zero on every frame of the normal
    /// state.
    /// </summary>
    protected int nextShattered;
    /// <summary>
    /// Index into the start room's exits and entrances for the exit the flight leaves from, or -1
    /// while none is found.
    /// </summary>
    protected int destinationRoomExit;

    private weaponType _weaponType;
    private int _ammo;
    /// <summary>
    /// Keeps the inspector value of flyTime, because SendFlying overwrites flyTime on every flight.
    /// </summary>
    private float _baseFlyTime;

    /// <summary>
    /// The three walls spawned by SendFlying, rebuilt on each flight.
    /// </summary>
    protected List<ShatteredObject> fakeWalls;

    protected FirstPersonAIO fpController;
    protected Rigidbody rbody;
    protected Collider coll;

    /// <summary>
    /// Listeners receive the new weapon type and the whole new reserve.
    /// </summary>
    public delegate void d_pickWeapon(weaponType type, int ammo);
    public d_pickWeapon OnPickWeapon;
    public delegate void d_consume(int amount);
    /// <summary>
    /// Listeners receive the amount taken, not the remaining reserve.
    /// </summary>
    public d_consume OnConsumeAmmo;

    private void Awake()
    {
        rbody = GetComponent<Rigidbody>();
        fpController = GetComponent<FirstPersonAIO>();
        fpController.mouseLook.mouseSensitivity = fpControllerMouseSensitivity;
        fpController.walkParameters.BobEffector.EventThreshold = fpController.walkParameters.StepInterval;
        coll = GetComponent<Collider>();
        _baseFlyTime = flyTime;
        _state = States.normal;
        
        if (!fpController)
        {
            _state = States.flying;
            _stateTimer = 0;
            coll.enabled = false;
        }

        _weaponType = weaponType.None;
    }
    private void Start()
    {
        // Gives one threshold per shard, each drawn inside its own equal band, so the values rise
        // in order. With 4 shards the bands are 0–0.25, 0.25–0.5, 0.5–0.75 and 0.75–1, and a draw
        // of 0.6 in the third band triggers at 60% of flyTime.
        shatterThresholds = new float[fakeWallPrefab_first.Shards.Count];

        for (int i = 0; i < fakeWallPrefab_first.Shards.Count; i++)
        {
            float start = Mathf.Lerp(0, 1, i / (float)fakeWallPrefab_first.Shards.Count);
            float end = Mathf.Lerp(0, 1, (i + 1) / (float)fakeWallPrefab_first.Shards.Count);
            shatterThresholds[i] = Random.Range(start, end);
        }
    }

    /// <summary>
    /// Moves from normal to flying and calls toggleFpController(false, true). In any other state it
    /// changes nothing and returns false.
    /// </summary>
    public bool EnterPuzzle()
    {
        bool value = false;

        if (State == States.normal)
        {
            _state = States.flying;
            _stateTimer = 0;
            fpController.toggleFpController(false, true);
            value = true;
        }
        return value;
    }
    /// <summary>
    /// Leaves only the flying state, not standing_up, and returns whether it did.
    /// </summary>
    public bool ExitPuzzle()
    {
        bool value = false;

        if (State == States.flying)
        {
            _state = States.normal;
            fpController.toggleFpController(true, true);
            value = true;
        }
        return value;
    }

    /// <summary>
    /// Replaces the type and the reserve outright. For a gun, an inactive pistol rig is activated
    /// first, which fills its magazine; Reload then tops up a rig that was already active from the
    /// new reserve.
    /// </summary>
    public void PickWeapon(weaponType type, int ammo)
    {
        _weaponType = type;
        _ammo = ammo;
        if (_weaponType == weaponType.Gun)
        {
            if (!_pistolRig.gameObject.activeSelf)
            {
                _pistolRig.Activate();
            }
            _pistolRig.Reload();
        }
        OnPickWeapon?.Invoke(_weaponType, _ammo);
    }
    public void ConsumeAmmo(int amount)
    {
        _ammo -= amount;
        OnConsumeAmmo?.Invoke(amount);
    }

    public void SendFlying(Vector3 lookTarget)
    {
        // endPos is one unit above the look target.
        this.lookTarget = lookTarget;
        endPos = lookTarget + Vector3.up;

        //Get the start room and the target room. The start room is the one at the end of the last tunnel, and
        //the target room is the one at the end of the missing tunnel
        List<Room> rooms = DungeonGenerator.Instance.dungeon.OfType<Room>().ToList();
        // Takes the first room whose exit 0 is not a corner and whose entrance segment 0 or 1
        // passes within 9.9 units of endPos. If no room matches, startRoom, targetRoom and
        // startPos keep their previous values.
        for (int i = 0; i < rooms.Count; i++)
        {
            if (rooms[i].Exits[0].isCorner == false)
            {
                Room room = rooms[i];

                if (MathHelper.DistancePointToSegment(endPos, room.Entrances[0].lastEntrance, room.Entrances[0].active) < 9.9f
                    || MathHelper.DistancePointToSegment(endPos, room.Entrances[1].lastEntrance, room.Entrances[1].active) < 9.9f)
                {
                    destinationRoomExit = -1;
                    targetRoom = room;
                    //Get the start point
                    Room origin;
                    // The origin is the room behind the target's first exit that has a neighbour.
                    for (int o = 0; o < targetRoom.Exits.Count; o++)
                    {
                        if (targetRoom.Exits[o].neighbour != null)
                        {
                            origin = targetRoom.Exits[o].neighbour;
                            startRoom = origin;

                            //The exit we are arriving to
                            for (int e = 0; e < origin.Exits.Count; e++)
                            {
                                // Prefers the origin exit that already leads back to the target
                                // room.
                                if (origin.Exits[e].neighbour == targetRoom)
                                {
                                    destinationRoomExit = e;
                                    break;
                                }
                            }

                            //The one we need to uncover
                            if (destinationRoomExit == -1)
                            {
                                // Otherwise uses the origin's first open exit that isn't a corner.
                                for (int e = 0; e < origin.Exits.Count; e++)
                                {
                                    if (origin.Exits[e].neighbour == null && origin.Exits[e].isCorner == false)
                                    {
                                        destinationRoomExit = e;
                                        break;
                                    }
                                }
                            }

                            // This matches indexing Entrances at destinationRoomExit when that
                            // index is in range; with -1 no entry matches and startPos stays
                            // unchanged.
                            for (int n = 0; n < origin.Entrances.Length; n++)
                            {
                                if (n == destinationRoomExit)
                                {
                                    startPos = origin.Entrances[n].last;
                                    break;
                                }
                            }

                            break;
                        }
                    }

                    break;
                }
            }
        }

        Vector2 startPlanar = new Vector2(startPos.x, startPos.z);
        Vector2 endPlanar = new Vector2(endPos.x, endPos.z);
        float distance = Vector2.Distance(startPlanar, endPlanar);
        // Only the horizontal distance counts. With flyDistanceMinMax (5, 20), a gap of 30 becomes
        // 20 and a gap of 2 becomes 5.
        distance = Mathf.Clamp(distance, flyDistanceMinMax.x, flyDistanceMinMax.y);

        fpController.aimAssist.RemoveTarget(fpController.aimAssist.Target);
        fpController.Interrupt(true);

        // Unit vector pointing from the landing point back toward the start; the first wall sits 2
        // units along it, between the player and the landing point.
        Vector3 fakeWallTangent = -(endPos - startPos).normalized;
        Vector3 fakeWallPos = endPos + fakeWallTangent * 2;
        // Adding the up vector to the look direction leans the walls back, and the player's own
        // rotation is applied on top of that.
        Quaternion fakeWallsDir = transform.rotation * Quaternion.LookRotation(fakeWallTangent + transform.up);

        fakeWalls = new List<ShatteredObject>();
        for (int i = 0; i < 3; i++)
        {
            if (i == 0)
            {
                fakeWalls.Add(Instantiate(fakeWallPrefab_first.gameObject, fakeWallPos, fakeWallsDir).GetComponent<ShatteredObject>());
            }
            else
            {
                // Middle walls stack straight down below the first, each offset by the x scale of
                // one shard: the second by one shard and the third by two.
                fakeWalls.Add(Instantiate(fakeWallPrefab_middle.gameObject, fakeWallPos + Vector3.down * fakeWallPrefab_middle.Shards[0].transform.localScale.x * i, fakeWallsDir).GetComponent<ShatteredObject>());
            }
            // Each wall's colour is multiplied by 1.8 before it is activated.
            fakeWalls[i].Color = fakeWalls[i].Color * 1.8f;
            fakeWalls[i].SetEmission(false, 1);
            fakeWalls[i].Activate(0, 0);
            fakeWalls[i].DisableCollision();
        }

        // Pushes the landing point past the walls. Moving against the tangent by 2 units per extra
        // wall puts endPos 4 units beyond its first value along the flight direction when there
        // are three walls.
        endPos = (endPos - ((fakeWallTangent * 2) * (fakeWalls.Count - 1)));
        // Scaled from the base time, so a distance equal to the maximum doubles it.
        flyTime = _baseFlyTime * (1 + (distance / flyDistanceMinMax.y));

        _state = States.flying;
        _stateTimer = 0;

        // Tweens the camera's local X to zero over 0.4 seconds; landing tweens it back to -0.4.
        Camera.main.transform.DOLocalMoveX(0, 0.4f).SetEase(Ease.InOutQuad);
    }

    /// <summary>
    /// Shows only the current weapon's rig, none without a weapon, activating it once when it
    /// appears, and fires it while the fire key is held.
    /// </summary>
    private void RigsRoutine()
    {
        // Activate runs only when the held weapon's rig is inactive, so its magazine and flags
        // reset when it reappears, not on every frame.
        if (_weaponType != weaponType.None && !CurrentWeapon.gameObject.activeSelf)
        {
            CurrentWeapon.Activate();
        }
        _meleeRig.gameObject.SetActive(_weaponType == weaponType.Melee);
        _pistolRig.gameObject.SetActive(_weaponType == weaponType.Gun);

        // Called on every frame the key is held; the rig's own _shot flag and cooldown decide
        // whether a shot actually happens.
        if (_weaponType != weaponType.None && Input.GetKey(_fireInput))
        {
            CurrentWeapon.TryFire();
        }
    }
    private void Update()
    {
        switch (_state)
        {
            case States.normal:
                RigsRoutine();
                // Resetting here prepares the wall index for the next flight.
                nextShattered = 0;
                // First-person input stops once the game is over.
                fpController.enabled = !GameManager.Instance.GameOver;
                break;

            case States.flying:
                RigsRoutine();
                fpController.enabled = false;
                fpController.transform.parent = null;
                _stateTimer += Time.deltaTime;
                // On the first frame past flyTime, the timer is reused as the stand-up countdown
                // and toggleFpController(true, true) is called. Every wall is then tinted white
                // and destroyed before the state moves to standing_up.
                if (_stateTimer > flyTime)
                {
                    _stateTimer = standingUpTime;
                    fpController.toggleFpController(true, true);
                    fpController.Interrupt(true);
                    Camera.main.transform.DOLocalMoveX(-0.4f, 0.4f).SetEase(Ease.InOutQuad);
                    for (int f = 0; f < fakeWalls.Count; f++)
                    {
                        fakeWalls[f].TweenColor(Color.white, 0.6f);
                        fakeWalls[f].Destroy();
                    }
                    _state = States.standing_up;
                    break;
                }
                // Reads index nextShattered + 1, so thresholds start from the second band, and the
                // array needs at least one more entry than walls shattered in a flight; once every
                // wall has shattered, no threshold is read.
                if (nextShattered < fakeWalls.Count && _stateTimer >= shatterThresholds[nextShattered + 1] * flyTime)
                {
                    // Each wall break also moves targetRoom one room toward startRoom along a
                    // shared row or column, using exit 3 or 2 for rows and exit 1 or 0 for
                    // columns. A diagonal offset or a missing neighbour sets targetRoom to the
                    // start room itself, and once the two match nothing changes.
                    if (targetRoom)
                    {

                        #region Update target
                        Room nextRoom = null;

                        if (targetRoom.coords != startRoom.coords)
                        {
                            // Example: a start at (4,2) and a target at (1,2) give deltaRow 3 and
                            // deltaColumns 0, so the target becomes its exit 3 neighbour.
                            int deltaRow     = startRoom.coords.x - targetRoom.coords.x;
                            int deltaColumns = startRoom.coords.y - targetRoom.coords.y;

                            if (deltaRow > 0 && deltaColumns == 0)
                            {
                                nextRoom = targetRoom.Exits[3].neighbour;
                            }
                            else if (deltaRow < 0 && deltaColumns == 0)
                            {
                                nextRoom = targetRoom.Exits[2].neighbour;
                            }

                            if (deltaRow == 0 && deltaColumns > 0)
                            {
                                nextRoom = targetRoom.Exits[1].neighbour;
                            }
                            else if (deltaRow == 0 && deltaColumns < 0)
                            {
                                nextRoom = targetRoom.Exits[0].neighbour;
                            }

                            if (nextRoom == null)
                            {
                                targetRoom = startRoom;
                            }
                            else
                            {
                                targetRoom = nextRoom;
                            }
                        }
                        #endregion
                    }



                    // Walls break in list order, first wall first; when the last one goes, the
                    // first wall is tinted white.
                    fakeWalls[nextShattered].Destroy();
                    if (nextShattered >= fakeWalls.Count - 1)
                    {
                        fakeWalls[0].TweenColor(Color.white, 0.6f);
                    }
                    nextShattered++;
                }
                // timeRatio stays within 0 to 1 here, because a timer past flyTime has already
                // left the state above.
                float timeRatio = _stateTimer / flyTime;
                // flyXCurve sets progress from start to end, and flyYCurve adds an arc scaled by
                // maxFlyHeight. With both curves at 0.5, the body is halfway along and half of
                // maxFlyHeight above the straight line.
                rbody.MovePosition(Vector3.Lerp(startPos, endPos, flyXCurve.Evaluate(timeRatio)) + (Vector3.up * flyYCurve.Evaluate(timeRatio) * maxFlyHeight));
                // The view faces the point MathHelper.GetBezierPoint returns for this ratio, over
                // startPos, a control point one unit past endPos and one unit below, and endPos.
                // The direction to lookTarget is passed as the up vector, and maxRotationSpeed
                // times the mouse sensitivity is the second argument to SetRotation.
                fpController.mouseLook.SetRotation(
                    Quaternion.LookRotation(MathHelper.GetBezierPoint(timeRatio, startPos, endPos + ((endPos - startPos).normalized) + Vector3.down, endPos) - transform.position, lookTarget - transform.position),
                    maxRotationSpeed * fpControllerMouseSensitivity);

                break;

            case States.standing_up:
                RigsRoutine();
                fpController.enabled = true;
                // The CharacterController stays off while the height is written straight to the
                // transform, and it is switched back on when the countdown ends.
                fpController.characterController.enabled = false;
                _stateTimer -= Time.deltaTime;
                // ratioInverted runs from 0 at landing to 1 when standing is complete; with
                // standingUpTime 0.5 and 0.1 s left, it is 0.8.
                float ratioOG = (_stateTimer / standingUpTime);
                float ratioInverted = 1 - ratioOG;
                // Height is the target room's floor plus the curve value times landingHeightDiff;
                // x and z stay where the flight ended.
                transform.position = new Vector3(transform.position.x, targetRoom.floor.transform.position.y + standingUpHeightCurve.Evaluate(ratioInverted) * landingHeightDiff, transform.position.z);

                // Lerping from the current position on each frame moves the camera toward standing
                // eye height, and it reaches that height exactly when the curve returns 1.
                fpController.fpCamera.transform.localPosition = Vector3.Lerp(fpController.fpCamera.transform.localPosition, new Vector3(fpController.fpCamera.transform.localPosition.x, fpController.fpSettings.standingEyeHeight, fpController.fpCamera.transform.localPosition.z),
                standingUpCameraCurve.Evaluate(ratioInverted));

                if (_stateTimer <= 0)
                {
                    fpController.characterController.enabled = true;
                    _state = States.normal;
                }
                break;
        }
    }
}
