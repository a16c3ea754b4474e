/*
 * Drives the AI layer through the test host's frames. It covers a Brain running goals and
 * sub-goals, the move-to-position and path goals on a rigidbody walker, and a full AIController
 * that patrols, reacts to a gunfire event and attacks a player-tagged box. Each test builds its
 * scene from scratch with the base class's Make and Box helpers. It then advances time with
 * Host.Frame, Host.Run or Host.RunUntil and reads state the goals expose, such as m_remove,
 * HasGoal and velocities. Timings are bounded rather than exact, so assertions check ranges and
 * the order of recorded calls or messages.
 */
using System.Collections.Generic;
using GalraTix;
using UnityEngine;
using Xunit;

public class AiTests : EngineTest
{
    /// <summary>
    /// Logs each lifecycle call after running the base behaviour, so the order of enter, update,
    /// exit and event names can be compared as a plain list.
    /// </summary>
    class RecordingGoal : Goal
    {
        public readonly List<string> calls = new List<string>();
        public override void OnEnter(Brain brain) { base.OnEnter(brain); calls.Add("enter"); }
        public override void Update() { base.Update(); calls.Add("update"); }
        public override void OnExit() { base.OnExit(); calls.Add("exit"); }
        public override void OnEvent(AIGenericEvent ev) { base.OnEvent(ev); calls.Add(ev.eventName); }
    }

    [Fact]
    public void BrainEntersThenUpdatesGoalsAndTheirSubGoalsAndRemovesMarkedOnes()
    {
        Brain brain = Make("Bot").AddComponent<Brain>();
        RecordingGoal goal = new RecordingGoal();
        RecordingGoal sub = new RecordingGoal();
        brain.AddGoal(goal);
        // AddGoal alone shows nothing; the goal is entered on the next frame and is not updated in
        // that same frame.
        Host.Frame();
        Assert.Equal(new[] { "enter" }, goal.calls);

        // The first frame after this updates the goal and enters the sub-goal; the second updates
        // both, giving two goal updates against one sub-goal update.
        goal.AddSubGoal(sub);
        Host.Frame();
        Host.Frame();
        Assert.Equal(new[] { "enter", "update", "update" }, goal.calls);
        Assert.Equal(new[] { "enter", "update" }, sub.calls);

        // Only entered goals hear events.
        RecordingGoal late = new RecordingGoal();
        // No frame runs after this, so the late goal has not been entered when the event arrives.
        brain.AddGoal(late);
        // The event reaches entered goals and, through them, their sub-goals.
        brain.OnEvent(new AIGenericEvent("Ping"));
        Assert.Equal("Ping", goal.calls[goal.calls.Count - 1]);
        Assert.Equal("Ping", sub.calls[sub.calls.Count - 1]);
        Assert.Empty(late.calls);

        // Removal waits for the next frame, which exits the goal and its sub-goal too.
        goal.MarkToRemove();
        Host.Frame();
        Assert.Equal("exit", goal.calls[goal.calls.Count - 1]);
        Assert.Equal("exit", sub.calls[sub.calls.Count - 1]);
        Assert.False(brain.HasGoal(goal));
        // The late goal is still held, so removing one goal leaves the others in place.
        Assert.True(brain.HasGoals());
    }

    /// <summary>
    /// Goals move the walker through its Rigidbody, and MessageRecorder keeps any messages sent to
    /// the object, such as the path goal's Jump.
    /// </summary>
    static Brain Walker(Vector3 position)
    {
        GameObject walker = Make("Walker", position);
        walker.AddComponent<Rigidbody>();
        walker.AddComponent<MessageRecorder>();
        return walker.AddComponent<Brain>();
    }

    [Fact]
    public void MoveToPositionCapsSpeedSlowsInsideTheStoppingDistanceAndArrives()
    {
        Brain brain = Walker(Vector3.zero);
        Rigidbody body = brain.GetComponent<Rigidbody>();
        // Target (10, 5, 0) with a speed cap of 4 and a stopping distance of 2, the values the
        // later assertions use.
        GoalMoveToPosition move = new GoalMoveToPosition(new Vector3(10f, 5f, 0f), 4f, 40f, 0.1f, 2f);
        brain.AddGoal(move);
        Host.Run(1f);
        // After a second the walker travels at the cap, almost wholly along x.
        Assert.Equal(4f, body.velocity.magnitude, 3);
        Assert.True(body.velocity.x > 3.9f);

        Assert.True(Host.RunUntil(() => brain.transform.position.x > 9f, 5f));
        Host.Frame();
        float distance = 10f - brain.transform.position.x;
        // Inside the stopping distance, speed is bounded by the cap scaled by distance over 2: at
        // 1 from the target it may be at most 4 * 1 / 2 + 0.1 = 2.1.
        Assert.True(body.velocity.magnitude <= 4f * distance / 2f + 0.1f);

        // The goal flags itself for removal on arrival, within 0.2 of x = 10.
        Assert.True(Host.RunUntil(() => move.m_remove, 5f));
        Assert.InRange(brain.transform.position.x, 9.8f, 10.2f);
    }

