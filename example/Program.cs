// The start: does the engine's part for one level (builds the scene, plays frames, sends the player's
// hits) so that the real scripts run on the engine stand-in, and prints what they do.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static System.Console;

var level = new Level();
// Two seconds are eight frames of 0.25 s, with a report after the fourth and eighth.
level.Play("The player is far off", new Vector3(100, 0, 0), 2);
level.Play("The player comes within range", new Vector3(20, 0, 0), 3);
// Each tag string is split on spaces and its hits land in order, one report per hit: five hits on
// the gangster, seven on the robot.
foreach (var (enemy, tags) in new[] { (level.Gangster, "Bullet_5 Bullet_5 Bullet_5 Bullet_4 PlayerPunch"), (level.Robot, "Bullet_1 Bullet_2 Bullet_3 Bullet_4 Bullet_5 PlayerKick PlayerPunch") })
{
    foreach (var tag in tags.Split(' '))
    {
        Level.Hit(enemy, tag);
        WriteLine($"{tag} hits {Level.Report(enemy)}");
    }
}
level.Play("Both are down", new Vector3(20, 0, 0), 3);
WriteLine($"Kills: {EnemyNew.killed}, gangsters {TotalEnemies.TotalGangster}, robots {TotalEnemies.TotalRobots}; won: {level.WinPanel.activeSelf}");

public class Level
{
    public GameObject Player, Aim, WinPanel, Gangster, Robot;

    public Level()
    {
        // Scripts added below get no Awake or Start until the first Engine.Frame, so nothing is
        // wired up at the end of this constructor.
        Engine.Clear();
        // The "Player" tag lets GameObject.FindGameObjectWithTag("Player") find this object, as
        // long as it stays active.
        Player = new GameObject("player") { tag = "Player" };
        Aim = new GameObject("bulletref");
        WinPanel = new GameObject("win panel");
        // The panel starts hidden; its activeSelf is what the example and the tests read as a win.
        WinPanel.SetActive(false);
        var controller = new GameObject("controller").AddComponent<GamePlayController>();
        // Two, matching the two enemies built below; CheckWin compares EnemyNew.killed with it.
        controller.EnemyCount = 2;
        controller.WinPanel = WinPanel;
        Gangster = Enemy<EnemyGangster>("gangster", new Vector3(0, 0, 0));
        Robot = Enemy<EnemyNew>("robot", new Vector3(0, 0, 10));
    }

    static GameObject Enemy<T>(string name, Vector3 position) where T : MonoBehaviour, new()
    {
        var enemy = new GameObject(name);
        enemy.transform.position = position;
        enemy.AddComponent<Animator>();
        enemy.AddComponent<MapMarker>();
        // The patrol goes +5 on x, then +5 on z, then back to the start; at speed 2 and 0.25 s
        // frames each frame covers 0.5, so x is 2 after one second.
        enemy.AddComponent<hoMove>().waypoints = new[] { position + new Vector3(5, 0, 0), position + new Vector3(5, 0, 5), position };
        // The template carries a Rigidbody so that each Instantiate clone gets one; it keeps its
        // own name, so Bullets counts only the "(Clone)" copies.
        var bullet = new GameObject(name + " bullet");
        bullet.AddComponent<Rigidbody>();
        // T is known only as a MonoBehaviour, so EnemyHealth, SpawnPoint and Bullet are bound by
        // name at run time; a script type lacking any of them throws RuntimeBinderException here.
        dynamic script = enemy.AddComponent<T>();
        script.EnemyHealth = enemy.AddComponent<Image>();
        script.SpawnPoint = new GameObject(name + " spawn point");
        // The spawn point is a separate object, so it stays at the start position while the enemy
        // patrols away.
        script.SpawnPoint.transform.position = position;
        script.Bullet = bullet;
        return enemy;
    }

    // Puts the player, and "bulletref" with it, there and plays frames of a quarter second.
    public void Play(string what, Vector3 player, float seconds)
    {
        Player.transform.position = Aim.transform.position = player;
        WriteLine($"-- {what}: the player at {player}");
        // The frame count is seconds * 4 compared as a float: 0.25 gives 1 frame, 0.75 gives 3,
        // and 0.3 still gives 1.
        for (int frame = 1; frame <= seconds * 4; frame++)
        {
            Engine.Frame(0.25f);
            // A report is printed only on whole seconds, so plays shorter than one second print
            // only their heading.
            if (frame % 4 == 0)
            {
                WriteLine($"{frame / 4}s: {Report(Gangster)}\n    {Report(Robot)}");
            }
        }
    }

    // Bullets collide and punches and kicks trigger, as the engine's physics would send them.
    public static void Hit(GameObject enemy, string tag)
    {
        var hit = new GameObject(tag) { tag = tag };
        if (tag.StartsWith("Bullet"))
        {
            // Tags beginning with "Bullet" arrive as a Collision; any other tag, such as
            // "PlayerKick", arrives as a Collider trigger whose object carries the tag.
            enemy.SendMessage("OnCollisionEnter", new Collision { gameObject = hit });
        }
        else
        {
            enemy.SendMessage("OnTriggerEnter", hit.AddComponent<Collider>());
        }
    }

    /// <summary>
    /// The lookup is by name, so every clone of this enemy's bullet counts, and so does any object
    /// that happens to share that name.
    /// </summary>
    public static Rigidbody[] Bullets(GameObject enemy) =>
        Object.FindObjectsOfType<Rigidbody>().Where(b => b.gameObject.name == enemy.name + " bullet(Clone)").ToArray();

    public static string Report(GameObject enemy)
    {
        var bullets = Bullets(enemy);
        // The velocity shown is that of the newest clone; when none has been fired, ?. leaves that
        // part empty.
        return $"{enemy.name} plays {enemy.GetComponent<Animator>().state} at {enemy.transform.position}, paused {enemy.GetComponent<hoMove>().paused}, " +
            $"health {enemy.GetComponent<Image>().fillAmount:0.00}, marker {enemy.GetComponent<MapMarker>().isActive}, {bullets.Length} bullets fired " +
            $"at {bullets.LastOrDefault()?.velocity}";
    }
}
