/*
 * Aims and fires an enemy arm at the closest player-tagged object. On each tick the arm casts a
 * ray toward that object, up to sightRange, against m_WhatCanSee. Only when the first hit is
 * tagged Player does it set playerInRange, rotate the arm and fire, provided a bullet is loaded
 * and the body is visible. playerInRange feeds the body's vanish timer. Shooting and JustSpawned
 * space out the shots by shootPause seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CowboyMonkArm : MonoBehaviour
{
    [SerializeField]
    public Objects objects;

    public int rotationOffset;
    public float shootPause =3;
    /// <summary>
    /// Kept between ticks and replaced only when FindClosestEnemy finds a nearer object.
    /// </summary>
    [HideInInspector]
    public GameObject closest;
    
    
    public int sightRange;
    [Header("Sounds")]
    public string weaponShootSound = "EnemyShot";

    AudioManager audioManager;
    public bool playSound;
    [SerializeField]
    private LayerMask m_WhatCanSee;
    [HideInInspector]
    public bool bulletLoaded;
    float barrelAimZ;
    [System.Serializable]
    public class Objects
    {
        public GameObject BulletPrefab;
        public Transform barrelStart;
        public Transform barrelEnd;
        public Animator m_Anim;
        public Transform sightLine;
        public CowboyMonkAi cowMonk;
    }
    [HideInInspector]
    public bool playerInRange;

    void Start()
    {
        // The arm starts unloaded, so the first shot waits for JustSpawned's shootPause delay.
        bulletLoaded = false;
        audioManager = AudioManager.instance;
        StartCoroutine("JustSpawned");
    }
    private void FixedUpdate()
    {
        FindClosestEnemy();
        if (closest != null)
        {
            Vector3 vectorLeftOrRight = closest.transform.position - objects.sightLine.position;
            // The ray stops at the first collider in the mask, so a wall standing before the
            // player makes the hit non-Player and clears playerInRange.
            RaycastHit2D hit = Physics2D.Raycast(objects.sightLine.position,
                vectorLeftOrRight, sightRange, m_WhatCanSee);
            Debug.DrawRay(objects.barrelStart.position,
                closest.transform.position - objects.barrelStart.position, Color.green);
            Vector3 pointToLook = closest.transform.position - objects.barrelStart.position;
            pointToLook.Normalize();
            barrelAimZ = Mathf.Atan2(pointToLook.y, pointToLook.x) * Mathf.Rad2Deg;
            vectorLeftOrRight.Normalize();
            // An x of exactly 0 counts as facing right.
            if (vectorLeftOrRight.x >= 0)
            {
                objects.m_Anim.SetBool("FacingLeft", false);

            }
            if (vectorLeftOrRight.x < 0)
            {
                objects.m_Anim.SetBool("FacingLeft", true);

            }
            if (hit)
            {
                if (hit.transform.CompareTag("Player"))
                {
                    playerInRange = true;
                    if (vectorLeftOrRight.x >= 0)
                    {
                        transform.rotation = Quaternion.Euler(0, 0, barrelAimZ + rotationOffset);
                    }
                    if (vectorLeftOrRight.x < 0)
                    {
                        // Facing left, the arm is flipped 180° about X and the angle negated so
                        // the mirrored sprite still points at the target.
                        transform.rotation = Quaternion.Euler(180, 0, -barrelAimZ + rotationOffset);
                    }
                    if (bulletLoaded)
                    {
                        if (objects.cowMonk.visible == true)
                        {
                            StartCoroutine("Shooting");
                        }
                    }
                }
                else
                {
                    playerInRange = false;
                }
            }
            else
            {
                playerInRange = false;
            }
        }
        else
        {
            playerInRange = false;
        }
    }
    /// <summary>
    /// Compares squared distances, which ranks targets the same way as true distances. Example:
    /// players 3 and 4 units away compare as 9 and 16.
    /// </summary>
    GameObject FindClosestEnemy()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Player");
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }
        return closest;
    }
    private IEnumerator Shooting()
    {
        // The bullet is turned to the raw aim angle, without rotationOffset, so it follows the aim
        // line whichever way the arm faces.
        Instantiate(objects.BulletPrefab, objects.barrelEnd.transform.position,
            Quaternion.Euler(0, 0, barrelAimZ));
        if (playSound)
        {
            audioManager.PlaySound(weaponShootSound);
        }
        // This runs before the first yield, so the next FixedUpdate already sees the arm unloaded.
        bulletLoaded = false;
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }
    private IEnumerator JustSpawned()
    {
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }

}
