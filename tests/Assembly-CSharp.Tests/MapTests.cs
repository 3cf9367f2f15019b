/*
 * Builds a map scene around a player driven by PlayerMoveMapController and checks walking, the
 * saved position, the Tab level panel and the single input manager, then interaction spots that
 * open a wall on E and show one of three event panels, never the same one in a later run, and a
 * boss door that loads "Boss Arena". MapScene makes the input manager and the player, AddSpot adds
 * a spot over three inactive panels, and Use brings the player into a spot, taps E and waits for
 * the panel. Engine.Reset starts a new run but keeps PlayerPrefs, which is how saved state reaches
 * the next scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests : EngineTest
{
    private GameObject player, levelPanel;
    private PlayerMoveMapController map;
    private Rigidbody2D body;
    private Animator animator;

    /// <summary>The map scene's input manager and player, active and started.</summary>
    private void MapScene()
    {
        Actions();
        levelPanel = Make("LevelUpPanel");
        player = Make("Player");
        // A spot reacts only to a tagged object with a Rigidbody2D: the tagged body-less one and
        // the untagged one with a body bring up no prompt.
        player.tag = "Player";
        Add<BoxCollider2D>(player);
        body = Add<Rigidbody2D>(player);
        animator = Add<Animator>(player);
        // At speed 3, fifty steps holding D move the player 3 units to the right.
        map = Add<PlayerMoveMapController>(player, ("speed", 3f), ("rig", body), ("spriteRenderer", Add<SpriteRenderer>(player)),
            ("playerAnimator", animator), ("levelUP", levelPanel), ("cursorController", Add<CursorController>(player)));
        player.SetActive(true);
        Engine.Step();
    }

    [Fact]
    public void PlayerMovesSavesItsPlaceAndTogglesTheLevelPanel()
    {
        MapScene();
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        Engine.Press("<Keyboard>/d");
        Engine.Step(50);
        Engine.Release("<Keyboard>/d");
        Engine.Step();
        Assert.Equal(3, player.transform.position.x, 3);

        Engine.Press("<Keyboard>/w");
        Engine.Press("<Keyboard>/d");
        Engine.Step(2);
        // W and D together give a velocity of 3 / √2 ≈ 2.1213 on each axis, and the animator gets
        // the unit direction, 0.7071 per axis.
        float diagonal = 3 / (float)System.Math.Sqrt(2);
        Assert.Equal(diagonal, body.linearVelocity.x, 4);
        Assert.Equal(diagonal, body.linearVelocity.y, 4);
        Assert.Equal(0.7071f, animator.GetFloat("X"), 3);
        Assert.Equal(0.7071f, animator.GetFloat("Y"), 3);

        // With canMove off, the body keeps its last velocity while the animator's Y still follows
        // the keys and drops to 0.
        map.canMove = false;
        Engine.Release("<Keyboard>/w");
        Engine.Step(2);
        Assert.Equal(diagonal, body.linearVelocity.y, 4);
        Assert.Equal(0, animator.GetFloat("Y"));
        Engine.Release("<Keyboard>/d");
        Engine.Step();

        // The x position is saved under PlayerPosX and the whole position comes back in the next
        // run.
        var saved = player.transform.position;
        Assert.Equal(saved.x, PlayerPrefs.GetFloat("PlayerPosX"));
        Engine.Reset();
        MapScene();
        Assert.Equal(saved, player.transform.position);

        Tap("<Keyboard>/tab");
        Assert.True(levelPanel.activeSelf);
        // A further frame leaves the panel open; only a fresh Tab closes it.
        Engine.Step();
        Assert.True(levelPanel.activeSelf);
        Tap("<Keyboard>/tab");
        Assert.False(levelPanel.activeSelf);

        // A second PlayerActionManager leaves the first as Instance, and Tab still works.
        var first = PlayerActionManager.Instance;
        Actions();
        Engine.Step();
        Assert.Same(first, PlayerActionManager.Instance);
        Tap("<Keyboard>/tab");
        Assert.True(levelPanel.activeSelf);
    }

    private class Spot
    {
        public MonoBehaviour action;
        public RandomElement random;
        public GameObject prompt, events;
        public BoxCollider2D wall, area;
        /// <summary>
        /// Action_1 names its shown-event field arrayEvent_1, the others arrayEvent; the field is
        /// looked up as public.
        /// </summary>
        public GameObject Shown => (GameObject)action.GetType().GetField(action is Action_1 ? "arrayEvent_1" : "arrayEvent").GetValue(action);
    }

    /// <summary>A spot of type T over three event panels; Action_1 names its fields with a "_1".</summary>
    private Spot SpotScene<T>() where T : MonoBehaviour
    {
        MapScene();
        return AddSpot<T>();
    }

    private Spot AddSpot<T>() where T : MonoBehaviour
    {
        var spot = new Spot { events = Make("Events") };
        // The three panels start inactive under Events; their names A, B and C are what the later
        // runs compare.
        foreach (var name in new[] { "A", "B", "C" }) Make(name, spot.events).SetActive(false);
        var go = Make("Spot");
        spot.prompt = Make("Prompt", go);
        spot.wall = Add<BoxCollider2D>(Make("Wall", go));
        spot.area = Add<BoxCollider2D>(Make("Action", go));
        spot.random = Add<RandomElement>(go, ("messageParent", spot.events.transform));
        // Only the prompt, RandomElement and controller fields carry the "_1" suffix on Action_1;
        // wall and action never do.
        string suffix = typeof(T) == typeof(Action_1) ? "_1" : "";
        spot.action = Add<T>(go, ("uiInteractTextMap" + suffix, spot.prompt), ("events" + suffix, spot.random),
            ("playerMoveMapController" + suffix, map), ("wall", spot.wall.transform), ("action", spot.area.transform));
        spot.events.SetActive(true);
        go.SetActive(true);
        Engine.Step();
        return spot;
    }

    private static void Use(Spot spot, GameObject visitor)
    {
        // SendMessage calls the trigger handler directly, so no physics contact is needed; half a
        // second after E the chosen panel is up.
        spot.action.gameObject.SendMessage("OnTriggerEnter2D", visitor.GetComponent<Collider2D>());
        Engine.Step();
        Tap("<Keyboard>/e");
        Seconds(0.5f);
    }

    [Fact]
    public void Action2SpotOpensItsWallAndShowsEachEventOnce() => SpotOpensItsWallAndShowsEachEventOnce<Action_2, Action_1>("Action_2");

    [Fact]
    public void Action1SpotOpensItsWallAndShowsEachEventOnce() => SpotOpensItsWallAndShowsEachEventOnce<Action_1, Action_2>("Action_1");

    /// <summary>Uses a spot of type T, then a spot of type TLater whose lock must hold.</summary>
    private void SpotOpensItsWallAndShowsEachEventOnce<T, TLater>(string key) where T : MonoBehaviour where TLater : MonoBehaviour
    {
        var spot = SpotScene<T>();
        var untagged = Make("Rock");
        Add<BoxCollider2D>(untagged);
        Add<Rigidbody2D>(untagged);
        var bodiless = Make("Ghost");
        bodiless.tag = "Player";
        Add<BoxCollider2D>(bodiless);
        untagged.SetActive(true);
        bodiless.SetActive(true);
        foreach (var visitor in new[] { untagged, bodiless })
        {
            spot.action.gameObject.SendMessage("OnTriggerEnter2D", visitor.GetComponent<Collider2D>());
            Engine.Step();
            Assert.False(spot.prompt.activeSelf);
        }

        spot.action.gameObject.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
        Engine.Step();
        Assert.True(spot.prompt.activeSelf);
        // Leaving hides the prompt at once, without a step.
        spot.action.gameObject.SendMessage("OnTriggerExit2D", player.GetComponent<Collider2D>());
        Assert.False(spot.prompt.activeSelf);

        // Seeding fixes which of the three panels the first use picks.
        Random.InitState(3);
        spot.action.gameObject.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
        Engine.Step();
        Tap("<Keyboard>/e");
        // E hides the prompt, turns off both colliders and marks both as used in PlayerPrefs under
        // keys ending in the spot's type name; no panel is shown yet.
        Assert.False(spot.prompt.activeSelf);
        Assert.False(spot.wall.enabled || spot.area.enabled);
        Assert.Equal("use", PlayerPrefs.GetString("WallCollider_" + key));
        Assert.Equal("use", PlayerPrefs.GetString("ActionCollider_" + key));
        Assert.Null(spot.Shown);
        Seconds(0.5f);
        // Half a second later one panel is shown and taken out of the RandomElement's list,
        // leaving two.
        var first = spot.Shown;
        Assert.True(first.activeSelf);
        Assert.DoesNotContain(first, spot.random.messageArray);
        Assert.Equal(2, spot.random.messageArray.Count);
        // While that panel is active the player can't move; hiding it gives movement back by the
        // next step.
        Engine.Step();
        Assert.False(map.canMove);
        first.SetActive(false);
        Engine.Step();
        Assert.True(map.canMove);

        Engine.Reset();
        spot = SpotScene<T>();
        // In a new run the colliders stay off and the list holds only the panels not yet shown;
        // after a second use, the third run has one left.
        Assert.False(spot.wall.enabled || spot.area.enabled);
        Assert.Equal(new[] { "A", "B", "C" }.Where(n => n != first.name), spot.random.messageArray.Select(e => e.name));
        Use(spot, player);
        string second = spot.Shown.name;

        Engine.Reset();
        spot = SpotScene<T>();
        Assert.Equal(new[] { "A", "B", "C" }.Where(n => n != first.name && n != second), spot.random.messageArray.Select(e => e.name));

        // Two spots used one after the other, in either order of their creation: while the later
        // one's event shows, D does not move the player; once it is hidden, D does.
        foreach (var laterCreatedFirst in new[] { false, true })
        {
            Engine.Reset();
            // Prefs are cleared so both spots start unused.
            PlayerPrefs.DeleteAll();
            MapScene();
            // With ??= the later spot is made either before or after the earlier one, as the loop
            // asks.
            var later = laterCreatedFirst ? AddSpot<TLater>() : null;
            var earlier = AddSpot<T>();
            later ??= AddSpot<TLater>();
            Use(earlier, player);
            earlier.Shown.SetActive(false);
            Use(later, player);
            float x = player.transform.position.x;
            Engine.Press("<Keyboard>/d");
            Engine.Step(10);
            // D has no effect while the later spot's panel is up.
            Assert.Equal(x, player.transform.position.x);
            later.Shown.SetActive(false);
            Engine.Step(10);
            Assert.True(player.transform.position.x > x);
            Engine.Release("<Keyboard>/d");
        }
    }

    [Fact]
    public void BossDoorLoadsTheArenaHalfASecondAfterE()
    {
        MapScene();
        var door = Make("BossDoor");
        var prompt = Make("Prompt", door);
        Add<Action_16>(door, ("uiInteractTextMap", prompt));
        door.SetActive(true);
        Engine.Step();

        // The scene is still unloaded 0.46 s after E and is "Boss Arena" by 0.52 s, so the load
        // comes at half a second.
        door.SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
        Engine.Step();
        Assert.True(prompt.activeSelf);
        Tap("<Keyboard>/e");
        Assert.False(prompt.activeSelf);
        Seconds(0.46f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Seconds(0.06f);
        Assert.Equal("Boss Arena", SceneManager.GetActiveScene().name);
    }
}
