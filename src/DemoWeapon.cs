using ZALNOMEX.MeleeSystem;
using UnityEngine;

public class DemoWeapon : MonoBehaviour, IWeaponSource, IAttackSource
{
    public WeaponMultihitArea area;
	public Damage damage = new Damage();

	// This is just for the demo. In real game this might for instance be a sword not the player.
    public Transform weaponTransform => this.transform;
	public string weaponName => "Test";
	public Transform attackerTransform => attackerSource;
	public string attackerName => "Player";
    public Transform attackerSource;

    void Start()
    {
        area.onHit += Hit;
		damage.source = this;
	}

    void Hit(WeaponMultihitArea.HitData[] data)
    {
		if (!data[0].hit.collider.TryGetComponent(out IDamageReceiver _enemy)) // Not a valid target, we don't handle this.
			return;

		// This replaces the receiver found above, so only targets that also carry EnemyHealth take
		// damage.
		_enemy = data[0].hit.collider.GetComponent<EnemyHealth>();

        if(_enemy == null)
        {
            return;
        }

		float _directionMultiplier = 0;
        for (int i = 0; i < data.Length; i++)
        {
			_directionMultiplier += data[i].data.directionMultiplier;
        }
		// The sum over the hits is divided by the number of areas, not by the number of hits, so
		// an attack that touches only some of the areas deals a smaller share.
		_directionMultiplier /= area.areas.Length;

		if (_directionMultiplier > 0)
		{
			var _attackLength = data[0].data.distance;
			// Worked example: direction multipliers 1 and 0.5 over 3 areas give 0.5, and with a
			// distance of 2 the damage is multiplied by 1.
			var _damage = damage * (_directionMultiplier * _attackLength); // Scale damage based on what part of the attack/"swing" actually hit.
			_enemy.Damage(_damage);
		}
    }
}
