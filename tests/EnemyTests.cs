/*
 * Checks, through the example's Level, how the gangster and robot scripts patrol, shoot, take
 * damage, die and trigger the win. xUnit builds a new instance for each test, so the level field
 * gives each test a fresh scene, but the kill counters stay static. Each test plays frames with
 * Level.Play, delivers hits with Level.Hit, and then reads animator states, positions, bullet
 * clones, health fill and the counters.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Both enemies on the example's level. Static counts carry over between tests.
public class EnemyTests
{
    static readonly Vector3 far = new Vector3(100, 0, 0), near = new Vector3(20, 0, 0);
    readonly Level level = new Level();

    GameObject[] Enemies => new[] { level.Gangster, level.Robot };

    static string State(GameObject enemy) => enemy.GetComponent<Animator>().state;

    /// <summary>
    /// Each Bullet_5 takes 0.26, so four hits drive health from 1 to -0.04, which is clamped to 0.
    /// </summary>
    static void Kill(GameObject enemy)
    {
        for (int hit = 0; hit < 4; hit++)
        {
            Level.Hit(enemy, "Bullet_5");
        }
    }

    [Fact]
    public void Patrols_while_the_player_is_far_off()
    {
        level.Play("", far, 1);
        Assert.All(Enemies, e => Assert.Equal("walk", State(e)));
        // Four frames at 0.5 each take both enemies from x 0 toward their first waypoint at x 5.
        Assert.All(Enemies, e => Assert.Equal(2, e.transform.position.x));
    }

    [Fact]
    public void Stops_and_shoots_in_range_at_once_then_once_a_second()
    {
        // One frame is enough for the first shot to be fired.
        level.Play("", near, 0.25f);
        foreach (var enemy in Enemies)
        {
            var spawn = GameObject.Find(enemy.name + " spawn point").transform.position;
            var bullet = Level.Bullets(enemy).Single();
            Assert.Equal("shoot", State(enemy));
            // Comparing the ToString forms rounds to one decimal, which hides float error.
            Assert.Equal(spawn.ToString(), bullet.transform.position.ToString());
            // For the gangster, whose spawn point is at the origin, this is (20, 0, 0): speed 20
            // toward the player.
            Assert.Equal(((near - spawn).normalized * 20).ToString(), bullet.velocity.ToString());
            Assert.Equal((near - enemy.transform.position).normalized.ToString(), enemy.transform.forward.ToString());
        }
        var stops = Enemies.Select(e => e.transform.position).ToArray();
        level.Play("", near, 0.75f);
        // The first shot came at 0.25 s and the clock now stands at 1.0 s, so no second bullet
        // yet; one more frame at 1.25 s brings the second.
        Assert.All(Enemies, e => Assert.Single(Level.Bullets(e)));
        level.Play("", near, 0.25f);
        Assert.All(Enemies, e => Assert.Equal(2, Level.Bullets(e).Length));
        Assert.Equal(stops, Enemies.Select(e => e.transform.position));
    }

    [Fact]
    public void Keeps_its_last_state_under_one_unit()
    {
        level.Play("", near, 0.25f);
        foreach (var enemy in Enemies)
        {
            var fired = Level.Bullets(enemy).Length;
            // The player stands 0.5 from the enemy, still in range, yet over two seconds the state
            // stays "shoot" and no further bullets appear.
            level.Play("", enemy.transform.position + new Vector3(0.5f, 0, 0), 2);
            Assert.Equal("shoot", State(enemy));
            Assert.Equal(fired, Level.Bullets(enemy).Length);
        }
    }

    [Fact]
    public void Hits_take_their_damage_within_zero_to_one()
    {
        // One frame first, so the scripts' Awake and Start run before any hit arrives.
        level.Play("", far, 0.25f);
        foreach (var enemy in Enemies)
        {
            // Expected fill after each hit in turn, for example Bullet_2 taking 0.12 from 0.9 to
            // leave 0.78; the kick ends at 0 through the clamp.
            foreach (var (tag, left) in new[] { ("Bullet_1", 0.9f), ("Bullet_2", 0.78f), ("Bullet_3", 0.61f), ("Bullet_4", 0.41f), ("Bullet_5", 0.15f), ("PlayerPunch", 0.05f), ("PlayerKick", 0) })
            {
                Level.Hit(enemy, tag);
                Assert.Equal(left, enemy.GetComponent<Image>().fillAmount, 3);
                Assert.Equal("big_hit_to_head", State(enemy));
            }
        }
    }

    [Fact]
    public void Dies_once_and_counts_the_kill_two_seconds_later()
    {
        // Baselines are taken because the static counts carry over from other tests.
        int killed = EnemyNew.killed, gangsters = TotalEnemies.TotalGangster, robots = TotalEnemies.TotalRobots;
        level.Play("", far, 0.25f);
        Assert.All(Enemies, Kill);
        // The kill landed at 0.25 s and the clock is now at 2.0 s, so the count is not yet due.
        level.Play("", far, 1.75f);
        foreach (var enemy in Enemies)
        {
            Level.Hit(enemy, "PlayerKick");
            Assert.Equal("death", State(enemy));
            Assert.False(enemy.GetComponent<MapMarker>().isActive);
            Assert.True(enemy.GetComponent<hoMove>().paused);
        }
        Assert.Equal(killed, EnemyNew.killed);
        level.Play("", far, 3);
        // Plus two rather than four: the extra kicks on dead enemies did not count again.
        Assert.Equal(killed + 2, EnemyNew.killed);
        Assert.Equal(gangsters + 1, TotalEnemies.TotalGangster);
        Assert.Equal(robots + 1, TotalEnemies.TotalRobots);
        Assert.False(level.Robot.GetComponent<EnemyNew>().enabled);
    }

    [Fact]
    public void Wins_at_the_last_kill_and_not_before()
    {
        // The reset is needed because CheckWin compares the shared static count with EnemyCount 2.
        EnemyNew.killed = 0;
        level.Play("", far, 0.25f);
        Kill(level.Gangster);
        level.Play("", far, 3);
        Assert.False(level.WinPanel.activeSelf);
        Kill(level.Robot);
        level.Play("", far, 3);
        Assert.True(level.WinPanel.activeSelf);
    }
}
