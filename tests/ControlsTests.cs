/*
 * Exercises the on-screen touch controls built by RoomScene.BuildControls. Touches are fed at
 * screen points through the test host and read back through the static GameInput. The stick, swipe
 * area and buttons are hit by position, so the fixed points below must match the built layout.
 * Each test calls Controls first, which clears saved preferences and rebuilds the whole set, and
 * touch ids stay distinct within a test so held and released fingers don't mix. The last test adds
 * a ladder and a player to show the stick and jump button steering LadderPlayer.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ControlsTests : EngineTest
{
    /// <summary>
    /// A point on the jump button, shared by the tests that press it.
    /// </summary>
    static readonly Vector2 JumpButtonPoint = new Vector2(1150f, 100f);

    /// <summary>
    /// The touch controls of the room, woken whole, with their Start run.
    /// </summary>
    static void Controls()
    {
        // Clearing PlayerPrefs keeps a setting saved by an earlier test from carrying into this
        // one.
        PlayerPrefs.DeleteAll();
        GameObject controls = new GameObject("Controls");
        // Building while inactive means Awake runs for every part only when the object is switched
        // on, with the whole hierarchy already in place; the following frame runs Start.
        controls.SetActive(false);
        RoomScene.BuildControls(controls.transform);
        controls.SetActive(true);
        Host.Frame();
    }

    [Fact]
    public void TouchesDriveTheStickRunLookAndButtons()
    {
        Controls();

        // The stick's centre is (160, 160) and its radius 120.
        Host.Touch(0, new Vector2(160f, 220f));
        Host.Frame();
        // (160, 220) is 60 above the centre, half the radius of 120, so the vertical axis reads
        // 0.5 and the horizontal 0.
        Assert.Equal(0.5f, GameInput.GetMoveAxisVertical(), 3);
        Assert.Equal(0f, GameInput.GetMoveAxisHorizontal());

        // Here the touch is 120 above the centre, the full radius, giving 1; holding the stick
        // fully starts running between 1.9 and 2.1 seconds.
        Host.Touch(0, new Vector2(160f, 280f));
        Host.Run(1.9f);
        Assert.Equal(1f, GameInput.GetMoveAxisVertical(), 3);
        Assert.False(GameInput.GetRunInput());
        Host.Run(0.2f);
        Assert.True(GameInput.GetRunInput());

        Host.Release(0);
        // After release, the axis is back to 0 and running has stopped within two frames.
        Host.Frames(2);
        Assert.Equal(0f, GameInput.GetMoveAxisVertical());
        Assert.False(GameInput.GetRunInput());

        // A swipe away from the stick turns the view by its movement times the sensitivity, once.
        Host.Touch(1, new Vector2(640f, 400f));
        Host.Frame();
        // Moving 20 right and 10 up gives rotation 10 and 5, a sensitivity of 0.5; the next frame
        // without movement reads 0.
        Host.Touch(1, new Vector2(660f, 410f));
        Host.Frame();
        Assert.True(GameInput.GetIsSwiping());
        Assert.Equal(10f, GameInput.GetRotateAxisX(), 3);
        Assert.Equal(5f, GameInput.GetRotateAxisY(), 3);
        Host.Frame();
        Assert.Equal(0f, GameInput.GetRotateAxisX());
        Host.Release(1);
        Host.Frame();
        Assert.False(GameInput.GetIsSwiping());

        // A tap on the jump button reads true once.
        Host.Touch(2, JumpButtonPoint);
        Host.Frame();
        Assert.True(GameInput.GetButtonJump());
        // The first read consumes the press, so a second read in the same frame is false.
        Assert.False(GameInput.GetButtonJump());
        Host.Release(2);
        Host.Frame();

        Host.Touch(3, new Vector2(880f, 120f));
        Host.Frame();
        // (880, 120) lies on the reload button: ReloadDown is true on the first frame of the press
        // and false on the next while it is still held.
        Assert.True(GameInput.GetReloadDown());
        Assert.True(GameInput.GetButtonReload());
        Host.Frame();
        Assert.False(GameInput.GetReloadDown());
        Host.Release(3);
        Host.Frame();
    }

    [Fact]
    public void SwipeStartingOnTheStickDoesNotTurnTheView()
    {
        Controls();
        // The touch starts at the stick's centre, so moving it 40 to the right drives the stick
        // and is not taken as a swipe.
        Host.Touch(0, new Vector2(160f, 160f));
        Host.Frame();
        Host.Touch(0, new Vector2(200f, 160f));
        Host.Frame();
        Assert.False(GameInput.GetIsSwiping());
        Assert.Equal(0f, GameInput.GetRotateAxisX());
    }

    [Fact]
    public void ControlsCanBeHiddenAndTheReloadButtonShowsTheWeapon()
    {
        Controls();
        GameInput.SetJumpButtonEnable(false);
        GameInput.SetChangeLeftButtonEnable(false);
        // GameObject.Find returns only active objects, so null for both shows that the change-left
        // button and the weapon background are hidden after the two disables.
        Assert.False(GameObject.Find("ChangeLeftButton") != null || GameObject.Find("WeapBackgroundTexture") != null);
        // A press where the hidden jump button sat reads nothing.
        Host.Touch(2, JumpButtonPoint);
        Host.Frame();
        Assert.False(GameInput.GetButtonJump());

        GameInput.SetJumpButtonEnable(true);
        Assert.NotNull(GameObject.Find("JumpButton"));

        // A weapon change sets the reload button's normal and active textures to one icon named
        // after the weapon.
        GameInput.OnPlayerWeaponChange("Deagle");
        EasyButton reload = GameObject.Find("ReloadButton").GetComponent<EasyButton>();
        Assert.Equal("Deagle icon", reload.NormalTexture.name);
        Assert.Same(reload.NormalTexture, reload.ActiveTexture);
    }

    [Fact]
    public void LadderLatchesClimbsWithTheStickAndLetsGoOnJumpOrExit()
    {
        Controls();
        GameObject camera = Make("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // A trigger box tagged Ladder spanning y = 0 to 4 at z = 2, with bottom and top markers at
        // its ends.
        GameObject ladder = Box("Ladder", new Vector3(0f, 2f, 2f), new Vector3(1f, 4f, 1f), "Ladder");
        ladder.GetComponent<Collider>().isTrigger = true;
        Ladder rungs = ladder.AddComponent<Ladder>();
        rungs.ladderBottom = Make("Bottom", new Vector3(0f, 0f, 2f));
        rungs.ladderTop = Make("Top", new Vector3(0f, 4f, 2f));
        GameObject player = Make("Player", new Vector3(0f, 1f, -3f));
        player.tag = "Player";
        player.AddComponent<LadderPlayer>();
        List<string> messages = player.AddComponent<MessageRecorder>().received;
        Host.Frame();

        // Moving 4.5 forward from z = -3 brings the player into the ladder's trigger, which sends
        // OnLadder.
        player.GetComponent<CharacterController>().Move(new Vector3(0f, 0f, 4.5f));
        Host.Frame();
        Assert.Equal(new[] { "OnLadder" }, messages);

        // Full stick up climbs climbSpeed (6) a second.
        Host.Touch(0, new Vector2(160f, 280f));
        // Starting from y = 1, 0.2 s at 6 a second climbs about 1.2, to roughly 2.2.
        Host.Run(0.2f);
        Assert.InRange(player.transform.position.y, 2f, 2.5f);

        // Pressing jump on the ladder sends OffLadder; both fingers are released before the next
        // frame.
        Host.Touch(1, JumpButtonPoint);
        Host.Frame();
        Host.Release(1);
        Host.Release(0);
        Host.Frame();
        Assert.Equal(new[] { "OnLadder", "OffLadder" }, messages);

        // Latched again, leaving the ladder's trigger lets go too.
        player.GetComponent<CharacterController>().Move(new Vector3(0f, 0f, -4.5f));
        Host.Frame();
        player.GetComponent<CharacterController>().Move(new Vector3(0f, 0f, 4.5f));
        Host.Frame();
        // Moving 5 sideways takes the latched player out of the trigger, which sends the second
        // OffLadder.
        player.GetComponent<CharacterController>().Move(new Vector3(5f, 0f, 0f));
        Host.Frame();
        Assert.Equal(new[] { "OnLadder", "OffLadder", "OnLadder", "OffLadder" }, messages);
    }
}
