/*
 * Runs one weapon rig, melee or gun, handling firing, magazine and reserve ammo, sounds, hit
 * registration and animator parameters. Player calls Activate when the rig appears and TryFire
 * while the fire key is held. A shot or reload sets _shot, which blocks further shots until Update
 * clears it: straight away for melee with fire still pressed, otherwise after the attack cooldown.
 * InternalFire casts a ray from the camera and a second one from the muzzle, then damages and
 * decals the IDamageable that is hit. Ammo comes from Player's reserve through Reload and
 * ConsumeAmmo.
 */
using UnityEngine;
using CyviRa.Utilities;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AudioSource))]
public class WeaponHandler : MonoBehaviour {

    [SerializeField] private Timer _attackDelay;
    [SerializeField] private Timer _attackCooldown;
    [SerializeField] private float _attackRange;
    [SerializeField] private LayerMask _attackLayer;
    [SerializeField] private Vector3 _shootOffset;

    [Space]
    [Header("Sounds")]
    [SerializeField] private AudioClip[] _fireSounds;
    [SerializeField] private AudioClip[] _hitSounds;
    [SerializeField] private AudioClip[] _reloadSounds;
    [SerializeField] private AudioClip[] _emptyFireSounds;

    [Space]
    [Header("Gun Stats")]
    [SerializeField] private int _damage;
    [SerializeField] private float _damageForce;
    [SerializeField] private int _magSize;
    [SerializeField] private int _ammoConsumption;
    [SerializeField] private Timer _reloadTime;

    [Space]
    [Header("Prefabs")]
    [SerializeField] private GameObject _propDecal;
    [SerializeField] private GameObject _damageableDecal;
    [SerializeField] private bool _pushback;

    private Animator _animator;
    private Player _player;
    /// <summary>
    /// Set by each TryFire call and cleared at the end of every Update, so it marks fire input
    /// since the previous frame.
    /// </summary>
    private bool _fireCommand;
    private AudioSource _audio;
    private ParticleSystem _shootParticles;

    private int _currentMagAmmo;
    public int CurrentMagAmmo
    {
        get { return _currentMagAmmo; }
    }

    /// <summary>
    /// True from a shot or reload until Update releases it; while it is true, TryFire only records
    /// the command.
    /// </summary>
    private bool _shot;

    private void Awake()
    {
        _audio = GetComponent<AudioSource>();

        // Two flash particle systems become children of the rig, and the last child, which is the
        // second one spawned, is kept as the muzzle effect. Hierarchy scaling makes all three
        // follow the rig's scale.
        ParticleSystem red = Instantiate(resources.FLASH_PREFAB, transform).GetComponent<ParticleSystem>();
        ParticleSystem yellow = Instantiate(resources.FLASH_PREFAB, transform).GetComponent<ParticleSystem>();
        _shootParticles = transform.GetChild(transform.childCount - 1).GetComponent<ParticleSystem>();

        var mainRed = red.main;
        mainRed.scalingMode = ParticleSystemScalingMode.Hierarchy;

        var mainYellow = yellow.main;
        mainYellow.scalingMode = ParticleSystemScalingMode.Hierarchy;

        var mainShootParticle = _shootParticles.main;
        mainShootParticle.scalingMode = ParticleSystemScalingMode.Hierarchy;

        // The rig starts hidden, so Update, which needs the _player set in Activate, cannot run
        // before activation.
        gameObject.SetActive(false);
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        _player = Player.Instance;
        _animator = GetComponent<Animator>();
        // Each activation starts with a full magazine that costs nothing from the reserve.
        _currentMagAmmo = _magSize;
        _fireCommand = false;
        _shot = false;
    }

    private void PlaySound(AudioClip[] sounds)
    {
        // Stopping first cuts off whatever this source was playing; an empty clip array leaves it
        // silent.
        _audio.Stop();
        if (sounds.Length > 0)
        {
            _audio.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
        }
    }

    public void Reload()
    {
        if (_currentMagAmmo < _magSize)
        {
            PlaySound(_reloadSounds);
            // Marks the rig as busy, so firing waits for Update to release it.
            _shot = true;
            _animator.SetBool("reload", true);

            int missingAmmo = _magSize - _currentMagAmmo;
            // Each round takes _ammoConsumption from the reserve: with 3 missing and a consumption
            // of 2, a reserve of 3 loads one round for 2.
            if (_player.Ammo >= missingAmmo * _ammoConsumption)
            {
                _currentMagAmmo = _magSize;
                _player.ConsumeAmmo(missingAmmo * _ammoConsumption);
            }
            else
            {
                _currentMagAmmo += _player.Ammo / _ammoConsumption;
                _player.ConsumeAmmo(_player.Ammo / _ammoConsumption * _ammoConsumption);
            }
        }
        else
        {
            // With a full magazine nothing is loaded, and the empty-fire sound plays instead.
            PlaySound(_emptyFireSounds);
        }
    }

