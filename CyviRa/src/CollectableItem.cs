/*
 * Base pickup that bobs and spins its pivot on each managed update and reacts when a collider
 * tagged Player enters its trigger. On pickup it plays its sound at the main camera, runs the
 * subclass's Collect hook, deactivates itself and reports the new collected count to the UI.
 * Update registration follows enable and disable, so a collected item stops animating.
 */
using System;
using UnityEngine;

using CyviRa.Tools;
using Random = UnityEngine.Random;

public class CollectableItem : MonoBehaviour, IUpdateable 
{
    [Header("Properties")]
    [SerializeField]
    private Transform _pivot;

    [SerializeField]
    private float _hoverSpeed;

    [SerializeField]
    private float _hoverMagnitude;

    [SerializeField]
    private float _rotationSpeed;

    [SpaceAttribute] 
    [Header("Audio")]
    [SerializeField]
    private AudioClip _collectAudio;

    [Header("Spawn")]
    [Tooltip("The band of DungeonGenerator's 0 to 100 roll that places this item")]
    public float minChance;
    public float maxChance;

    public bool isKey { get { return this is KeyItem; } }
    public GameObject model { get { return _pivot.gameObject; } }

    private float _hoverHeight;

    private void Awake()
    {
        // Captured once, so the sine hover in ManagedUpdate stays centred on the designed height
        // instead of drifting.
        _hoverHeight = _pivot.localPosition.y;
    }

    private void OnEnable()
    {
        UpdateManager.Instance.AddUpdateable(this);
    }

    private void OnDisable()
    {
        UpdateManager.Instance.RemoveUpdateable(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            SFXManager.Instance.PlaySfx(_collectAudio, Camera.main.transform.position);

            Collect();

            gameObject.SetActive(false);

            // Pre-increment: the player's count is raised before being shown, so the first pickup
            // reports 1.
            UIManager.Instance.ItemPicked(++Player.Instance.collectedItems);
        }
    }

    protected virtual void Collect()
    {
    }

    public void ManagedUpdate()
    {
        // The pivot oscillates around its starting height.
        _pivot.localPosition = new Vector3(_pivot.localPosition.x, 
                                           _hoverHeight + 
                                           (Mathf.Sin(Time.time * _hoverSpeed) * _hoverMagnitude), 
                                           _pivot.localPosition.z);

        _pivot.Rotate(Vector3.up * _rotationSpeed * Time.deltaTime);
    }

    public void ManagedFixedUpdate() { }
}
