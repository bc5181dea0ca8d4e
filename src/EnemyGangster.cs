/*
 * Drives a gangster enemy that walks its path until the player comes within 30 units, then stops,
 * turns toward the player and fires a bullet about once a second. Bullet collisions and player
 * punch or kick triggers drain the health bar's fill amount, and Update watches that fill to start
 * death once. The death coroutine adds to the kill counter shared with EnemyNew and to the
 * gangster total, then asks the game controller to check for a win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyGangster : MonoBehaviour
{
    /// <summary>
    /// Latches true when health empties, so death runs once and engagement stops.
    /// </summary>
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
    /// Seconds until the next shot; starting at 0 means the first in-range frame fires at once.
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
        // Between 1 and 30 units the enemy engages; beyond 30 it resumes its path; under 1 neither
        // branch runs, so movement stays as last set.
        if (dist >= 1 && dist <= 30)
        {
            if (!isDead)
            {
                // The muzzle aims at the scene object named "bulletref", so shots follow that
                // object rather than the body's facing.
                SpawnPoint.transform.LookAt(GameObject.Find("bulletref").transform);
                hm.Pause();
                transform.LookAt(player.transform);
                // The cooldown only counts down while in range and alive, so leaving range freezes
                // the remaining time.
                shootTime -= Time.deltaTime;
                if (shootTime <= 0)
                {
                    ShootPlayer();

                }
                
            }
        }
        else if (EnemyHealth.fillAmount > 0 && !isDead && dist > 30)
        {
            enemyanimator.Play("walk");
            hm.Resume();
        }
        // Checked every frame whatever the distance; setting isDead first keeps the coroutine from
        // starting twice.
        if (EnemyHealth.fillAmount <= 0 && !isDead)
        {
            isDead = true;
            enemyanimator.Play("death");
            this.GetComponent<MapMarker>().isActive = false;
            hm.Pause();

            Debug.Log("In DEAD Condition >>>>");
            StartCoroutine(death());
        }
    }

    /// <summary>
    /// Each bullet tag subtracts its own amount; from a full bar of 1, Bullet_5 leaves 0.74, 0.48,
    /// 0.22, then 0 because fillAmount clamps to 0..1. The hit reaction plays only above zero,
    /// leaving the death animation to Update.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Bullet_1")
        {
            EnemyHealth.fillAmount -= 0.1f;
            if (EnemyHealth.fillAmount > 0)
            {
                enemyanimator.Play("big_hit_to_head");
            }
        }

        if (col.gameObject.tag == "Bullet_2")
        {

            print("bullet_2");
            EnemyHealth.fillAmount -= 0.12f;
            if (EnemyHealth.fillAmount > 0)
            {
                enemyanimator.Play("big_hit_to_head");
            }
        }
        if (col.gameObject.tag == "Bullet_3")
        {

            print("bullet_3");
            EnemyHealth.fillAmount -= 0.17f;
            if (EnemyHealth.fillAmount > 0)
            {
                enemyanimator.Play("big_hit_to_head");
            }
        }
        if (col.gameObject.tag == "Bullet_4")
        {

            print("bullet_4");
            EnemyHealth.fillAmount -= 0.2f;
            if (EnemyHealth.fillAmount > 0)
            {
                enemyanimator.Play("big_hit_to_head");
            }
        }
        if (col.gameObject.tag == "Bullet_5")
        {

            print("bullet_5");
            EnemyHealth.fillAmount -= 0.26f;
            if (EnemyHealth.fillAmount > 0)
            {
                enemyanimator.Play("big_hit_to_head");

            }
        }

    }
    /// <summary>
    /// Punches and kicks cost the same 0.1 as Bullet_1.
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
    /// The two-second wait lets the death animation play before the kill is counted.
    /// </summary>
    IEnumerator death()
    {
        yield return new WaitForSeconds(2);
        EnemyNew.killed++;
        TotalEnemies.TotalGangster += 1;
        GamePlayController.Instance.CheckWin();
    }

    void ShootPlayer()
    {

        enemyanimator.Play("shoot");
        // The bullet starts at the muzzle's pose and moves along its forward axis at 20 units per
        // second, then the one-second cooldown restarts.
        var BulletClone = Instantiate(Bullet, SpawnPoint.transform.position, SpawnPoint.transform.rotation);
        BulletClone.GetComponent<Rigidbody>().velocity = BulletClone.transform.forward * bulletspeed;
        shootTime = 1;
    }
}
