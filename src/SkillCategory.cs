/*
 * Seven skill categories, from Strength to Discipline, as plain enum values.
 */
using UnityEngine;

public enum SkillCategory
{
    Strength,
    Speed,
    Agility,
    Defense,
    Attack,
    Morale,
    Discipline
}