    public void TryFire()
    {
        // Recorded even when the shot is blocked, so Update can fire again once it releases _shot.
        _fireCommand = true;
        if (_player.WeaponType == Player.weaponType.Gun)
        {
            if (!_shot)
            {
                // An empty gun reloads on this press instead of firing.
                if (_currentMagAmmo <= 0)
                {
                    Reload();
                }
                else
                {
                    _currentMagAmmo--;
                    UIManager.Instance.RefreshWeapons();
                    InternalFire();
                }
            }
        }
        else
        {
            // Melee has no ammo and fires whenever the rig isn't busy.
            if (!_shot)
            {
                InternalFire();
            }
        }
    }
    private void InternalFire()
    {
        _animator.SetBool("reload", false);
        _animator.SetTrigger("attack");
        _shot = true;

        PlaySound(_fireSounds);
        if (_shootParticles != null) _shootParticles.Play();

        #region Hit Reg
        // The first ray comes from the camera to find the aimed point within the attack range. The
        // second goes from the muzzle to that point, so cover between weapon and target takes the
        // hit.
        Ray ray = new Ray(_player.cam.transform.position, _player.cam.transform.forward);

        RaycastHit genericHit;
        // If this first ray misses, genericHit's collider is null and no damage is dealt.
        Physics.Raycast(ray, out genericHit, _attackRange, _attackLayer);

        IDamageable hit = null;
        RaycastHit hitReg = default;

        if (genericHit.collider && Physics.Raycast(transform.position + _shootOffset, (genericHit.point - (transform.position + _shootOffset)).normalized, out RaycastHit customHit, 99999, _attackLayer))
        {
            // Only a damageable collider counts; hitting anything else plays the shot with no
            // decal and no damage.
            if (customHit.collider.TryGetComponent(out IDamageable component))
            {
                hit = component;
                hitReg = customHit;
            }
        }
        #endregion

        if (hit != null) {
            int finalDamage = _damage;

            GameObject prefab = _propDecal;
            // Enemies get the damageable decal, and any other IDamageable gets the prop decal.
            if (hit is Enemy) prefab = _damageableDecal;

            if (prefab != null)
            {
                GameObject decal = Instantiate(prefab);
                // Parenting keeps the decal on the hit object as it moves; it faces into the
                // surface and sits 0.01 units off it along the normal.
                decal.transform.SetParent(hitReg.transform);
                decal.transform.forward = -hitReg.normal;
                decal.transform.position = hitReg.point + hitReg.normal * 0.01f;
            }

            if (hit is Enemy)
            {
                var _en = (hit as Enemy);

                // A hit above the enemy's pivot is multiplied by four through the two-bit shift,
                // so 10 damage becomes 40.
                if (hitReg.point.y > _en.transform.position.y)
                {
                    finalDamage = finalDamage << 2;
                }
            }

            if (_damageForce != 0)
            {
                // Force scales with the damage actually dealt: _damageForce 50 with _damage 10
                // gives 50 normally and 200 on a raised hit.
                hit.Damage(finalDamage, hitReg.point, (_damageForce / _damage) * finalDamage);
            }
            else
            {
                hit.Damage(finalDamage, hitReg.point, 0);
            }

        }
    }

    private void Update()
    {
        if (_shot)
        {
            // Melee with fire still pressed clears _shot and swings again without waiting for the
            // cooldown.
            if (_fireCommand && _player.WeaponType == Player.weaponType.Melee)
            {
                _shot = false;
                TryFire();
            }
            else if (_attackCooldown.Tick(Time.deltaTime, true))
            {
                _shot = false;

                if (_fireCommand)
                {
                    TryFire();
                }
            }
        }
        _fireCommand = false;
        if (_player.WeaponType == Player.weaponType.Gun)
        {
            _animator.SetInteger("weaponMode", 1);
        }
        else if (_player.WeaponType == Player.weaponType.Melee)
        {
            _animator.SetInteger("weaponMode", 0);
        }
        // Animation speed is the inverse of the cooldown time, so a 0.5 second cooldown plays at
        // speed 2.
        _animator.SetFloat("speed", 1 / _attackCooldown.Time);

        // During flight the animator is off and the rig is placed by hand. It sits 1 unit above
        // the player and 2 units back along the direction the helper derives from the rig's
        // rotation, facing a point one unit from the player along the camera's derived direction.
        if (_player.State == Player.States.flying)
        {
            _animator.enabled = false;
            _animator.SetBool("is_rigged", false);

            transform.position = _player.transform.position + (Vector3.up * 1f) + transform.rotation.ForwardVector2FromQuaternionPlus(true) * -2f;
            transform.forward = (_player.transform.position + _player.cam.transform.rotation.ForwardVector2FromQuaternionPlus(true)) - transform.position;
        }
        else
        {
            _animator.enabled = true;
            // is_moving is true when the controller animator's Vertical or Horizontal value is not
            // zero.
            _animator.SetBool("is_moving", !(_player.FpController.animatorController.animator.GetFloat("Vertical") == 0 && _player.FpController.animatorController.animator.GetFloat("Horizontal") == 0));
            _animator.SetBool("is_rigged", true);
        }
    }
}
