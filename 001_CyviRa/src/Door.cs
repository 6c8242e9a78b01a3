using UnityEngine;
using DG.Tweening;
using DinoFracture;


/// <summary>
/// Door between room1 and room2 that opens, can be shattered and repaired, and may be blocked by a
/// temporary obstacle.
/// </summary>
public class Door : MonoBehaviour
{
	public GameObject door;
	public GameObject[] hideObjectsWhenExploded;
	public BoxCollider doorCollider;
	public AnimationCurve openiningCurve;
	public float openTime;
	public float obstacleChance;
	/// <summary>
	/// Intended as a minimum and maximum range for how long an obstacle stays.
	/// </summary>
	public Vector2 obstacleTimeMinMax;

	[Header("Inside")]
	public AudioSource source;
	/// <summary>
	/// Intended as a minimum and maximum range for the open and close sound pitch.
	/// </summary>
	public Vector2 pitchMinMax;
	public AudioClip openSound;
	public AudioClip closeSound;

	public bool exists;
	public Vector2 doorHeightMinMax;
	public float openDistance;

	public Room room1;
	public Room room2;
	
	[HideInInspector] public bool opening;
	[HideInInspector] public bool destroyed;
	
	protected float direction;
	protected float sqrDistance;
	protected float timeToRepair;
	protected float stalkerSqrDistance;
	
	protected ShatteredObject currentShatteredDoor;
	
	protected bool obstacleActive;
	protected GameObject obstacle;
	protected float obstacleAppearTime;
	protected float obstacleLifetime;
	
	protected Quaternion closedRotation;
	protected Quaternion open1Rotation;
	 protected Quaternion open2Rotation;
	 protected Quaternion doorHiderPositiveRotation;
	protected Quaternion doorHiderNegativeRotation;
	protected float currentTime;

	/// <summary>
	/// The body is empty, so zSign and ignoreHoleHider currently have no effect.
	/// </summary>
	public void Shatter(float zSign, bool ignoreHoleHider = false)
	{
	}

	public void Repair()
	{
	}

	private void Awake()
	{
	}

	private void Update()
	{
	}

	private void OnDisable()
	{
	}

}
