/*
 * Shatters an object made of child rigidbody pieces and then puts it back together by moving each
 * piece's transform directly, without physics. Most public members first call FillPieces, which
 * records each piece's rest pose relative to this object. Activate restores the pieces, and
 * Destroy works out where each piece lands and starts a state machine. Update then runs that state
 * machine through explosion, repair1 and repair2 back to idle. When repair ends, the hole hider is
 * returned, and a pooled object gives itself back to DungeonGenerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class ShatteredObject : MonoBehaviour
{
	/// <summary>
	/// Activate sets both rotations: the positive one is the object's rotation and the negative one
	/// is turned 180° about Y. Destroy picks between them by the sign of zSign.
	/// </summary>
	protected Quaternion holeHiderNegativeRotation;

	protected Quaternion holeHiderPositiveRotation;

	/// <summary>
	/// Taken from DungeonGenerator in Destroy and handed back either in Activate or when repair2
	/// ends.
	/// </summary>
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

	/// <summary>
	/// When true, the object returns itself to DungeonGenerator's pool at the end of repair2.
	/// </summary>
	[HideInInspector]
	public bool pooledObject;

	protected Animation anim;

	/// <summary>
	/// Seconds left in the current phase: the hide delay while idle, otherwise the length of the
	/// running phase.
	/// </summary>
	protected float timeLeft;

	protected int currentCalcIndex;

	/// <summary>
	/// Sets which way the intermediate repair poses are shifted, which hole hider rotation is used
	/// and which side the parameterless Destroy explodes from.
	/// </summary>
	protected float zSign;

	/// <summary>
	/// Set on each Activate call, so only the current shatter skips the hole hider.
	/// </summary>
	protected bool tempIgnoreHoleHider;

	/// <summary>
	/// Stored with the object. PieceData is marked Serializable so that Unity can save this array.
	/// </summary>
	[SerializeField]
	protected ShatteredObject.PieceData[] pieceDatas;

	public float repairTime1;

	public AnimationCurve repairCurve1;

	/// <summary>
	/// Lasts as long as the explosion phase and also scales how far each piece travels.
	/// </summary>
	public float repairDelayTime;

	/// <summary>
	/// Local forward offset, times zSign, added to each piece's intermediate repair position.
	/// </summary>
	public float repair2ZShift;

	public float repairTime2;

	public AnimationCurve repairCurve2;

	public float explosionForce;

	/// <summary>
	/// Lowers the explosion centre so that pieces are pushed more steeply upward.
	/// </summary>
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

	public List<Transform> Shards
	{
		get
		{
			FillPieces();
			return pieceDatas.Select(piece => piece.transform).ToList();
		}
	}

	/// <summary>
	/// The getter reads only the first renderer, so it needs at least one renderer.
	/// </summary>
	public Color Color
	{
		get
		{
			FillPieces();
			return renderers[0].material.color;
		}
		set
		{
			FillPieces();
			foreach (Renderer pieceRenderer in renderers)
				pieceRenderer.material.color = value;
		}
	}

	/// <summary>
	/// Writes the _EmissionIntensity shader float on every renderer's material, using 0 when off.
	/// </summary>
	public void SetEmission(bool on, float intensity)
	{
		FillPieces();
		foreach (Renderer pieceRenderer in renderers)
			pieceRenderer.material.SetFloat("_EmissionIntensity", on ? intensity : 0f);
	}

	/// <summary>
	/// Shows the object whole at its place, ready to explode toward zSign; it stays hidden for delay
	/// seconds.
	/// </summary>
	public void Activate(float zSign, float delay, bool ignoreHoleHider = false)
	{
		gameObject.SetActive(true);
		FillPieces();
		this.zSign = zSign;
		tempIgnoreHoleHider = ignoreHoleHider;
		// A hole hider left from an earlier shatter is returned before the object is reused.
		if (holeHider != null)
		{
			DungeonGenerator.Instance.ReleaseHoleHider(holeHider);
			holeHider = null;
		}
		holeHiderPositiveRotation = transform.rotation;
		holeHiderNegativeRotation = transform.rotation * Quaternion.Euler(0, 180, 0);
		foreach (PieceData piece in pieceDatas)
		{
			PlacePiece(piece, piece.position, piece.rotation);
			// For example, with zSign -1 and repair2ZShift 0.5, the intermediate pose sits 0.5
			// units along local back.
			piece.currentIntermediatePosition = piece.intermediatePosition + Vector3.forward * zSign * repair2ZShift;
			piece.currentIntermediateRotation = piece.rotation;
		}
		// Turns the colliders back on in case DisableCollision switched them off.
		foreach (Collider pieceCollider in GetComponentsInChildren<Collider>(true))
			pieceCollider.enabled = true;
		state = State.idle;
		timeLeft = delay;
		// With a positive delay the pieces stay hidden until Update's countdown reaches zero.
		SetVisible(delay <= 0);
	}

	public void DisableCollision()
	{
		foreach (Collider pieceCollider in GetComponentsInChildren<Collider>(true))
			pieceCollider.enabled = false;
	}

	public void TweenColor(Color color, float duration)
	{
		// The tween starts from the current Color and uses scaled time.
		StartCoroutine(TweenColorRoutine(Color, color, duration));
	}

	/// <summary>
	/// Shatters the object: the explosion comes from behind it, on the side opposite zSign.
	/// </summary>
	public void Destroy()
	{
		// The explosion point is offset from the centre by zSign along the object's backward axis.
		Destroy(transform.position - transform.forward * zSign);
	}

	/// <summary>
	/// Pushes every piece away from explosionPosition, then the pieces lie on the floor for
	/// repairDelayTime and reassemble in two steps.
	/// </summary>
	public void Destroy(Vector3 explosionPosition)
	{
		FillPieces();
		SetVisible(true);
		// The lowest piece's world height; every landing point is dropped to it.
		float floor = pieceDatas.Min(piece => piece.transform.position.y);
		foreach (PieceData piece in pieceDatas)
		{
			Vector3 piecePosition = piece.transform.position;
			Vector3 push = (piecePosition - (explosionPosition + Vector3.down * upwardsModifier)).normalized;
			// Falloff is 1 at the explosion point and 0 at or beyond _explosionRadius.
			float falloff = 1 - Mathf.Clamp01(Vector3.Distance(piecePosition, explosionPosition) / _explosionRadius);
			// The speed the push gives, slowing to a stop over the flight, but never beyond the radius
			float distance = Mathf.Min(explosionForce * falloff / piece.rbody.mass * repairDelayTime / 2, _explosionRadius);
			// For example, force 10, falloff 0.5, mass 1 and repairDelayTime 2 give 10*0.5/1*2/2 =
			// 5, and a radius of 3 caps that at 3.
			Vector3 end = piecePosition + push * distance;
			end.y = floor;
			// Landing poses are kept in local space, so the pieces follow the object if it moves.
			piece.explosionEndPosition = transform.InverseTransformPoint(end);
			piece.explosionEndRotation = Quaternion.Inverse(transform.rotation) * Random.rotation;
		}

		// At most one hole hider per shatter, and none when this activation asked to ignore it.
		if (useHoleHider && !tempIgnoreHoleHider && holeHider == null)
		{
			holeHider = DungeonGenerator.Instance.GetHoleHider();
			holeHider.transform.SetPositionAndRotation(transform.position, zSign >= 0 ? holeHiderPositiveRotation : holeHiderNegativeRotation);
			holeHider.SetActive(true);
		}

		source.pitch = Random.Range(pitchMinMax.x, pitchMinMax.y);
		source.PlayOneShot(shatterSound);
		state = State.explosion;
		timeLeft = repairDelayTime;
	}

	private void Update()
	{
		// Idle only counts down the Activate delay.
		if (state == State.idle)
		{
			if (timeLeft > 0)
			{
				timeLeft -= Time.deltaTime;
				if (timeLeft <= 0)
					SetVisible(true);
			}
			return;
		}

		timeLeft -= Time.deltaTime;
		float progress;
		switch (state)
		{
			case State.explosion:
				progress = timeLeft <= 0 ? 1 : 1 - timeLeft / repairDelayTime;
				// Ease-out: at half the time p = 0.5 becomes 0.75, so the pieces start fast and
				// slow to a stop. When time runs out, progress is set to 1 so each piece ends
				// exactly on its pose.
				progress = 1 - (1 - progress) * (1 - progress);
				foreach (PieceData piece in pieceDatas)
					PlacePiece(piece, Vector3.Lerp(piece.position, piece.explosionEndPosition, progress),
						Quaternion.Slerp(piece.rotation, piece.explosionEndRotation, progress));
				if (timeLeft <= 0)
				{
					state = State.repair1;
					timeLeft = repairTime1;
				}
				break;
			case State.repair1:
				// Unclamped interpolation lets the curve overshoot past either pose.
				progress = timeLeft <= 0 ? 1 : repairCurve1.Evaluate(1 - timeLeft / repairTime1);
				foreach (PieceData piece in pieceDatas)
					PlacePiece(piece, Vector3.LerpUnclamped(piece.explosionEndPosition, piece.currentIntermediatePosition, progress),
						Quaternion.SlerpUnclamped(piece.explosionEndRotation, piece.currentIntermediateRotation, progress));
				if (timeLeft <= 0)
				{
					state = State.repair2;
					timeLeft = repairTime2;
				}
				break;
			case State.repair2:
				progress = timeLeft <= 0 ? 1 : repairCurve2.Evaluate(1 - timeLeft / repairTime2);
				foreach (PieceData piece in pieceDatas)
					PlacePiece(piece, Vector3.LerpUnclamped(piece.currentIntermediatePosition, piece.position, progress),
						Quaternion.SlerpUnclamped(piece.currentIntermediateRotation, piece.rotation, progress));
				if (timeLeft <= 0)
				{
					state = State.idle;
					timeLeft = 0;
					// At the end, the hole hider and door are released before the object is
					// pooled, so a pooled object carries neither over.
					if (holeHider != null)
					{
						DungeonGenerator.Instance.ReleaseHoleHider(holeHider);
						holeHider = null;
					}
					currentDoor = null;
					if (pooledObject)
						DungeonGenerator.Instance.ReleaseShatteredObjectToPool(this);
				}
				break;
		}
	}

	/// <summary>
	/// Records each piece's rest pose, relative to this object, when the pieces are not stored yet.
	/// </summary>
	private void FillPieces()
	{
		// Runs only while the array is empty. The intermediate position starts equal to the rest
		// position, so repair2ZShift alone separates them.
		if (pieceDatas.Length == 0)
			pieceDatas = GetComponentsInChildren<Rigidbody>(true).Select(pieceBody => new PieceData
			{
				rbody = pieceBody,
				transform = pieceBody.transform,
				position = transform.InverseTransformPoint(pieceBody.transform.position),
				rotation = Quaternion.Inverse(transform.rotation) * pieceBody.transform.rotation,
				intermediatePosition = transform.InverseTransformPoint(pieceBody.transform.position)
			}).ToArray();
		if (renderers.Length == 0)
			renderers = GetComponentsInChildren<Renderer>(true);
	}

	/// <summary>
	/// Positions and rotations are local to this object and are converted back to world space here.
	/// </summary>
	private void PlacePiece(PieceData piece, Vector3 position, Quaternion rotation)
	{
		piece.transform.position = transform.TransformPoint(position);
		piece.transform.rotation = transform.rotation * rotation;
	}

	private void SetVisible(bool visible)
	{
		foreach (Renderer pieceRenderer in renderers)
			pieceRenderer.enabled = visible;
	}

	private IEnumerator TweenColorRoutine(Color from, Color to, float duration)
	{
		// A duration of 0 or less skips the loop and sets the target colour at once.
		for (float time = 0; time < duration; time += Time.deltaTime)
		{
			Color = Color.Lerp(from, to, time / duration);
			yield return null;
		}
		Color = to;
	}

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
