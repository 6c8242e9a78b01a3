/*
 * Runs a doorway that swings open when the player or the stalker comes within openDistance, plays
 * a randomly pitched open or close sound, and may spawn a timed obstacle when it opens. Shatter
 * hides the door, puts a pooled shattered copy in its place and counts down that copy's repair
 * times, after which Update calls Repair to bring the door back. Awake must record the closed
 * rotation before Update swings from it, and Initialize sets acrossAxis, which decides the swing
 * side.
 */
using UnityEngine;
using DG.Tweening;
using DinoFracture;


public class Door : MonoBehaviour
{
	public GameObject door;
	public GameObject[] hideObjectsWhenExploded;
	public BoxCollider doorCollider;
	/// <summary>
	/// Maps elapsed fraction currentTime/openTime (0 to 1) to the slerp weight; because
	/// SlerpUnclamped is used, curve values above 1 swing past 90 degrees.
	/// </summary>
	public AnimationCurve openiningCurve;
	public float openTime;
	public float obstacleChance;
	public Vector2 obstacleTimeMinMax;

	[Header("Inside")]
	public AudioSource source;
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
	/// <summary>
	/// While false, Update treats nobody as in range, so ToggleDoor to false shuts the door even
	/// with the player beside it.
	/// </summary>
	[HideInInspector] public bool doorIsOpen = true;

	public int Index { get; set; }
	
	/// <summary>
	/// Sign of the opener's offset along acrossAxis: positive picks open1Rotation (+90 degrees),
	/// otherwise open2Rotation, so the door swings to the side away from the opener.
	/// </summary>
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
	protected Vector3 acrossAxis;

	public void Initialize(Vector3 position, Vector3 direction, Quaternion rotation, Vector3 offset)
	{
		transform.position = position + offset;
		transform.rotation = rotation * transform.rotation;
		// direction runs along the doorway, so the sides of the door lie across it
		acrossAxis = Vector3.Cross(direction, Vector3.up);
	}

	public void RotateDoor(float degrees)
	{
		transform.Rotate(0, degrees, 0);
	}

	public void ToggleDoor()
	{
		doorIsOpen = !doorIsOpen;
	}

	/// <summary>
	/// Swaps the door for a pooled shattered door that explodes toward zSign; the door comes back
	/// once the pieces have reassembled.
	/// </summary>
	public void Shatter(float zSign, bool ignoreHoleHider = false)
	{
		if (destroyed)
			return;
		destroyed = true;
		opening = false;
		currentTime = 0;
		door.transform.localRotation = closedRotation;
		door.SetActive(false);
		doorCollider.enabled = false;
		foreach (GameObject hiddenObject in hideObjectsWhenExploded)
			hiddenObject.SetActive(false);

		currentShatteredDoor = DungeonGenerator.Instance.GetShatteredObjectFromPool(DungeonGenerator.Instance.shatteredDoor);
		currentShatteredDoor.pooledObject = true;
		currentShatteredDoor.currentDoor = this;
		currentShatteredDoor.transform.SetPositionAndRotation(transform.position, transform.rotation);
		currentShatteredDoor.Activate(zSign, 0, ignoreHoleHider);
		currentShatteredDoor.Destroy();
		// Countdown that Update spends before calling Repair, e.g. delay 1 plus repair times 0.5
		// and 0.5 gives 2 seconds.
		timeToRepair = currentShatteredDoor.repairDelayTime + currentShatteredDoor.repairTime1 + currentShatteredDoor.repairTime2;
	}

	public void Repair()
	{
		destroyed = false;
		door.SetActive(true);
		foreach (GameObject hiddenObject in hideObjectsWhenExploded)
			hiddenObject.SetActive(true);
		// A door that is still marked opening stays passable after repair.
		doorCollider.enabled = !opening;
		currentShatteredDoor = null;
	}

	private void Awake()
	{
		// Both open rotations turn 90 degrees either way about the door's local Y, relative to the
		// pose it had at load.
		closedRotation = door.transform.localRotation;
		open1Rotation = closedRotation * Quaternion.Euler(0, 90, 0);
		open2Rotation = closedRotation * Quaternion.Euler(0, -90, 0);
	}

	private void Update()
	{
		if (destroyed)
		{
			timeToRepair -= Time.deltaTime;
			if (timeToRepair <= 0)
				Repair();
			return;
		}

		// Time.time minus obstacleAppearTime is the obstacle's age; once it reaches the rolled
		// lifetime the obstacle is removed.
		if (obstacleActive && Time.time - obstacleAppearTime >= obstacleLifetime)
		{
			Destroy(obstacle);
			obstacleActive = false;
		}

		// The player or the stalker within openDistance opens a door that is not shut
		Transform player = DungeonGenerator.Instance.player;
		sqrDistance = (player.position - transform.position).sqrMagnitude;
		// With no stalker the distance is float.MaxValue, so only the player can open the door.
		stalkerSqrDistance = Stalker.Instance != null ? (Stalker.Instance.transform.position - transform.position).sqrMagnitude : float.MaxValue;
		float openSqrDistance = openDistance * openDistance;
		bool open = doorIsOpen && (sqrDistance < openSqrDistance || stalkerSqrDistance < openSqrDistance);
		// Acts only on transitions, so the sound, the collider switch and the obstacle roll happen
		// once per open or close, not every frame.
		if (open != opening)
		{
			opening = open;
			if (opening)
			{
				// When both are in range the player decides the swing side.
				Vector3 opener = sqrDistance < openSqrDistance ? player.position : Stalker.Instance.transform.position;
				direction = Mathf.Sign(Vector3.Dot(opener - transform.position, acrossAxis));
				// The roll is skipped while an obstacle exists, so at most one is alive per door.
				if (!obstacleActive && Random.Range(0f, 1f) < obstacleChance)
				{
					obstacle = Instantiate(DungeonGenerator.Instance.GetRandomObstaclePrefab(), transform);
					obstacleAppearTime = Time.time;
					obstacleLifetime = Random.Range(obstacleTimeMinMax.x, obstacleTimeMinMax.y);
					obstacleActive = true;
				}
			}
			doorCollider.enabled = !opening;
			source.pitch = Random.Range(pitchMinMax.x, pitchMinMax.y);
			source.PlayOneShot(opening ? openSound : closeSound);
		}

		// Closing runs back from the current time, so a half-open door closes from where it is;
		// e.g. openTime 0.5 reached 0.3 takes 0.3 seconds to shut.
		currentTime = Mathf.MoveTowards(currentTime, opening ? openTime : 0, Time.deltaTime);
		door.transform.localRotation = Quaternion.SlerpUnclamped(closedRotation, direction > 0 ? open1Rotation : open2Rotation,
			openiningCurve.Evaluate(currentTime / openTime));
	}

	/// <summary>
	/// Removes a live obstacle and clears the flag, so a re-enabled door starts with no obstacle.
	/// </summary>
	private void OnDisable()
	{
		if (obstacleActive)
		{
			Destroy(obstacle);
			obstacleActive = false;
		}
	}

}
