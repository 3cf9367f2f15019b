/*
 * Damage holds an array of typed amounts and its weapon source. DamageThreshold subtracts a flat
 * amount per type, and Resist scales each type by a 0 to 1 fraction. Both reducers return a new
 * Damage with the same source and the same entry order and leave the input array unchanged, so
 * they can be chained. Order matters: 10 Slash with a threshold of 4 and a resist of 0.5 gives 3
 * when the threshold runs first, but 1 when the resist runs first. Each type also has a * operator
 * that builds a scaled copy.
 */
using UnityEngine;

namespace ZALNOMEX.MeleeSystem
{
    [System.Serializable]
    public struct Damage
    {
        [System.Serializable]
        public struct Pair
        {
            public DamageType type;
            public float value;

            public Pair(float value, DamageType type)
            {
                this.value = value;
                this.type = type;
            }
        }

        /// <summary>
        /// Several entries may share a type, and each entry is reduced on its own.
        /// </summary>
        public Pair[] values;
        
        public IWeaponSource source;

        public Damage(IWeaponSource source, params Pair[] values)
        {
            // The array reference is stored as given, so the caller's array and this Damage share
            // the same entries.
            this.values = values;
            
            this.source = source;
        }

        /// <summary>
        /// Scales in place. Copies of this struct hold the same array reference, so they see the
        /// change too; use the * operator to get a separate copy.
        /// </summary>
        public void Multiply(float value)
        {
            for (int i = 0; i < values.Length; i++)
                values[i].value *= value;
        }

        /// <summary>
        /// Adds every entry, whatever its type; an empty array gives 0.
        /// </summary>
        public float GetSum()
        {
            float sum = 0f;
            for (int i = 0; i < values.Length; i++)
                sum += values[i].value;
            return sum;
        }

        /// <summary>
        /// Builds a new array and leaves the original untouched, so {10 Slash, 4 Crush} * 1.5 gives
        /// {15 Slash, 6 Crush}.
        /// </summary>
        public static Damage operator *(Damage damage, float value)
        {
            Pair[] newValues = new Pair[damage.values.Length];
            for (int i = 0; i < newValues.Length; i++)
            {
                newValues[i] = new Pair(damage.values[i].value * value, damage.values[i].type);
            }
            return new Damage(damage.source, newValues);
        }
    }

    [System.Serializable]
    public struct DamageThreshold
    {
        [System.Serializable]
        public struct Pair
        {
            public DamageType type;
            public float value;

            public Pair(float value, DamageType type)
            {
                this.value = value;
                this.type = type;
            }
        }

        public Pair[] values;
        
        public DamageThreshold(params Pair[] values)
        {
            this.values = values;
        }

        /// <summary>
        /// Each damage entry uses only the first threshold pair of its type and is floored at 0, so
        /// 3 Piercing against a 5 Piercing threshold gives 0, not -2. Types with no matching pair
        /// pass through unchanged.
        /// </summary>
        public Damage Reduce(Damage damage)
        {
            Damage.Pair[] newDamage = new Damage.Pair[damage.values.Length];

            for (int dmg = 0; dmg < damage.values.Length; dmg++)
            {
                newDamage[dmg] = damage.values[dmg];
                for (int pair = 0; pair < values.Length; pair++)
                {
                    if (values[pair].type == damage.values[dmg].type)
                    {
                        newDamage[dmg].value = Mathf.Max(0f, newDamage[dmg].value - values[pair].value);
                        break;
                    }
                }
            }

            return new Damage(damage.source, newDamage);
        }
        
        /// <summary>
        /// Scales every threshold amount into a new array and keeps the types and their order.
        /// </summary>
        public static DamageThreshold operator *(DamageThreshold threshold, float value)
        {
            Pair[] newValues = new Pair[threshold.values.Length];
            for (int i = 0; i < newValues.Length; i++)
            {
                newValues[i] = new Pair(threshold.values[i].value * value, threshold.values[i].type);
            }
            return new DamageThreshold(newValues);
        }
    }

    [System.Serializable]
    public struct Resist
    {
        [System.Serializable]
        public struct Pair
        {
            public DamageType type;

            /// <summary>
            /// Both the setter and the constructor clamp this into 0..1, where 1 cancels the type
            /// fully and 0 lets it all through.
            /// </summary>
            [SerializeField]
            private float _value;
            public float value
            {
                get => _value;
                set => _value = Mathf.Clamp01(value);
            }
            
            public Pair(float value, DamageType type)
            {
                _value = Mathf.Clamp01(value);
                this.type = type;
            }
        }

        public Pair[] resists;

        public Resist(params Pair[] resists)
        {
            this.resists = resists;
        }
        
        /// <summary>
        /// Multiplies each entry by one minus the first matching resist, so 20 Crush against a 0.25
        /// Crush resist gives 15. Unmatched types pass through unchanged.
        /// </summary>
        public Damage Reduce(Damage damage)
        {
            Damage.Pair[] newDamage = new Damage.Pair[damage.values.Length];

            for (int dmg = 0; dmg < damage.values.Length; dmg++)
            {
                newDamage[dmg] = damage.values[dmg];
                for (int pair = 0; pair < resists.Length; pair++)
                {
                    if (resists[pair].type == damage.values[dmg].type)
                    {
                        newDamage[dmg].value *= 1f - resists[pair].value;
                        break;
                    }
                }
            }

            return new Damage(damage.source, newDamage);
        }
        
        /// <summary>
        /// The scaled fractions go back through the clamping constructor, so 0.6 * 2 becomes 1
        /// (full immunity), not 1.2.
        /// </summary>
        public static Resist operator *(Resist resist, float value)
        {
            Pair[] newValues = new Pair[resist.resists.Length];
            for (int i = 0; i < newValues.Length; i++)
            {
                newValues[i] = new Pair(resist.resists[i].value * value, resist.resists[i].type);
            }
            return new Resist(newValues);
        }
    }
}
