/*
 * Contract for objects that take hit damage and register other damageable objects.
 */
using UnityEngine;

public interface IDamageable
{
	void Damage(int damage, Vector3 hitPoint, float force);

	void AddDamageable(IDamageable dmg);

	void RemoveDamageable(IDamageable dmg);
}
