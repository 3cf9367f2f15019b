/*
 * Places an enemy and a tagged player on a line and steps the enemy controller, or calls its
 * animator states by hand. The checks cover chase speed and turning, attack timing, idle-to-patrol
 * timing, facing and death by damage.
 */
using UnityEngine;
using UnityEngine.AI;
using ZALNOMEX.MeleeSystem;
using Xunit;

public class EnemyTests : EngineTest
{
    private GameObject player, enemy;
    private Rigidbody body;
    private Animator anim;

    private void Scene(Vector3 playerAt)
    {
        player = Make("Player");
        player.tag = "Player";
        player.transform.position = playerAt;
        enemy = Make("Enemy");
        body = enemy.AddComponent<Rigidbody>();
        anim = enemy.AddComponent<Animator>();
        Add<EnemyController>(enemy, ("player", player.transform));
        player.SetActive(true);
        enemy.SetActive(true);
    }

    [Fact]
    public void EnemyChasesAttacksAfterCooldownAndIdles()
    {
        Scene(new Vector3(8, 0, 0));
        Engine.Step();
        // With the player 8 away along +x, one frame gives velocity 1 toward it and turns the
        // enemy only 17–19° of the 90° needed. Nine more frames reach speed 5 and turn it past
        // 80°.
        Assert.Equal(new Vector3(1, 0, 0), body.linearVelocity);
        Assert.True(anim.GetBool("isMoving"));
        Assert.InRange(enemy.transform.eulerAngles.y, 17, 19);
        Engine.Step(9);
        Assert.Equal(5, body.linearVelocity.magnitude, 4);
        Assert.True(enemy.transform.eulerAngles.y > 80);

        // At distance 1 the enemy stands still. Attack stays off for 90 frames and comes on in the
        // 91st, with the body still stopped.
        enemy.transform.position = new Vector3(7, 0, 0);
        body.linearVelocity = Vector3.zero;
        Engine.Step(20);
        Assert.Equal(Vector3.zero, body.linearVelocity);
        Engine.Step(70);
        Assert.False(anim.GetBool("Attack"));
        Engine.Step();
        Assert.True(anim.GetBool("Attack"));
        Assert.Equal(Vector3.zero, body.linearVelocity);

        // At distance 4 the enemy waits 0.9 s and is chasing again by 1.02 s.
        enemy.transform.position = new Vector3(4, 0, 0);
        Seconds(0.9f);
        Assert.Equal(Vector3.zero, body.linearVelocity);
        Seconds(0.12f);
        Assert.True(body.linearVelocity.x > 0);

        // At distance 40 the enemy stops and isMoving clears.
        player.transform.position = new Vector3(40, 0, 0);
        Engine.Step();
        Assert.Equal(Vector3.zero, body.linearVelocity);
        Assert.False(anim.GetBool("isMoving"));
    }

    [Fact]
    public void IdleStatePatrolsAfterFiveSecondsAndChasesWithinTen()
    {
        Scene(new Vector3(20, 0, 0));
        var idle = new IdlleBehaviour();
        // At 0.02 s per update, 245 updates are 4.9 s and 255 are 5.1 s, either side of five. With
        // the player at 20 there is no chase; at 9, inside 10, the next update sets isChasing.
        idle.OnStateEnter(anim, default, 0);
        for (int i = 0; i < 245; i++) idle.OnStateUpdate(anim, default, 0);
        Assert.False(anim.GetBool("IsPatrolling"));
        for (int i = 0; i < 10; i++) idle.OnStateUpdate(anim, default, 0);
        Assert.True(anim.GetBool("IsPatrolling"));
        Assert.False(anim.GetBool("isChasing"));
        player.transform.position = new Vector3(9, 0, 0);
        idle.OnStateUpdate(anim, default, 0);
        Assert.True(anim.GetBool("isChasing"));
    }

    [Fact]
    public void AttackStateFacesThePlayerAndStopsBeyondReach()
    {
        Scene(new Vector3(1, 0, 1));
        var attack = new Attack();
        anim.SetBool("isAttacking", true);
        attack.OnStateEnter(anim, default, 0);
        attack.OnStateUpdate(anim, default, 0);
        // A player at (1, 0, 1) lies at yaw 45. Moved to (0, 0, -2), it lies at yaw 180 and 2
        // away, so isAttacking clears.
        Assert.Equal(45, enemy.transform.eulerAngles.y, 3);
        Assert.True(anim.GetBool("isAttacking"));
        player.transform.position = new Vector3(0, 0, -2);
        attack.OnStateUpdate(anim, default, 0);
        Assert.Equal(180, enemy.transform.eulerAngles.y, 3);
        Assert.False(anim.GetBool("isAttacking"));
    }

    [Fact]
    public void EnemyBleedsAndDiesAtZero()
    {
        var go = Make("Enemy");
        var blood = go.AddComponent<ParticleSystem>();
        var death = go.AddComponent<EnemyDeathController>();
        var health = Add<EnemyHealth>(go, ("enemyDeathController", death), ("blood", blood));
        var parts = new Behaviour[] { health, go.AddComponent<Animator>(), go.AddComponent<DamageInfo>(), go.AddComponent<NavMeshAgent>() };
        var capsule = go.AddComponent<CapsuleCollider>();
        go.SetActive(true);

        // 5 slash plus 3 crush leave 7 health and start the blood. An instant 7 takes the rest and
        // disables health, animator, damage info, agent and capsule.
        health.Damage(new Damage(null, new Damage.Pair(5, DamageType.Slash), new Damage.Pair(3, DamageType.Crush)));
        Assert.Equal(7, health.enemyHealth);
        Assert.True(blood.isPlaying);
        Assert.All(parts, p => Assert.True(p.enabled));
        health.Damage(new Damage(null, new Damage.Pair(7, DamageType.Instant)));
        Assert.All(parts, p => Assert.False(p.enabled));
        Assert.False(capsule.enabled);
    }
}
