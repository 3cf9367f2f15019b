/*
 * Builds a dungeon of ground, camera and a wired player, then drives it with simulated keys and
 * mouse and with collision and trigger messages sent by hand. The checks cover movement, climbing,
 * health, damage display, hazards, doors and sounds. Engine.Reset and PlayerPrefs.DeleteAll come
 * before any repeated setup, because the player's HP is static and is reloaded from PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DungeonTests : EngineTest
{
    private GameObject player, cameraObject, deathImg, pointImg;
    private PlayerMoveController move;
    private PlayerHealth health;
    private Rigidbody body;
    private CapsuleCollider capsule;
    private BoxCollider ground;
    private Animator anim;
    private Image hpBar;

    /// <summary>The dungeon's input manager, main camera (turned to +x), ground on layer 8 and the player standing on it.</summary>
    private void Dungeon()
    {
        Actions();
        cameraObject = Make("Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        // The camera stands 1.6 up, pitched 20° and turned to yaw 90, so the player's forward
        // input moves along +x.
        cameraObject.transform.position = new Vector3(0, 1.6f, 0);
        cameraObject.transform.rotation = Quaternion.Euler(20, 90, 0);
        var floor = Make("Ground");
        floor.layer = 8;
        ground = floor.AddComponent<BoxCollider>();
        // A 100 × 1 × 100 box centred 0.5 down puts the ground's top face at y = 0, where the
        // player starts.
        ground.size = new Vector3(100, 1, 100);
        ground.center = new Vector3(0, -0.5f, 0);

        player = Make("Player");
        player.tag = "Player";
        var hud = Make("Hud", player);
        deathImg = Make("DeathImage", hud);
        pointImg = Make("Pointer", hud);
        move = player.AddComponent<PlayerMoveController>();
        body = player.GetComponent<Rigidbody>();
        capsule = player.AddComponent<CapsuleCollider>();
        // These are the standing capsule values, height 1.6 and centre 0.59, which the crouch
        // checks compare against.
        capsule.height = 1.6f;
        capsule.center = new Vector3(0, 0.59f, 0);
        anim = player.AddComponent<Animator>();
        var speed = player.GetComponent<PlayerActionSpeedController>();
        var cursor = player.GetComponent<CursorController>();
        Engine.Set(speed, "moveController", move);
        move.anim = anim;
        // Acceleration 100 and maxSpeed 50 give the speed figures asserted later. Only layer 8,
        // the ground's, counts as footing.
        Engine.Set(move, "acceleration", 100f);
        Engine.Set(move, "maxSpeed", 50f);
        Engine.Set(move, "jumpForceIddle", 5f);
        Engine.Set(move, "jumpForceRun", 8f);
        Engine.Set(move, "groundLayer", (LayerMask)(1 << 8));
        Engine.Set(move, "smoothAnim", 10f);
        Engine.Set(move, "rig", body);
        Engine.Set(move, "colliderPlayer", capsule);
        Engine.Set(move, "groundTarget", Make("Feet", player).transform);
        Engine.Set(move, "speedController", speed);
        Engine.Set(move, "cursorController", cursor);
        // The death controller sits on the hud and swaps deathImg for pointImg. Health receives it
        // and the move controller so it can end play at zero HP.
        var death = Add<PlayerDeathController>(hud, ("deathImg", deathImg), ("pointImg", pointImg), ("cursorController", cursor));
        hpBar = Add<Image>(Make("HP", hud));
        health = Add<PlayerHealth>(player, ("playerHPImage", hpBar), ("deathController", death), ("player", move));
        foreach (var go in new[] { cameraObject, floor, player }) go.SetActive(true);
        Engine.Step(2);
    }

    [Fact]
    public void PlayerAcceleratesRunsCrouchesJumpsAndAttacks()
    {
        Dungeon();
        Assert.True(move.isGround);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // The body takes the camera's yaw of 90 but not its 20° pitch.
        Assert.Equal(0, body.rotation.eulerAngles.x, 3);
        Assert.Equal(90, body.rotation.eulerAngles.y, 3);

        Engine.Press("<Keyboard>/w");
        Engine.Step(10);
        // Speed climbs by 100 × 0.02 = 2 per frame and reaches 20 after ten frames. The velocity
        // along +x still reflects 18, one frame's gain behind, times 0.02.
        Assert.Equal(20, move.speed, 3);
        Assert.Equal(18 * 0.02f, body.linearVelocity.x, 4);
        Assert.Equal(0, body.linearVelocity.z, 4);
        Seconds(1);
        // Within the next second speed caps at maxSpeed 50, which is 50 × 0.02 = 1 per frame.
        Assert.Equal(50, move.speed);
        Assert.Equal(1, body.linearVelocity.x, 4);

        Engine.Press("<Keyboard>/leftShift");
        Engine.Step(2);
        // Holding left shift raises that 1.0 to 1.85 and sets isRun.
        Assert.Equal(1.85f, body.linearVelocity.x, 4);
        Assert.True(anim.GetBool("isRun"));
        // With the ground collider off, nothing on layer 8 is underfoot. The player becomes
        // airborne and horizontal velocity drops to 0.5.
        ground.enabled = false;
        Engine.Step(3);
        Assert.False(move.isGround);
        Assert.Equal(0.5f, body.linearVelocity.x, 4);
        ground.enabled = true;
        Engine.Release("<Keyboard>/leftShift");
        Engine.Step(2);
        Assert.False(anim.GetBool("isRun"));

        Tap("<Keyboard>/space");
        // With w still held, the jump uses jumpForceRun, 8.
        Assert.Equal(8, body.linearVelocity.y, 4);
        Engine.Release("<Keyboard>/w");
        body.linearVelocity = Vector3.zero;
        player.transform.position = Vector3.zero;
        // Four seconds without input let speed fall below 50, and the standing jump then uses
        // jumpForceIddle, 5.
        Seconds(4);
        Tap("<Keyboard>/space");
        Assert.True(move.speed < 50);
        Assert.Equal(5, body.linearVelocity.y, 4);
        body.linearVelocity = Vector3.zero;
        player.transform.position = Vector3.zero;
        Engine.Step(2);

        float cameraY = cameraObject.transform.position.y;
        // Crouching shrinks the capsule to height 0.59 with centre 0.47 and lowers the camera by
        // 0.35. A second tap restores all three.
        Tap("<Keyboard>/c");
        Assert.True(move.isCrouch && anim.GetBool("isCrouch"));
        Assert.Equal((0.59f, 0.47f), (capsule.height, capsule.center.y));
        Assert.Equal(cameraY - 0.35f, cameraObject.transform.position.y, 4);
        Tap("<Keyboard>/c");
        Assert.False(move.isCrouch || anim.GetBool("isCrouch"));
        Assert.Equal((1.6f, 0.59f), (capsule.height, capsule.center.y));
        Assert.Equal(cameraY, cameraObject.transform.position.y, 4);

        Tap("<Mouse>/leftButton");
        Assert.True(anim.GetBool("isAttack"));
        Assert.InRange(anim.GetFloat("Rand"), 1, 3);
    }

    [Fact]
    public void LadderClimbsAtItsSpeedHoldsAndLetsGo()
    {
        Dungeon();
        var ladderObject = Make("Ladder");
        var ladder = Add<LadderMoveController>(ladderObject, ("speedLadder", 2f));
        ladderObject.SetActive(true);
        Engine.Step();
        // This player Collision is sent by hand as OnCollisionStay and OnCollisionExit.
        var touch = new Collision(player);

        Engine.Press("<Keyboard>/w");
        Engine.Step();
        // While w is held, contact sets isLadder, turns gravity off and drives the body straight
        // up at speedLadder, 2.
        ladderObject.SendMessage("OnCollisionStay", touch);
        Assert.True(ladder.isLadder);
        Assert.False(body.useGravity);
        Assert.Equal(new Vector3(0, 2, 0), body.linearVelocity);

        Engine.Release("<Keyboard>/w");
        body.linearVelocity = Vector3.zero;
        move.speed = 0;
        Engine.Step(2);
        // With no input and speed 0, the contact no longer counts as climbing.
        ladderObject.SendMessage("OnCollisionStay", touch);
        Assert.False(ladder.isLadder);

        player.transform.position = new Vector3(0, 5, 0);
        body.linearVelocity = new Vector3(0, 3, 0);
        Engine.Step();
        // Another contact with no input zeroes the upward velocity of 3, holding the player at
        // height 5. Leaving the ladder then restores gravity.
        ladderObject.SendMessage("OnCollisionStay", touch);
        Assert.Equal(Vector3.zero, body.linearVelocity);

        ladderObject.SendMessage("OnCollisionExit", touch);
        Assert.True(body.useGravity);
        Assert.False(ladder.isLadder);
    }

    [Fact]
    public void HealthLoadsClampsSavesAndDiesAtZero()
    {
        // HP saved as 60 is read at setup and shown as 60 / 100 = 0.6 of the bar.
        PlayerPrefs.SetFloat("HP", 60);
        Dungeon();
        Assert.Equal(0.6f, hpBar.fillAmount, 4);
        // playerHP is static, so both the engine and the saved HP are cleared before the scene is
        // rebuilt. HP then defaults to 100.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Dungeon();
        Assert.Equal(100, PlayerHealth.playerHP);
        Assert.Equal(1, hpBar.fillAmount);
        Assert.True(pointImg.activeSelf && !deathImg.activeSelf);

        // Negative damage is ignored. EventDamage lowers HP without setting isDamage, while spike
        // and weapon hits set it. 100 − 10 − 35 − 15 = 40, shown as 0.4 and saved.
        health.EventDamage(-50);
        Assert.Equal(100, PlayerHealth.playerHP);
        health.EventDamage(10);
        Assert.False(health.isDamage);
        health.SpikeDamage(35);
        Assert.True(health.isDamage);
        health.isDamage = false;
        health.WeaponDamage(15);
        Assert.True(health.isDamage);
        Assert.Equal(40, PlayerHealth.playerHP);
        Assert.Equal(0.4f, hpBar.fillAmount, 4);
        Assert.Equal(40, PlayerPrefs.GetFloat("HP"));

        // A hit of 500 clamps HP at 0 without saving, so 40 stays stored. Death swaps the hud
        // images, shows and unlocks the cursor, disables movement and sets isDeath.
        health.SpikeDamage(500);
        Assert.Equal(0, PlayerHealth.playerHP);
        Assert.Equal(40, PlayerPrefs.GetFloat("HP"));
        Assert.True(deathImg.activeSelf && !pointImg.activeSelf);
        Assert.True(Cursor.visible && Cursor.lockState == CursorLockMode.None);
        Assert.False(move.enabled);
        Assert.True(anim.GetBool("isDeath"));
    }

    [Fact]
    public void DamagePanelShowsForItsCooldown()
    {
        Dungeon();
        var panels = new[] { Make("Blood1"), Make("Blood2") };
        var ui = Make("DamageUI");
        Add<DamageUIController>(ui, ("coolDown", 1f), ("playerHealth", health), ("damagePanel", panels));
        ui.SetActive(true);
        Engine.Step();

        health.SpikeDamage(10);
        Engine.Step(2);
        // Each hit shows exactly one of the two panels.
        Assert.Single(panels, p => p.activeSelf);
        health.SpikeDamage(10);
        // 0.9 s after the second hit, the panel and isDamage still hold. By 1.02 s the 1 s
        // cooldown has passed and both clear.
        Seconds(0.9f);
        Assert.Single(panels, p => p.activeSelf);
        Assert.True(health.isDamage);
        Seconds(0.12f);
        Assert.DoesNotContain(panels, p => p.activeSelf);
        Assert.False(health.isDamage);
    }

    [Fact]
    public void TrapsAndWeaponHurtOnlyALivePlayerAfterTheirCooldown()
    {
        // Each row gives a hazard, the message it reacts to, its damage and its cooldown in
        // seconds. Every row starts from a fresh scene at 100 HP.
        var hazards = new (System.Type type, string message, float damage, float coolDown)[]
        {
            (typeof(SpikesTrap), "OnTriggerStay", 35, 2), (typeof(DungeonTrap), "OnTriggerEnter", 21, 1.3f), (typeof(Weapon), "OnTriggerEnter", 15, 1),
        };
        foreach (var (type, message, damage, coolDown) in hazards)
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            Dungeon();
            var hazard = Make(type.Name);
            hazard.AddComponent(type);
            var rock = Make("Rock");
            Add<Rigidbody>(rock);
            var rockCollider = Add<BoxCollider>(rock);
            hazard.SetActive(true);
            rock.SetActive(true);
            Engine.Step();

            // The rock's collider has a rigidbody but is not the player's, so only the capsule's
            // message hurts: spikes take HP from 100 to 65.
            hazard.SendMessage(message, rockCollider);
            hazard.SendMessage(message, capsule);
            Assert.Equal(100 - damage, PlayerHealth.playerHP);
            // A hit straight away, or at cooldown − 0.1 s, is blocked. At 0.02 s past the cooldown
            // the second hit lands, taking spikes from 65 to 30.
            hazard.SendMessage(message, capsule);
            Seconds(coolDown - 0.1f);
            hazard.SendMessage(message, capsule);
            Assert.Equal(100 - damage, PlayerHealth.playerHP);
            Seconds(0.12f);
            hazard.SendMessage(message, capsule);
            Assert.Equal(100 - 2 * damage, PlayerHealth.playerHP);

            Seconds(coolDown + 0.1f);
            // After a full cooldown, a hit on a player already at 0 HP changes nothing.
            PlayerHealth.playerHP = 0;
            hazard.SendMessage(message, capsule);
            Assert.Equal(0, PlayerHealth.playerHP);
        }
    }

    [Fact]
    public void KeyInTheLockFreesTheDoor()
    {
        Dungeon();
        var lockObject = Make("Lock");
        var door = Make("Door");
        var doorBody = door.AddComponent<Rigidbody>();
        doorBody.isKinematic = true;
        var key = Make("Key");
        Add<Rigidbody>(key);
        var keyCollider = Add<BoxCollider>(key);
        var prompt = Make("Prompt", lockObject);
        // nameKey matches the key object's name, so the key's collider shows the prompt and the
        // player's capsule does not.
        Add<TriggerKey>(lockObject, ("door", door), ("nameKey", "Key"), ("key", key), ("interactTextKey", prompt));
        foreach (var go in new[] { lockObject, door, key }) go.SetActive(true);
        Engine.Step();

        lockObject.SendMessage("OnTriggerStay", capsule);
        Engine.Step();
        Assert.False(prompt.activeSelf);
        lockObject.SendMessage("OnTriggerStay", keyCollider);
        Engine.Step();
        Assert.True(prompt.activeSelf);
        Assert.True(doorBody.isKinematic);
        // Pressing e with the key in the lock makes the door non-kinematic, so physics can move
        // it, and hides the key. The key leaving the trigger then hides the prompt.
        Tap("<Keyboard>/e");
        Assert.False(doorBody.isKinematic);
        Assert.False(key.activeSelf);
        lockObject.SendMessage("OnTriggerExit", keyCollider);
        Engine.Step();
        Assert.False(prompt.activeSelf);
    }

    [Fact]
    public void TransitDoorUnderTheMouseFadesAndPlaysItsSound()
    {
        Dungeon();
        cameraObject.transform.position = Vector3.zero;
        cameraObject.transform.rotation = Quaternion.identity;
        var transitDoor = Make("TransitDoor");
        transitDoor.layer = 9;
        transitDoor.tag = "Transit";
        transitDoor.transform.position = new Vector3(0, 0, 5);
        Add<BoxCollider>(transitDoor);
        var wall = Make("Wall");
        wall.layer = 9;
        wall.transform.position = new Vector3(3, 0, 5);
        Add<BoxCollider>(wall);
        var torch = Make("Torch");
        torch.transform.position = new Vector3(0, 0, 2);
        Add<BoxCollider>(torch);
        var trigger = Make("Trigger");
        var prompt = Make("Prompt", trigger);
        var fade = Make("Fade", trigger);
        trigger.AddComponent<AudioSource>();
        var clip = new AudioClip();
        var sounds = Add<Sounds>(trigger, ("sounds", new[] { clip }));
        Add<TriggerTransitToMap>(trigger, ("transitLayer", (LayerMask)(1 << 9)), ("interactTextTransit", prompt),
            ("transitAnimateFading", fade), ("sound", sounds));
        foreach (var go in new[] { transitDoor, wall, torch, trigger }) go.SetActive(true);
        Engine.Step();
        Assert.False(prompt.activeSelf || fade.activeSelf);

        // The camera sits at the origin facing +z, and the mouse is at the centre of the stub's
        // 1920 × 1080 screen. The torch at z = 2 is nearer but outside transitLayer, so the door
        // at z = 5, on layer 9 and tagged Transit, is the one under the mouse. Its sound plays one
        // clip at a pitch from 1 to 2.
        Engine.mousePosition = new Vector3(960, 540, 0);
        trigger.SendMessage("OnTriggerStay", capsule);
        Engine.Step();
        Assert.True(prompt.activeSelf);
        Tap("<Keyboard>/e");
        Assert.True(fade.activeSelf);
        var played = Engine.Played.Single();
        Assert.Same(clip, played.clip);
        Assert.InRange(played.pitch, 1, 2);

        // Mouse x 1521 aims off the door, toward the untagged wall on the same layer, so the
        // prompt and fade both turn off.
        Engine.mousePosition = new Vector3(1521, 540, 0);
        trigger.SendMessage("OnTriggerStay", capsule);
        Engine.Step();
        Assert.False(prompt.activeSelf || fade.activeSelf);
    }

    [Fact]
    public void FootstepsPlayTheirClips()
    {
        var go = Make("Feet");
        var source = go.AddComponent<AudioSource>();
        var clips = new[] { new AudioClip(), new AudioClip() };
        var steps = Add<PlayerSoundsController>(go, ("sounds", clips));
        go.SetActive(true);

        // WalkSound plays the first clip at a pitch from 1 to 1.1. RunSound plays the second clip
        // at exactly 1 on the object's AudioSource.
        steps.WalkSound();
        steps.RunSound();
        Assert.Equal(2, Engine.Played.Count);
        Assert.Same(clips[0], Engine.Played[0].clip);
        Assert.InRange(Engine.Played[0].pitch, 1, 1.1f);
        Assert.Equal((source, clips[1], 1f), Engine.Played[1]);
    }
}
