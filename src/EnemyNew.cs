/*
 * Runs a robot enemy: it follows its path until the player is within 30 units, then halts, faces
 * the player and fires on a one-second cooldown. Collisions with tagged bullets and player punch
 * or kick triggers lower the health image's fill, and Update starts death once that fill reaches
 * zero. The static killed counter is shared across every instance and is also raised by
 * EnemyGangster; after counting, the robot disables its own script.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyNew : MonoBehaviour
{
    /// <summary>
    /// Static, so one total covers all enemies that add to it, not just this instance.
    /// </summary>
    public static int killed = 0;
    bool isDead;
    float dist;
    Animator enemyanimator;
    public float Speed = 0.3f;
    public UnityEngine.UI.Image EnemyHealth;
    public GameObject player;
    hoMove hm;
    public GameObject Bullet;
    public GameObject SpawnPoint;
    /// <summary>
    /// Zero at start, so the robot shoots on its first frame in range.
    /// </summary>
    private float shootTime;
    float punchtime;
    public GameObject bulletref;
    int bulletspeed = 20;

    // Use this for initialization
    void Start()
    {
        isDead = false;
        enemyanimator = GetComponent<Animator>();
        hm = GetComponent<hoMove>();
    }

    // Update is called once per frame
    void Update()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        dist = Vector3.Distance(this.transform.position, player.transform.position);
        // Under 1 unit no branch runs, so a robot paused while engaging stays paused.
        if (dist >= 1 && dist <= 30)
        {
            if (!isDead)
            {
                // The firing point turns toward the object named "bulletref", found by name each
                // frame.
                SpawnPoint.transform.LookAt(GameObject.Find("bulletref").transform);
                hm.Pause();
                transform.LookAt(player.transform);   
                // Counting down only here means the cooldown stops while the player is out of
                // range.
                shootTime -= Time.deltaTime;
                if (shootTime <= 0)
                {
                    ShootPlayer();

                }

            }
        }
        else if (EnemyHealth.fillAmount > 0 && !isDead && dist>30)
        {
            enemyanimator.Play("walk");
            hm.Resume();
        }
        // isDead is set before the coroutine starts, so one death sequence runs per robot even
        // though this check repeats every frame.
        if (EnemyHealth.fillAmount <= 0 && !isDead)
        {
            isDead = true;
            enemyanimator.Play("death");
            this.GetComponent<MapMarker>().isActive = false;
            hm.Pause();
            Debug.Log("In DEAD Condition >>>>" );
            StartCoroutine(death());
        }
    }

    /// <summary>
    /// Damage per tag rises from 0.1 for Bullet_1 to 0.26 for Bullet_5; a full bar of 1 takes ten
    /// Bullet_1 hits but four Bullet_5 hits.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Bullet_1")
        {
            EnemyHealth.fillAmount -= 0.1f;
            if (EnemyHealth.fillAmount > 0)
            {
                // Skipped once the fill is zero so the death animation is not overridden.
                enemyanimator.Play("big_hit_to_head");
            }
        }

        if (col.gameObject.tag == "Bullet_2")
        {
            EnemyHealth.fillAmount -= 0.12f;
            if (EnemyHealth.fillAmount > 0)
            {
                enemyanimator.Play("big_hit_to_head");
            }
        }
        if (col.gameObject.tag == "Bullet_3")
        {
            EnemyHealth.fillAmount -= 0.17f;
            if (EnemyHealth.fillAmount > 0)
            {
                enemyanimator.Play("big_hit_to_head");
            }
        }
        if (col.gameObject.tag == "Bullet_4")
        {
            EnemyHealth.fillAmount -= 0.2f;
            if (EnemyHealth.fillAmount > 0)
            {
                enemyanimator.Play("big_hit_to_head");
            }
        }
        if (col.gameObject.tag == "Bullet_5")
        {
            EnemyHealth.fillAmount -= 0.26f;
            if (EnemyHealth.fillAmount > 0)
            {
                enemyanimator.Play("big_hit_to_head");

            }
        }

    }
    /// <summary>
    /// Melee hits use triggers rather than collisions and remove 0.1 each.
    /// </summary>
    void OnTriggerEnter(Collider coli)
    {
        if (coli.gameObject.tag == "PlayerPunch" || coli.gameObject.tag == "PlayerKick")
        {
            EnemyHealth.fillAmount -= 0.1f;
            if (EnemyHealth.fillAmount > 0)
            {
                enemyanimator.Play("big_hit_to_head");
            }
        }


    }
    /// <summary>
    /// Waits two seconds, counts the kill and the robot total, checks for a win, then disables this
    /// script so Update stops.
    /// </summary>
    IEnumerator death()
    {
        yield return new WaitForSeconds(2);
        killed++;
        TotalEnemies.TotalRobots += 1;
        GamePlayController.Instance.CheckWin();
        this.GetComponent<EnemyNew>().enabled = false;
    }

    void ShootPlayer()
     {
        enemyanimator.Play("shoot");
        var BulletClone = Instantiate(Bullet, SpawnPoint.transform.position, SpawnPoint.transform.rotation);
        BulletClone.GetComponent<Rigidbody>().velocity = BulletClone.transform.forward * bulletspeed;
        // One second must pass in range before the next shot.
        shootTime = 1;
    }
}