    [Fact]
    public void PathWaitsJumpsWhereAskedAndEndsAtTheLastWaypoint()
    {
        // The second waypoint is made first so the first can link to it through NextWaypoints.
        AiWaypoint second = Make("Second", new Vector3(0f, 0f, 8f)).AddComponent<AiWaypoint>();
        AiWaypoint first = Make("First", new Vector3(0f, 0f, 4f)).AddComponent<AiWaypoint>();
        first.WaitTimer = 1f;
        first.Jump = true;
        first.NextWaypoints = new[] { second };
        Brain brain = Walker(Vector3.zero);
        List<string> messages = brain.GetComponent<MessageRecorder>().received;
        GoalMoveOnPath path = new GoalMoveOnPath(first.gameObject, 4f, 40f, 0.3f, 1.5f);
        brain.AddGoal(path);

        // The first message to arrive is Jump, sent at the first waypoint (z = 4) because its Jump
        // flag is set.
        Assert.True(Host.RunUntil(() => messages.Count > 0, 5f));
        Assert.Equal(new[] { "Jump" }, messages);
        float arrived = brain.transform.position.z;
        // Half a second later, still inside the one-second wait, no new message has come and the
        // path is still running.
        Host.Run(0.5f);
        Assert.Equal(new[] { "Jump" }, messages);
        Assert.False(path.m_remove);

        Assert.True(Host.RunUntil(() => path.m_remove, 10f));
        // The walker stopped short of 4.5 for the wait, then finished past z = 7 near the last
        // waypoint, with no second Jump since only the first waypoint asks for one.
        Assert.True(arrived < 4.5f && brain.transform.position.z > 7f);
        Assert.Equal(new[] { "Jump" }, messages);
    }

    static AIController Bot(Vector3 position)
    {
        // A 1 by 2 by 1 box; the tests read the bot's Brain and Rigidbody through GetComponent.
        GameObject bot = Box("Bot", position, new Vector3(1f, 2f, 1f));
        return bot.AddComponent<AIController>();
    }

    [Fact]
    public void PatrolWalksToAFarWaypointWaitsThereAndTurnsToGunfire()
    {
        // Three waypoints lie 12 from the start and one about 2.8 away; the bot must stop at one
        // of the far ones.
        Vector3[] points = { new Vector3(12f, 0f, 0f), new Vector3(-12f, 0f, 0f), new Vector3(0f, 0f, 12f), new Vector3(2f, 0f, 2f) };
        foreach (Vector3 point in points)
        {
            Make("Waypoint", point).AddComponent<AiWaypoint>();
        }
        AIController bot = Bot(Vector3.zero);
        Host.Frames(2);
        Assert.True(bot.IsMoving());

        Assert.True(Host.RunUntil(() => !bot.IsMoving(), 10f));
        Vector3 stop = bot.transform.position;
        Assert.Contains(points, p => Vector3.Distance(p, stop) < 0.6f && p.magnitude > 10f);
        // Stopped means a velocity of exactly zero, not just a slow one.
        Assert.Equal(Vector3.zero, bot.GetComponent<Rigidbody>().velocity);

        // Gunfire 20 behind the stop along -z, sent as an OnFireRemote event carrying its
        // position.
        Vector3 gunfire = stop + new Vector3(0f, 0f, -20f);
        bot.GetComponent<Brain>().OnEvent(new AIGenericEvent("OnFireRemote", gunfire));
        Host.Run(1f);
        Assert.True(bot.IsLookingAtPoint(gunfire));
        // The bot turns in place to react; it does not walk toward the sound.
        Assert.Equal(stop, bot.transform.position);
    }

    [Fact]
    public void AttackFacesTheTargetFiresBurstsAndGivesUpWhenItIsGone()
    {
        // The waypoint gives the bot something to patrol before it sees the target.
        Make("Waypoint", new Vector3(0f, 0f, -12f)).AddComponent<AiWaypoint>();
        AIController bot = Bot(Vector3.zero);
        bot.difficulty = AIController.AiDifficulty.HARD;
        GameObject target = Box("Target", new Vector3(6f, 0f, 0f), new Vector3(1f, 2f, 1f), "Player");
        // The wall at x = 3 stands between the bot and the target at x = 6, keeping the bot on
        // patrol.
        GameObject wall = Box("Wall", new Vector3(3f, 0f, 0f), new Vector3(0.5f, 3f, 3f));
        Brain brain = bot.GetComponent<Brain>();
        Host.Frames(2);
        Assert.True(brain.HasGoal(eGoalType.PATROL));

        // Seen once the wall is gone.
        Object.Destroy(wall);
        Assert.True(Host.RunUntil(() => brain.HasGoal(eGoalType.ATTACK), 1f));
        // Within a second of the wall's removal the bot attacks, yet it is not facing the target
        // yet, so turning takes time.
        Assert.False(bot.IsLookingAtPoint(target.transform.position));

        Host.Run(0.6f);
        Assert.True(bot.IsLookingAtPoint(target.transform.position));
        // More than one bullet must exist, showing repeated shots; the first one names the bot's
        // object as shooter and deals damage.
        Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<Bullet>().Length > 1, 3f));
        Bullet bullet = Object.FindObjectsOfType<Bullet>()[0];
        Assert.Equal("Bot", bullet.shooterName);
        Assert.True(bullet.doDamage);

        Object.Destroy(target);
        Host.Frames(3);
        // Three frames after the target is destroyed, the attack goal is gone and patrol resumes.
        Assert.False(brain.HasGoal(eGoalType.ATTACK));
        Assert.True(brain.HasGoal(eGoalType.PATROL));
    }
}
