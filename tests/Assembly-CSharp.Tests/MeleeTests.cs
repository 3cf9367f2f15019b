/*
 * Checks the melee system's hit detection, damage arithmetic and damage display. Weapon areas, 3D
 * and 2D with one shape or many, sweep from where they were at the last step to where they are now
 * and report hits on their layer mask through onHit; DemoWeapon and DemoWeapon2D turn those hits
 * into damage on a DamageInfo, which applies part multiplier, armour and shield and hands a total
 * to DamageInfoDrawer's floating labels. Damage, DamageThreshold and Resist are tested for their
 * arithmetic and clamps, and Shield and Shield2D for which lines cross them. Enemies sit on layer
 * 10 (3D) or 11 (2D), the only layer the areas mask.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using ZALNOMEX.MeleeSystem;
using Xunit;

public class MeleeTests : EngineTest
{
    /// <summary>
    /// An empty resist, so armour and shield leave damage as it is.
    /// </summary>
    private static readonly Resist NoResist = new Resist(new Resist.Pair[0]);

    private static Damage Slash(float value, IWeaponSource source = null) => new Damage(source, new Damage.Pair(value, DamageType.Slash));

    /// <summary>
    /// Moves the weapon between two physics steps. An area sweeps from where it was at the last step
    /// to where it is now.
    /// </summary>
    private static void Swing(WeaponHitArea area, Vector3 from, Vector3 to)
    {
        // With active off, the first step only records the start position; turned on, the second
        // step sweeps from there to the end point.
        area.active = false;
        area.transform.position = from;
        Engine.Step();
        area.active = true;
        area.transform.position = to;
        Engine.Step();
    }

    /// <summary>A weapon and an attacker, where a damage's source names them.</summary>
    private class Source : IWeaponSource, IAttackSource
    {
        public Transform weaponTransform { get; set; }
        public string weaponName => "Sword";
        public Transform attackerTransform { get; set; }
        public string attackerName => "Knight";
    }

    /// <summary>An enemy as the dungeon holds one: a tall box on layer 10 at z = 5 with its health and death parts.</summary>
    private static EnemyHealth Enemy(float x = 0)
    {
        var go = Make("Enemy");
        go.layer = 10;
        go.transform.position = new Vector3(x, 0, 5);
        go.AddComponent<BoxCollider>().size = new Vector3(1, 3, 1);
        // Health starts at 100, so damage taken is 100 minus what is left.
        var health = Add<EnemyHealth>(go, ("enemyHealth", 100f), ("enemyDeathController", go.AddComponent<EnemyDeathController>()));
        go.AddComponent<Animator>();
        Add<DamageInfo>(go, ("armor", NoResist), ("shieldProtection", NoResist));
        go.AddComponent<NavMeshAgent>();
        go.SetActive(true);
        return health;
    }

    /// <summary>
    /// Small shapes, radius 0.1 or half extent 0.1, placed at offset from the weapon.
    /// </summary>
    private static HitArea Area(CastType type, Vector3 offset) => new HitArea { castType = type, offset = offset, radius = 0.1f, halfExtents = Vector3.one * 0.1f };

    private static GameObject Weapon(Vector3 at)
    {
        var go = Make("Weapon");
        go.transform.position = at;
        return go;
    }

    private static void Swing(GameObject weapon, Vector3 to)
    {
        // Weapons are made inactive; the first step after activation fixes the start, and the move
        // before the second step is the sweep.
        weapon.SetActive(true);
        Engine.Step();
        weapon.transform.position = to;
        Engine.Step();
    }

    [Fact]
    public void MultihitAreaGroupsHitsAndDemoWeaponScalesDamage()
    {
        var enemy = Enemy();
        // The weapon sweeps from z = 3 to 6 through the enemy's box at z 4.5 to 5.5, y −1.5 to
        // 1.5. The sphere at the origin and the point at y = 1 hit it; the box at y = 3 is above
        // it.
        var weapon = Weapon(new Vector3(0, 0, 3));
        var area = Add<WeaponMultihitArea>(weapon, ("_areas", new[] { Area(CastType.Sphere, Vector3.zero), Area(CastType.Point, Vector3.up), Area(CastType.Box, Vector3.up * 3) }),
            ("layer", (LayerMask)(1 << 10)), ("active", true));
        Add<DemoWeapon>(weapon, ("area", area), ("damage", Slash(10)));
        var calls = new List<WeaponMultihitArea.HitData[]>();
        area.onHit += data => calls.Add(data);

        Swing(weapon, new Vector3(0, 0, 6));
        // All hits of one step come in a single onHit call, both on the enemy's collider, with a
        // swept distance of 3.
        var hits = Assert.Single(calls);
        Assert.Equal(2, hits.Length);
        Assert.All(hits, h => Assert.Same(enemy.GetComponent<Collider>(), h.hit.collider));
        Assert.Equal(3, hits[0].data.distance, 4);
        // Health ends at 100 − 10 · (2/3) · 3 = 80.
        Assert.Equal(100 - 10 * (2f / 3) * 3, enemy.enemyHealth, 3);

        // A listener that disables the weapon ends its deliveries for the step.
        area.onHit += data => area.enabled = false;
        // Sweeping back to z = 3 hits the enemy again; the first listener still records that call,
        // and the second turns the area off.
        weapon.transform.position = new Vector3(0, 0, 3);
        Engine.Step();
        Assert.Equal(2, calls.Count);
        Assert.False(area.enabled);
    }

    [Fact]
    public void HitAreaHitsEachColliderItSweepsThroughOnce()
    {
        // Enemies at x = 0 and 1 are on layer 10; the one at 0.5 is moved to layer 0 and so is
        // never hit.
        Enemy(0);
        Enemy(1);
        var other = Enemy(0.5f);
        other.gameObject.layer = 0;
        var weapon = Weapon(new Vector3(0, 0, 0));
        var area = Add<WeaponHitArea>(weapon, ("area", Area(CastType.Capsule, Vector3.zero)), ("layer", (LayerMask)(1 << 10)), ("active", true));
        // The capsule runs from x = 0 to x = 1 and covers both layer-10 enemies.
        area.area.offset2 = Vector3.right;
        var hits = new List<(RaycastHit hit, AreaData data)>();
        area.onHit += (hit, data) => hits.Add((hit, data));

        // Reaching z = 4.1 at most, the capsule stops short of the boxes' front at 4.5; the next
        // sweep, to z = 8, passes both.
        Swing(weapon, new Vector3(0, 0, 4));
        Assert.Empty(hits);
        weapon.transform.position = new Vector3(0, 0, 8);
        Engine.Step();
        Assert.Equal(2, hits.Count);
        // Both hits of one sweep report hitsCount 2 and indexes 0 and 1 in order.
        Assert.All(hits, h => Assert.Equal(2, h.data.hitsCount));
        Assert.Equal(new[] { 0, 1 }, hits.Select(h => h.data.hitIndex));
        Assert.DoesNotContain(hits, h => h.hit.collider.gameObject == other.gameObject);

        // Forced with its own time step, by a listener that disables the weapon at its first hit.
        hits.Clear();
        area.onHit += (hit, data) => area.enabled = false;
        weapon.transform.position = new Vector3(0, 0, 4);
        // ForceUpdate runs a sweep at once, from z = 8 back to 4, with the given time step in
        // place of the frame's; the disabling listener leaves one hit.
        area.ForceUpdate(0.5f);
        Assert.Equal(0.5f, Assert.Single(hits).data.deltaTime);
    }

    [Fact]
    public void DirectionCountsBySweepAlongTheArea()
    {
        Enemy();
        var weapon = Weapon(Vector3.zero);
        // With calcDirection on, each hit gets a multiplier from how the sweep lines up with the
        // area's direction, here forward, with maxDeviation 0.5.
        var area = Add<WeaponHitArea>(weapon, ("area", Area(CastType.Sphere, Vector3.zero)), ("layer", (LayerMask)(1 << 10)),
            ("calcDirection", true), ("maxDeviation", 0.5f));
        area.area.direction = Vector3.forward;
        var multipliers = new List<float>();
        // The object is made active here because this Swing overload toggles only the area's
        // active flag.
        weapon.SetActive(true);
        area.onHit += (hit, data) => multipliers.Add(data.directionMultiplier);

        Swing(area, new Vector3(0, 0, 3), new Vector3(0, 0, 5));
        // A unit vector with cosine 0.75 to forward, x = −√(1 − 0.75²) ≈ −0.661. Sweeps along
        // forward, along it and along +x give 1, 0.5 and 0.
        var skewed = new Vector3(-Mathf.Sin(Mathf.Acos(0.75f)), 0, 0.75f);
        Swing(area, new Vector3(0.3f, 0, 4.8f) - skewed, new Vector3(0.3f, 0, 4.8f));
        Swing(area, new Vector3(-2, 0, 5), new Vector3(0, 0, 5));
        Assert.Equal(new[] { 1f, 0.5f, 0f }, multipliers.Select(m => (float)System.Math.Round(m, 3)));
    }

    [Fact]
    public void DamageArithmeticThresholdsAndResists()
    {
        var damage = Slash(10);
        // Multiply on damage shows through copy, so the two share their values, while the * 2
        // result, taken before that, stays at 20.
        var copy = damage;
        var doubled = damage * 2;
        Assert.Equal((10f, 20f), (damage.GetSum(), doubled.GetSum()));
        damage.Multiply(3);
        Assert.Equal(30, copy.GetSum());

        var mixed = new Damage(null, new Damage.Pair(10, DamageType.Slash), new Damage.Pair(20, DamageType.Crush), new Damage.Pair(7, DamageType.Piercing));
        // Only the first Slash threshold applies: Slash 10 − 4 = 6, Crush 20 − 50 stops at 0, and
        // Piercing 7, with no threshold, stays.
        var threshold = new DamageThreshold(new DamageThreshold.Pair(4, DamageType.Slash), new DamageThreshold.Pair(100, DamageType.Slash), new DamageThreshold.Pair(50, DamageType.Crush));
        Assert.Equal(new[] { 6f, 0f, 7f }, threshold.Reduce(mixed).values.Select(p => p.value));
        Assert.Equal(new[] { 8f, 200f, 100f }, (threshold * 2).values.Select(p => p.value));

        // A resist removes its share: Slash 10 × (1 − 0.25) = 7.5, Crush at 1.5 stops at 0, and
        // Piercing at −1 leaves 7 unchanged.
        var resist = new Resist(new Resist.Pair(0.25f, DamageType.Slash), new Resist.Pair(1.5f, DamageType.Crush), new Resist.Pair(-1, DamageType.Piercing));
        Assert.Equal(new[] { 7.5f, 0f, 7f }, resist.Reduce(mixed).values.Select(p => p.value));
        // Resist values are kept in 0 to 1: doubling gives 0.5, 3 read as 1 and −2 read as 0; a
        // value set to 3 reads back as 1.
        Assert.Equal(new[] { 0.5f, 1f, 0f }, (resist * 2).resists.Select(p => p.value));
        var pair = new Resist.Pair(0, DamageType.Slash) { value = 3 };
        Assert.Equal(1, pair.value);
    }

    [Fact]
    public void ShieldsBlockLinesThroughTheirOutline()
    {
        var root = Make("ShieldRoot").transform;
        // Both shields sit at the root's origin in its z = 0 plane, with half size 1 or radius 1.
        var rectangle = new Shield { rectangleHalfSize = Vector2.one };
        var circle = new Shield { shieldType = Shield.ShieldType.Circle, radius = 1 };
        Assert.True(rectangle.IsBlocked(root, new Vector3(0, 0, -1), new Vector3(0, 0, 3), out var cross));
        Assert.Equal(Vector3.zero, cross);
        // The point (0.8, 0.8) lies inside the square but about 1.13 from the centre, outside the
        // circle; (0.9, 0) is inside the circle.
        Assert.True(rectangle.IsBlocked(root, new Vector3(0.8f, 0.8f, -1), new Vector3(0.8f, 0.8f, 1)));
        Assert.False(circle.IsBlocked(root, new Vector3(0.8f, 0.8f, -1), new Vector3(0.8f, 0.8f, 1)));
        Assert.True(circle.IsBlocked(root, new Vector3(0.9f, 0, -1), new Vector3(0.9f, 0, 1)));
        Assert.False(rectangle.IsBlocked(root, new Vector3(3, 0, -1), new Vector3(3, 0, 1)));
        // A segment from z = 1 to 3 never reaches the plane, so nothing blocks it.
        Assert.False(rectangle.IsBlocked(root, new Vector3(0, 0, 1), new Vector3(0, 0, 3)));

        var flat = new Shield2D { height = 2 };
        // The flat shield is crossed at x = 0: the line at y = 0.5 is blocked at (0, 0.5), while a
        // line that stays at x = 1 and one at y = 2 pass.
        Assert.True(flat.IsBlocked(root, new Vector2(-1, 0.5f), new Vector2(3, 0.5f), out Vector2 point));
        Assert.Equal(new Vector2(0, 0.5f), point);
        Assert.False(flat.IsBlocked(root, new Vector2(1, -1), new Vector2(1, 1)));
        Assert.False(flat.IsBlocked(root, new Vector2(-1, 2), new Vector2(1, 2)));
    }

    private static (DamageInfoDrawer drawer, Text prefab) Drawer()
    {
        var label = Make("Label");
        var prefab = label.AddComponent<Text>();
        label.SetActive(true);
        var drawer = Add<DamageInfoDrawer>(Make("Drawer"), ("prefab", prefab));
        drawer.gameObject.SetActive(true);
        return (drawer, prefab);
    }

    /// <summary>
    /// Texts of the drawer's active labels; hidden ones stay as children and are skipped.
    /// </summary>
    private static string[] Shown(DamageInfoDrawer drawer) =>
        Enumerable.Range(0, drawer.transform.childCount).Select(i => drawer.transform.GetChild(i).GetComponent<Text>())
            .Where(t => t.gameObject.activeSelf).Select(t => t.text).ToArray();

    [Fact]
    public void DamageInfoAppliesPartArmourAndShieldAndShowsTheSum()
    {
        var camera = Make("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.SetActive(true);
        var (drawer, _) = Drawer();
        var go = Make("Knight");
        var shield = Make("Shield", go);
        shield.transform.localPosition = new Vector3(0, 0, 1);
        // The part multiplier is 2, slash armour 0.5 and slash shield 0.75, with the shield 1 in
        // front of the knight along z.
        var info = Add<DamageInfo>(go, ("entityPartMultiplier", 2f), ("armor", new Resist(new Resist.Pair(0.5f, DamageType.Slash))),
            ("shieldProtection", new Resist(new Resist.Pair(0.75f, DamageType.Slash))), ("shieldRoot", shield.transform));
        go.SetActive(true);
        var front = Make("Front").transform;
        front.position = new Vector3(0, 0, 3);
        var behind = Make("Behind").transform;
        behind.position = new Vector3(0, 0, -3);

        // Weapon and attacker on opposite sides count as unshielded: each hit is 10 × 2 × (1 −
        // 0.5) = 10, so the pair shows as 20.0.
        info.Damage(Slash(10, new Source { weaponTransform = front, attackerTransform = behind }));
        info.Damage(Slash(10, new Source { weaponTransform = behind, attackerTransform = front }));
        // Hits are summed into one label, which appears on the 13th step and not before.
        Engine.Step(12);
        Assert.Empty(Shown(drawer));
        Engine.Step();
        Assert.Equal(new[] { "20.0" }, Shown(drawer));
        // Weapon in front, with the attacker in front too or absent, counts as shielded: 10 × (1 −
        // 0.75) = 2.5 each, so the new label reads 5.0.
        info.Damage(Slash(10, new Source { weaponTransform = front, attackerTransform = front }));
        info.Damage(Slash(10, new Source { weaponTransform = front }));
        Engine.Step(13);
        Assert.Equal("5.0", Shown(drawer).Last());
    }

    [Fact]
    public void Melee2DHitsWithinDepthAndScalesByPixels()
    {
        var (drawer, _) = Drawer();
        var enemy = Make("Enemy2D");
        enemy.layer = 11;
        // The enemy's box spans x 4.5 to 5.5 and y −1.5 to 1.5; the point area at y = 3 misses it.
        enemy.transform.position = new Vector3(5, 0, 0);
        enemy.AddComponent<BoxCollider2D>().size = new Vector2(1, 3);
        var info = Add<DamageInfo2D>(enemy, ("armor", NoResist), ("shieldProtection", NoResist));
        enemy.SetActive(true);
        var weapon = Weapon(new Vector3(1, 0, 0));
        HitArea2D Area2D(CastType2D type, Vector2 offset) => new HitArea2D { castType = type, offset = offset, radius = 0.1f, size = Vector2.one * 0.2f, angle = 30 };
        // maxDepth 1 limits how far off the weapon's plane a collider can be hit; the enemy moved
        // to z = 2 later is out of reach.
        var area = Add<WeaponMultihitArea2D>(weapon, ("_areas", new[] { Area2D(CastType2D.Circle, Vector2.zero), Area2D(CastType2D.Box, Vector2.up), Area2D(CastType2D.Capsule, -Vector2.up), Area2D(CastType2D.Point, Vector2.up * 3) }),
            ("layer", (LayerMask)(1 << 11)), ("active", true), ("maxDepth", 1f));
        Add<DemoWeapon2D>(weapon, ("area", area), ("damage", Slash(10)), ("pixelsPerUnit", 2f));

        // The sweep to x = 4 ends short of the box, so no label follows; the next one, to x = 6,
        // passes it and shows 7.5.
        Swing(weapon, new Vector3(4, 0, 0));
        Engine.Step(12);
        Assert.Empty(Shown(drawer));
        weapon.transform.position = new Vector3(6, 0, 0);
        Engine.Step(13);
        Assert.Equal(new[] { "7.5" }, Shown(drawer));

        // At z = 2 a sweep through the enemy's x range adds no label.
        enemy.transform.position = new Vector3(5, 0, 2);
        weapon.transform.position = new Vector3(3, 0, 0);
        Engine.Step();
        weapon.transform.position = new Vector3(5, 0, 0);
        Engine.Step(13);
        Assert.Single(Shown(drawer));

        enemy.transform.position = new Vector3(5, 0, 0);
        var single = Add<WeaponHitArea2D>(weapon, ("area", Area2D(CastType2D.Circle, Vector2.zero)), ("layer", (LayerMask)(1 << 11)), ("active", true), ("maxDepth", 1f));
        // The step lets the new area take x = 5 as its start before the forced sweep.
        Engine.Step();
        var deltas = new List<float>();
        single.onHit += (hit, data) => deltas.Add(data.deltaTime);
        weapon.transform.position = new Vector3(3, 0, 0);
        // ForceUpdate sweeps from x = 5 to 3 through the enemy and reports its own 0.5 as
        // deltaTime.
        single.ForceUpdate(0.5f);
        Assert.Equal(new[] { 0.5f }, deltas);

        // A listener that disables the weapon ends its deliveries for the step.
        area.onHit += data => area.enabled = false;
        weapon.transform.position = new Vector3(6, 0, 0);
        Engine.Step();
        Assert.False(area.enabled);
    }

    [Fact]
    public void DrawerLabelsRiseFadeAndAreReused()
    {
        // Info added while no drawer exists is dropped; the drawer made below ends with a single
        // child.
        DamageInfoDrawer.AddInfo("lost", Color.red, Vector3.zero, Vector3.zero);
        var (drawer, prefab) = Drawer();
        Engine.Set(drawer, "hideTime", 0.5f);
        DamageInfoDrawer.AddInfo("12.5", Color.red, new Vector3(1, 2, 3), new Vector3(1, 2, 0));
        var label = drawer.transform.GetChild(0).GetComponent<Text>();
        Assert.NotSame(prefab, label);
        // The label is a copy of the prefab, placed at the first position given.
        Assert.Equal(("12.5", new Vector3(1, 2, 3)), (label.text, label.transform.position));
        Assert.Equal(Color.red.r, label.color.r);

        // Over 10 steps the label rises 0.2 and its alpha falls to 0.6; with hideTime 0.5 it is
        // still shown after 25 steps and hidden on the 26th.
        Engine.Step(10);
        Assert.Equal(2.2f, label.transform.position.y, 4);
        Assert.Equal(0.6f, label.color.a, 3);
        Engine.Step(15);
        Assert.True(label.gameObject.activeSelf);
        Engine.Step();
        Assert.False(label.gameObject.activeSelf);

        // A new info reuses the hidden label instead of adding a child.
        DamageInfoDrawer.AddInfo("3.0", Color.red, Vector3.zero, -Vector3.forward);
        Assert.Equal(1, drawer.transform.childCount);
        Assert.True(label.gameObject.activeSelf);
        Assert.Equal("3.0", label.text);
    }
}
