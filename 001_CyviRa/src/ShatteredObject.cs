using System;
using UnityEngine;

public class ShatteredObject : MonoBehaviour
{
	protected Quaternion holeHiderNegativeRotation;

	protected Quaternion holeHiderPositiveRotation;

	protected GameObject holeHider;

	[HideInInspector]
	[SerializeField]
	protected Renderer[] renderers;

	[HideInInspector]
	public int wallIndex;

	[HideInInspector]
	public Door currentDoor;

	[HideInInspector]
	public Room currentRoom;

	[HideInInspector]
	public ShatteredObject prefab;

	[HideInInspector]
	public bool pooledObject;

	protected Animation anim;

	protected float timeLeft;

	protected int currentCalcIndex;

	protected float zSign;

	protected bool tempIgnoreHoleHider;

	/// <summary>
	/// Stored with the object. PieceData is marked Serializable so that Unity can save this array.
	/// </summary>
	[SerializeField]
	protected ShatteredObject.PieceData[] pieceDatas;

	public float repairTime1;

	public AnimationCurve repairCurve1;

	public float repairDelayTime;

	public float repair2ZShift;

	public float repairTime2;

	public AnimationCurve repairCurve2;

	public float explosionForce;

	public float upwardsModifier;

	[Header("Audio")]
	public AudioSource source;

	public Vector2 pitchMinMax;

	public AudioClip shatterSound;

	/// <summary>
	/// The values run in the order idle, explosion, repair1, repair2. They are public, so this
	/// field is also visible in the Inspector.
	/// </summary>
	public ShatteredObject.State state;

	[Header("Animations")]
	public bool useAnimations;

	public bool useHoleHider;

	/// <summary>
	/// Private but serialized, so the value is set in the Inspector and no other class can change
	/// it.
	/// </summary>
	[SerializeField]
	private float _explosionRadius;

	public AnimationClip[] zPlusAnimations;

	public AnimationClip[] zMinusAnimations;

	public enum State
	{
		idle,

		explosion,

		repair1,

		repair2
	}

	[Serializable]
	public class PieceData
	{
		public Rigidbody rbody;

		public Transform transform;

		public Vector3 position;

		public Quaternion rotation;

		public Vector3 intermediatePosition;

		public Vector3 currentIntermediatePosition;

		public Quaternion currentIntermediateRotation;

		public Vector3 explosionEndPosition;

		public Quaternion explosionEndRotation;
	}
}
