// The start: plays one singleplayer round as a player would on the engine stand-in (the pause menu,
// Join, the round running out, the restart) and prints what the screen showed and what the bots did.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Prints everything the last frame put on screen except textures, after the game time to one
    /// decimal.
    /// </summary>
    static void Show(string moment)
    {
        Console.WriteLine();
        Console.WriteLine("== " + moment + " (game time " + Time.time.ToString("F1") + " s): " +
                          string.Join(" | ", Host.Drawn.Where(d => d.Kind != "Texture").Select(d => d.ToString())));
    }

    static void ShowBots(RoomScene scene)
    {
        foreach (AIController bot in scene.bots)
        {
            GalraTix.Brain brain = bot.GetComponent<GalraTix.Brain>();
            // ATTACK is checked before PATROL, so a bot holding both goals shows as attacking, and
            // one with neither shows as idle.
            string goal = brain.HasGoal(GalraTix.eGoalType.ATTACK) ? "attacking" : brain.HasGoal(GalraTix.eGoalType.PATROL) ? "patrolling" : "idle";
            Console.WriteLine("   " + bot.name + " at " + bot.transform.position + ", " + goal + (bot.IsMoving() ? ", walking" : ", standing"));
        }
        // Live bullets are grouped by shooterName into one "count by name" entry per shooter; the
        // list stays empty when none fly.
        Console.WriteLine("   bullets in flight: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Bullet>().GroupBy(b => b.shooterName).Select(g => g.Count() + " by " + g.Key)));
    }

    public static void Main(string[] args)
    {
        // The first argument picks the game mode; without one it is TDM.
        string gameMode = args.Length > 0 ? args[0] : "TDM";
        Host.Reset();
        RoomScene scene = RoomScene.Build(gameMode, 20);

        // Show reports what a frame drew, so one frame runs before the pause menu can appear.
        Host.Frame();
        Show("Pause menu");

        // The Join button acts on the click when it is drawn in the next frame.
        Host.Click("Join");
        Host.Frame();
        GameManager.Player me = scene.gameManager.myPlayer;
        Show("Joined " + me.teamName + ", spawned at " + me.shooter.transform.position);

        // Four reports, one after each 5 seconds of running; second only counts the passes.
        for (int second = 5; second <= 20; second += 5)
        {
            Host.Run(5f);
            Show("Round");
            ShowBots(scene);
        }

        // Waits until text ending in Restarting is on screen.
        Host.RunUntil(() => Host.Drawn.Any(d => d.Text.EndsWith("Restarting")), 5f);
        Show("Round ended");

        Host.Run(5.5f);
        Show("Restarted");
        Console.WriteLine("   players: " + string.Join(", ", scene.gameManager.players.Select(p => p.name + " (" + p.teamName + ") " + p.kills + "/" + p.deaths)));
    }
}
