using UnityEngine;

/// <summary>
/// An enemy that rooms show and hide with themselves: its visual object is found on first use.
/// </summary>
public interface Enemy
{
	Transform transform { get; }

	GameObject model { get; }

	void Initialize3DModel();
}
