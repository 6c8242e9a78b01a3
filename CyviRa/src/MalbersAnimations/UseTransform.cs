/*
 * Copies position, rotation or both from the Reference transform onto this object in the update
 * loop that updateMode selects. All three loops check the mode, and only the matching loop applies
 * the copy.
 */
using MalbersAnimations;
using UnityEngine;

namespace MalbersAnimations
{
	public class UseTransform : MonoBehaviour
	{
		private void Update()
		{
			if (updateMode == UpdateMode.Update)
				SetTransformReference();
		}

		private void LateUpdate()
		{
			if (updateMode == UpdateMode.LateUpdate)
				SetTransformReference();
		}

		private void FixedUpdate()
		{
			if (updateMode == UpdateMode.FixedUpdate)
				SetTransformReference();
		}

		private void SetTransformReference()
		{
			if (position)
				transform.position = Reference.position;
			if (rotation)
				transform.rotation = Reference.rotation;
		}

		[Tooltip("Transform to follow")]
		public Transform Reference;

		[Tooltip("Copy the rotation of the reference")]
		public bool rotation;

		[Tooltip("Copy the position of the reference")]
		public bool position;

		public UseTransform.UpdateMode updateMode;

		public enum UpdateMode
		{
			Update = 1,
			/// <summary>
			/// FixedUpdate gets the value 2 by implicit numbering after Update = 1.
			/// </summary>
			FixedUpdate,
			LateUpdate = 4
		}
	}
}
