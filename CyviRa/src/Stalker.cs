/*
 * Drives a single enemy character that turns to face the player, speaks lines through the RT-Voice
 * speaker with SALSA lip sync and facial emotes, and switches between a normal and a scary mood.
 * Update tests whether the character sits inside the player's view cone with no wall in between,
 * and speaks on first sight, after a held stare, and once after turning scary. Damage forces a
 * hurt line and starts or resets a scary-mode timer, whose callback either renews scary mode or
 * returns to normal. When a room holding stalker teleport points is visualized, a coroutine waits
 * until the player looks away and moves the character onto one of them. The _talking flag, set
 * when a line starts and cleared by the speaker's completion event, keeps ordinary lines from
 * interrupting each other.
 */
using CyviRa.Utilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CrazyMinnow.SALSA;
using CrazyMinnow.SALSA.TextSync;
using TMPro;
using UnityEngine.Audio;
using System;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;
using Crosstales.RTVoice.Model.Event;
using System.Linq;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class Stalker : MonoBehaviour, IDamageable, Enemy
{
    /// <summary>
    /// Copied into _currentHealth in Start.
    /// </summary>
    [SerializeField]
    private int _health = 3;

    [SerializeField]
    private float _speed = 2;

    [SerializeField]
    private float _stopDistance = 1.2f;

    [SerializeField]
    private float _rotationSpeed = 0.2f;

    [SerializeField, Range(0f, 1f)]
    private float _respawnChance;
    [SerializeField, Range(0f, 1f)]
    private float _spawnBehindDoorChance;

    [SerializeField]
    private float _teleportDistance;

    /// <summary>
    /// Half-angle in degrees of the view cone used for visibility, measured from the player's
    /// forward direction.
    /// </summary>
    [SerializeField]
    private float _disappearAngle;

    [SerializeField, Range(0, 60), Tooltip("Stare angle threshold in degress.")]
    private float _stareAngle;

    [SerializeField, Tooltip("Stare distance threshold in meters.")]
    private float _stareDistance;

    /// <summary>
    /// Ticked each frame while the stare conditions hold and reset as soon as they fail, so only an
    /// unbroken stare reaches its end.
    /// </summary>
    [SerializeField]
    private Timer _stareDuration;

    [SerializeField]
    private float _obstacleDetectionRadius = 0.3f;

    [SerializeField]
    private float _obstacleDetectionVerticalOffset = -1f;

    [SerializeField]
    private float _obstaclePushForce = 1f;

    [SerializeField]
    private float _gravityMultiplier = 1.5f;

    [SerializeField, Header("Melee Options"), Space]
    private float _leaveBehindDistance = 10f;

    /// <summary>
    /// Speak picks one of the four rates by mode and platform, with the Android values used only on
    /// Android.
    /// </summary>
    [SerializeField, Header("Voice"), Space]
    private float _speakRate = 1f;

    [SerializeField, Tooltip("Speak rate for devices that fail to load 'female_en-us'.")]
    private float _speakRateAndroid = 0.7f;

    [SerializeField]
    private float _pitch = 0.8f;

    [SerializeField, Header("After turning scary")]
    private float _speakRateScary;

    [SerializeField, Tooltip("Speak rate for devices that fail to load 'female_en-us'.")]
    private float _speakRateAndroidScary;

    [SerializeField]
    private float _pitchScary;

    [SerializeField]
    private AudioSource _speakSource;

    [SerializeField]
    private SpeakLines _randomLines;

    [SerializeField]
    private SpeakLines _leaveBehindLines;

    [SerializeField]
    private SpeakLines _teleportDoorLines;

    [SerializeField]
    private SpeakLines _playerStareLines;

    [SerializeField]
    private SpeakLines _pointGunLines;

    [SerializeField]
    private SpeakLines _pointMeleeLines;

    [SerializeField]
    private SpeakLines _hurtLines;

    [SerializeField]
    private SpeakLines _deadLines;

    [SerializeField]
    private SpeakLines _afterdeathLines;

    [SerializeField]
    private SpeakLines _scaryLines;

    [SerializeField, Header("Ragdoll"), Space]
    private Ragdoll _ragdoll;

    [SerializeField, Header("Emotes"), Space]
    private Transform _head;
    [SerializeField, Header("Emote Names"), Space]
    private string _normalEmote;
    [SerializeField]
    private string _scaryEmote;
    [SerializeField, Range(0f, 1f)]
    private float _scaryEmoteChance;
    /// <summary>
    /// A fresh duration is drawn from this range each time scary mode starts or renews.
    /// </summary>
    [SerializeField]
    private AdvanceRange _scaryModeDuration;
    private Timer _scaryDurationTimer;

    [SerializeField]
    private AudioMixerSnapshot _normalVoice;
    [SerializeField]
    private AudioMixerSnapshot _scaryVoice;

    /// <summary>
    /// Set in Awake, so with several instances the last one awakened wins.
    /// </summary>
    private static Stalker _instance;
    public static Stalker Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// True only when both emote names are empty strings; Update and FixedUpdate then skip all
    /// behaviour.
    /// </summary>
    public bool Dead
    {
        get
        {
            return _normalEmote == string.Empty && _scaryEmote == string.Empty;
        }
    }

    private Rigidbody _controller;

    private Animator _animator;

    private Collider _collider;

    private Eyes _eyes;
    private Emoter _emoter;

    private bool _visible;

    private Collider[] _collisionHits;

    private string _speakText
        ;

    private int _currentHealth;
    private string _speakerId;

    private Queue<string> _speakSections = new Queue<string>();
    /// <summary>
    /// True from the start of a line until the speaker reports completion; it blocks unforced lines
    /// and holds back a pending scary line.
    /// </summary>
    private bool _talking;
    private readonly string _speakSeparator = "+";
    private bool _scaryMode;
    /// <summary>
    /// Consumed by Update once no line is being said.
    /// </summary>
    private bool _scaryLinePending;

    private Timer _scaryToNormalTransition;

    private SalsaTextSync _textSync;

    private Dictionary<string, int> _androidVoicePriorities;
    private Voice _voice;
    /// <summary>
    /// Keeps PickVoice to a single run, on the first Speak call rather than at startup.
    /// </summary>
    private bool voiceChosen;

    /// <summary>
    /// Assigned lazily by Initialize3DModel.
    /// </summary>
    public GameObject model { get; private set; }

    /// <summary>
    /// The animator, eyes, emoter and text sync are looked up in children; the collider and
    /// rigidbody must sit on this object.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        _animator = GetComponentInChildren<Animator>();
        _eyes = GetComponentInChildren<Eyes>();
        _emoter = GetComponentInChildren<Emoter>();
        _collider = GetComponent<Collider>();
        _controller = GetComponent<Rigidbody>();
        _textSync = GetComponentInChildren<SalsaTextSync>();
        _collisionHits = new Collider[16];
    }

    /// <summary>
    /// Runs after OnEnable, so the timers and health are ready before the first Update ticks them.
    /// </summary>
    private void Start()
    {
        _currentHealth = _health;
        // The timer does not start on its own. When it fires, it re-enters scary mode only if the
        // chance roll passes, then draws a fresh random duration; otherwise the ghost turns normal.
        _scaryDurationTimer = new Timer(duration: _scaryModeDuration.GetRandom(), auto: false, callback: () =>
        {
            if (Random.value <= _scaryEmoteChance)
            {
                SwitchScaryMode(true);
                _scaryDurationTimer.SetTime(_scaryModeDuration.GetRandom(), true);
            }
            else
                SwitchScaryMode(false);
        });
        _stareDuration.Reset();
    }

    /// <summary>
    /// Logs each word as the speaker reaches it.
    /// </summary>
    private void OnSpeakCurrentWord(Wrapper wrapper, string[] speechTextArray, int wordIndex)
    {
        //Console
        Debug.Log(speechTextArray[wordIndex]);
    }

    /// <summary>
    /// Needs the GameManager, DungeonGenerator and Speaker singletons to exist whenever the object
    /// is enabled; OnDisable undoes every subscription in the same set.
    /// </summary>
    private void OnEnable()
    {
        GameManager.Instance.OnPlayerAttacked += PlayerAttacked;
        DungeonGenerator.Instance.OnRoomVisualized += RoomVisualized;

        Speaker.Instance.OnSpeakCurrentWord += OnSpeakCurrentWord;
        Speaker.Instance.OnSpeakComplete += SpeakComplete;
        AddDamageable(this);
    }

    private void OnDisable()
    {
        GameManager.Instance.OnPlayerAttacked -= PlayerAttacked;
        DungeonGenerator.Instance.OnRoomVisualized -= RoomVisualized;

        Speaker.Instance.OnSpeakCurrentWord -= OnSpeakCurrentWord;
        Speaker.Instance.OnSpeakComplete -= SpeakComplete;
        RemoveDamageable(this);
    }

    private void LightsFlicker(bool flickering)
    {
    }

    /// <summary>
    /// The wrapper is not checked, so the end of any speech on the shared speaker resets the face
    /// to the normal emote, stops lip sync and clears _talking.
    /// </summary>
    private void SpeakComplete(Wrapper wrapper)
    {
        _ = _emoter.SetTarget(_normalEmote, 0, 0.2f);
        _textSync.player.Stop();
        _talking = false;
    }

    private void PlayerAttacked()
    {
    }

    private void RoomVisualized(Room room, bool visualized)
    {
        if (room.Teleports.Length > 0 && room.Teleports.Any(a => a.Stalker))
        {
            StartCoroutine(delayTeleportDoor(room));
        }
    }

    /// <summary>
    /// Waits until the character is both outside a 30-degree cone with clear line of sight and
    /// outside the visibility cone, then two more seconds.
    /// </summary>
    private IEnumerator delayTeleportDoor(Room room)
    {
        yield return new WaitUntil(() => !IsInAngle(30) && !_visible);

        yield return new WaitForSeconds(2f);

        var teleports = room.Teleports.Where(a => a.Stalker).ToArray();
        // Random.Range with integers excludes its upper bound, so every index from 0 to Length-1
        // can be drawn.
        var point = teleports[Random.Range(0, teleports.Length)].Point;
        // Rechecked because the player may have turned back during the two-second wait.
        if (!_visible)
        {
            // Only x and z move; the character keeps its current height.
            transform.position = new Vector3(point.transform.position.x, transform.position.y, point.transform.position.z);
            Speak(_teleportDoorLines.GetRandom());
        }
    }

    public void Speak(string text, bool forced = false)
    {
        // A line being said is not talked over unless forced.
        if (_talking && !forced)
            return;

        if (!voiceChosen)
        {
            PickVoice();
            voiceChosen = true;
        }

        bool android = Application.platform == RuntimePlatform.Android;
        // For example, in scary mode on Android the rate is _speakRateAndroidScary and the pitch
        // _pitchScary.
        SpeakerSay(text, _scaryMode ? (android ? _speakRateAndroidScary : _speakRateScary) : (android ? _speakRateAndroid : _speakRate),
            _scaryMode ? _pitchScary : _pitch);
    }

    private void SpeakerSay(string text, float rate, float pitch)
    {
        // The line still being said ends first (its SpeakComplete runs now, not after this one).
        Speaker.Instance.Silence();
        _ = _emoter.SetTarget(_scaryMode ? _scaryEmote : _normalEmote, 0, 0.2f);
        _speakText = text;
        _textSync.player.Stop();
        // The text is translated into lip-sync data before Play so the mouth follows the new line.
        _textSync.player.Translate(_speakText);
        _textSync.player.Play();
        // Set after Silence so that, with the previous line's completion handled there, this line
        // is still marked as being said.
        _talking = true;
        Speaker.Instance.Speak(_speakText, _speakSource, _voice, true, rate, pitch);
    }

    /// <summary>
    /// On Android two exact voice ids are tried first; failing those, en-GB voices are ranked by
    /// the score table. Elsewhere the speaker's default voice is used unless a voice with the given
    /// name exists.
    /// </summary>
    private void PickVoice()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Speaker.Instance.Voices.Any(v => v.Id == "female_en-gb-f2"))
            {
                _voice = Speaker.Instance.Voices.Find(v => v.Id == "female_en-gb-f2");
                return;
            }
            if (Speaker.Instance.Voices.Any(v => v.Id == "male_en-gb-m3"))
            {
                _voice = Speaker.Instance.Voices.Find(v => v.Id == "male_en-gb-m3");
                return;
            }

            var androidPriorities = new AndroidVoicePriority[]
            {
                new AndroidVoicePriority() { name = "en-gb-x-gba-local", score = 0 },
                new AndroidVoicePriority() { name = "en-gb-x-gbd-local", score = 1 },
                new AndroidVoicePriority() { name = "en-gb-x-rjs-local", score = 2 },
                new AndroidVoicePriority() { name = "en-gb-x-fis-local", score = 3 },
                new AndroidVoicePriority() { name = "en-gb-x-gbc-local", score = 4 },
                new AndroidVoicePriority() { name = "en-gb-x-gbb-local", score = 5 },
                new AndroidVoicePriority() { name = "en-gb-x-gbg-local", score = 6 },
                new AndroidVoicePriority() { name = "en-gb-language", score = 7 }
            };

            // Dictionary.Add throws on a duplicate key, so every name in the table must be
            // distinct.
            _androidVoicePriorities = new Dictionary<string, int>();
            foreach (var voice in androidPriorities)
            {
                _androidVoicePriorities.Add(voice.name, voice.score);
            }

            // Lower scores win and unlisted ids score int.MaxValue, so they come last; with
            // "en-gb-x-rjs-local" (2) and "en-gb-language" (7) present, the first is chosen. With
            // no en-GB voices, _voice becomes null.
            _voice = Speaker.Instance.VoicesForCulture("en-GB").OrderBy(v => _androidVoicePriorities.TryGetValue(v.Id, out var score) ? score : int.MaxValue).FirstOrDefault();
        }
        else
        {
            _voice = Speaker.Instance.Voice;

            _voice = Speaker.Instance.Voices.FirstOrDefault(v => v.Name == "google-Orla") ?? _voice;
        }
    }

    /// <summary>
    /// Pairs a voice id with its rank; a lower score is preferred.
    /// </summary>
    [Serializable]
    public class AndroidVoicePriority
    {
        public string name;
        public int score;
    }

    /// <summary>
    /// The hurt line is forced over any current line; when entering scary mode, the pending scary
    /// line then follows once the hurt line ends. Already scary, the running timer is reset instead
    /// of drawing a new duration.
    /// </summary>
    public void Damage(int damage, Vector3 hitPoint, float force)
    {
        Speak(_hurtLines.GetRandom(), true);
        if (!_scaryMode)
        {
            SwitchScaryMode(true);
            _scaryDurationTimer.SetTime(_scaryModeDuration.GetRandom(), true);
        }
        else
        {
            _scaryDurationTimer.Reset();
        }
    }

    /// <summary>
    /// Turning normal also drops any scary line not yet said.
    /// </summary>
    private void SwitchScaryMode(bool scary)
    {
        _scaryMode = scary;
        // Turning scary brings a scary line once the current line ends.
        _scaryLinePending = scary;

        if (_scaryMode)
            _ = _emoter.SetTarget(_scaryEmote, 0, 0.2f);
        else
            _ = _emoter.SetTarget(_normalEmote, 0, 0.2f);
    }

    /// <summary>
    /// Keyed by this gameObject, not by the argument; the indexer overwrites, so enabling again
    /// does not throw.
    /// </summary>
    public void AddDamageable(IDamageable dmg)
    {
        DamageablesManager.WorldDamageables[gameObject] = dmg;
    }

    public void RemoveDamageable(IDamageable dmg)
    {
        // Removes by gameObject; the argument is not consulted.
        DamageablesManager.WorldDamageables.Remove(gameObject);
    }

    /// <summary>
    /// Only the first call assigns, using the animator's object.
    /// </summary>
    public void Initialize3DModel()
    {
        if (model == null)
            model = _animator.gameObject;
    }

    private void Update()
    {
        if (Dead)
            return;

        // May fire the timer callback, which can change mode before the checks below run in this
        // frame.
        _scaryDurationTimer.Tick();

        // Coming into the player's sight brings a random line.
        bool visible = IsInAngle(_disappearAngle);
        // Only the frame the character comes into view speaks; staying in view does not repeat the
        // line.
        if (visible && !_visible)
            Speak(_randomLines.GetRandom());
        _visible = visible;

        // A stare held long enough brings a line about the stare, or about the weapon pointed.
        if (IsInAngle(_stareAngle) && Vector3.Distance(Player.Instance.transform.position, transform.position) <= _stareDistance)
        {
            // A gun brings gun lines, melee brings melee lines, and any other weapon type brings
            // plain stare lines; unforced, so the line is dropped while another is being said.
            if (_stareDuration.Tick())
                Speak((Player.Instance.WeaponType == Player.weaponType.Gun ? _pointGunLines
                    : Player.Instance.WeaponType == Player.weaponType.Melee ? _pointMeleeLines : _playerStareLines).GetRandom());
        }
        else
            _stareDuration.Reset();

        if (_scaryLinePending && !_talking)
        {
            _scaryLinePending = false;
            Speak(_scaryLines.GetRandom());
        }

        // The look target is changed only when it differs, so SetLookAtTarget is not called every
        // frame.
        if (_visible && _eyes.GetLookAtPercent(Player.Instance.cam.transform.position) > 0.5f)
        {
            if (_eyes.LookTarget != _head)
                _eyes.SetLookAtTarget(_head);
        }
        else
        {
            if (_eyes.LookTarget != Stalker.Instance.transform)
                _eyes.SetLookAtTarget(Stalker.Instance.transform);
        }
    }

    private void FixedUpdate()
    {
        if (Dead)
            return;

        MovingScary();

        return;
    }

    private void MovingScary()
    {
        // Rotate the ghost to face the player
        transform.LookAt(new Vector3(Player.Instance.transform.position.x, transform.position.y,
            Player.Instance.transform.position.z));
    }

    /// <summary>
    /// The dot product of the player's forward and the unit direction to the character is compared
    /// with the cosine of the threshold; at 30 degrees the bound is about 0.866. A threshold of 0
    /// gives a bound of 1, which the dot product cannot exceed.
    /// </summary>
    private bool IsInAngleIgnoringWalls(float threshold)
    {
        return Vector3.Dot(Player.Instance.transform.forward, (transform.position - Player.Instance.transform.position).normalized) > Mathf.Cos(threshold * Mathf.Deg2Rad);
    }

    /// <summary>
    /// Adds a linecast from the camera to one unit above the character's pivot; any collider on
    /// that segment makes the test fail.
    /// </summary>
    private bool IsInAngle(float threshold)
    {
        return Vector3.Dot(Player.Instance.transform.forward, (transform.position - Player.Instance.transform.position).normalized) > Mathf.Cos(threshold * Mathf.Deg2Rad)
            && !Physics.Linecast(Player.Instance.cam.transform.position, transform.position + Vector3.up);
    }

    /// <summary>
    /// Red sphere shows the stare distance and green the teleport distance; the camera line turns
    /// green when the stare-angle test, ignoring walls, passes.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, _stareDistance);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, _teleportDistance);

        Gizmos.color = IsInAngleIgnoringWalls(_stareAngle) ? Color.green : Color.red;
        Gizmos.DrawLine(Player.Instance.cam.transform.position, transform.position);
        Gizmos.DrawLine(Player.Instance.cam.transform.position,
            Player.Instance.cam.transform.position - Player.Instance.cam.transform.forward * 2);

        Gizmos.DrawSphere(transform.position + Vector3.up * _obstacleDetectionVerticalOffset, _obstacleDetectionRadius);
    }
}
