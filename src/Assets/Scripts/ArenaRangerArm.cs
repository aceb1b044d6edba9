/*
 * Aims a ranger's arm at the nearest player and fires when the sight ray reaches that player, with
 * a reload delay between shots. Each physics step it also writes the facing into
 * ArenaGroundRangerAi.direction and turns that script's patrolMode off while a player is in sight
 * and on otherwise. Firing is gated by bulletLoaded, which JustSpawned and Shooting set after
 * shootPause seconds, so the first shot also waits that long after spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaRangerArm : MonoBehaviour
{
    /// <summary>
    /// Degrees added to the computed aim angle.
    /// </summary>
    public int rotationOffset;

    [HideInInspector]
    public GameObject closest;

    public Transform sightLine;
    public int sightRange;

    [SerializeField] 
    LayerMask m_WhatCanSee;    
        
    /// <summary>
    /// Seconds between shots, and before the first shot after spawn.
    /// </summary>
    public int shootPause = 3;
    [HideInInspector] public bool bulletLoaded;
    public GameObject BulletPrefab;
    public Transform barrelStart;
    public Transform barrelEnd;        

    public Animator m_Anim;
    public ArenaGroundRangerAi arenaGAi;

//sound
    AudioManager audioManager;
    [Header("Sounds")]
    public string weaponShootSound = "EnemyShot";        

        void Start()
        {
            bulletLoaded = false;
            audioManager = AudioManager.instance;
            // Started by name, so the string must match the coroutine method's name.
            StartCoroutine("JustSpawned");
        }

   private void FixedUpdate()
    {
        // With no players, closest keeps its previous value; nothing below runs while it is still
        // null.
        FindClosestEnemy();

      if(closest != null)
      {

        RaycastHit2D hitInfo= Physics2D.Raycast(sightLine.position, (closest.transform.position - sightLine.position), sightRange, m_WhatCanSee);
                
        Debug.DrawRay(barrelStart.position, closest.transform.position - barrelStart.position, Color.green);

        // The aim angle is measured from barrelStart, while facing and the sight ray use
        // sightLine.
        Vector3 direction = closest.transform.position - barrelStart.position;
        direction.Normalize();

        float angle = Mathf.Atan2(direction.y,direction.x) * Mathf.Rad2Deg;

        //which direction do we have e
        Vector3 directionAnim = closest.transform.position - sightLine.position;
        directionAnim.Normalize();
        
        // Facing uses the sign of x toward the target, with exactly 0 counting as right; the same
        // value sets ArenaGroundRangerAi's patrol direction.
        if(directionAnim.x >= 0) 
        {
            m_Anim.SetInteger("Direction", 1);
            arenaGAi.direction = 1;
        }

        if(directionAnim.x < 0)
        {
           m_Anim.SetInteger("Direction", -1);
            arenaGAi.direction = -1;
        }

            if(hitInfo)
            {
                 if(hitInfo.transform.GetComponent<Collider2D>().CompareTag("Player"))
                 {
                    if(directionAnim.x >= 0)
                    {
                        transform.rotation = Quaternion.Euler(0, 0, angle + rotationOffset);
                    }
                    if(directionAnim.x < 0) 
                    {
                        // Aiming left flips the arm 180 degrees about x and negates the angle,
                        // which still points it along the aim line but mirrored, so rotationOffset
                        // acts in the opposite sense on this side.
                        transform.rotation = Quaternion.Euler(180, 0, -angle + rotationOffset);
                    }

                    // Shooting clears bulletLoaded before its first yield, so only one Shooting
                    // runs per reload.
                    if(bulletLoaded)StartCoroutine("Shooting");

                    arenaGAi.patrolMode = false;
                 
                 }
                 else
                 {
                     // Any other case, a ray blocked by a non-player or nothing within sightRange,
                     // returns the ranger to patrol.
                     arenaGAi.patrolMode = true;
                 }
            }
            if(!hitInfo)
            {
                 arenaGAi.patrolMode = true;
            }
      }
    }

    /// <summary>
    /// Same squared-distance search as the other arena enemies; closest is kept when no player
    /// exists.
    /// </summary>
    GameObject FindClosestEnemy() {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Player");
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos) {
            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance) {
                closest = go;
                distance = curDistance;
            }
        }
        return closest;
    }

    /// <summary>
    /// Spawns a bullet at barrelEnd with barrelEnd's rotation, plays the shot sound through
    /// AudioManager, then stays unloaded for shootPause seconds.
    /// </summary>
    IEnumerator Shooting()
    {
        Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation);

        audioManager.PlaySound(weaponShootSound);
        
        //wait time here

        bulletLoaded = false;

        yield return new WaitForSeconds (shootPause);

        bulletLoaded = true;
    }
    IEnumerator JustSpawned()
    {
        //wait time here

        yield return new WaitForSeconds (shootPause);

        bulletLoaded = true;
    }
}
