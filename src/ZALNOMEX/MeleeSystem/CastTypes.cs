/*
 * Contracts for damage sources and receivers, plus the enums that pick damage kinds and the sweep
 * shapes HitArea casts with.
 */
using System;
using UnityEngine;

namespace ZALNOMEX.MeleeSystem
{
    public interface IWeaponSource
    {
        Transform weaponTransform { get; }
        
        string weaponName { get; }
    }
    
    public interface IAttackSource
    {
        Transform attackerTransform { get; }
        
        string attackerName { get; }
    }
    
    public interface IDamageReceiver
    {
        void Damage(Damage dmg);
    }

    [Serializable]
    public enum DamageType
    {
        Instant,
        Slash,
        Piercing,
        Crush,
        Cutoff,
    }
    
    /// <summary>
    /// Picks which Physics cast HitArea uses: Point is a ray, Sphere and Capsule use radius, and
    /// Box uses the stored size as half extents.
    /// </summary>
    public enum CastType
    {
        Point,
        Sphere,
        Capsule,
        Box
    }
    
    public enum CastType2D
    {
        Point,
        Circle,
        Capsule,
        Box
    }
}
