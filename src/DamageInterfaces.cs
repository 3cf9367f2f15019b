/*
 * Four single-method damage contracts. The club one takes a Damage value, and the other three take
 * a float.
 */
using ZALNOMEX.MeleeSystem;
using UnityEngine;

public interface ClubDamageInterface {
    void ClubDamage(Damage damage);
}
public interface WeaponDamage {
    void WeaponDamage(float damage);
}
public interface SpikeDamage {
    void SpikeDamage(float damage);
}
public interface EventDamage {
    void EventDamage(float eventDamage);
}
