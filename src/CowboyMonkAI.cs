/*
 * Runs an enemy body that vanishes and reappears above the closest player, on one side or the
 * other at random. FixedUpdate starts Disappearing once visibleTime has passed while the arm
 * reports a player in range. The coroutine hides the body, waits, moves it, shows it, waits again
 * and only then marks it visible. The visible flag is what lets the arm fire.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CowboyMonkAi : MonoBehaviour
{
    [SerializeField]
    public Objects objects;
    public int visibleTime =6;
    public float vanishingSpeed =1f;
    public int distanceFromPlayer = 10;
    public int distanceAbovePlayer= 20;
    [HideInInspector]
    public bool visible;
    [System.Serializable]
    public class Objects
    {
        public Rigidbody2D rb;
        public Animator m_Anim;
        public CowboyMonkArm monkArm;
    }
    float nextInvisibleTime;

    void Start()
    {
        nextInvisibleTime = Time.time+visibleTime;
        objects.m_Anim.SetBool("Visible", true);
    }
    void FixedUpdate()
    {
        if (Time.time >= nextInvisibleTime && objects.monkArm.playerInRange)
        {
            StartCoroutine("Disappearing");
        }
    }
    private IEnumerator Disappearing()
    {
        // The timer is pushed forward at once so FixedUpdate does not start another coroutine
        // during the vanish.
        nextInvisibleTime = Time.time + visibleTime;
        visible = false;
        objects.m_Anim.SetBool("Visible", false);
        // The integer Range excludes its upper bound, so this returns 0 or 1. Example: with a
        // player at (5, 0) and the default offsets, the body moves to (15, 20) or (-5, 20).
        int leftOrRight = Random.Range(0, 2);
        yield return new WaitForSeconds(vanishingSpeed);
        
        if (leftOrRight == 0)
        {
            transform.position = objects.monkArm.closest.transform.position + new Vector3(distanceFromPlayer, distanceAbovePlayer, 0f);
        } else
        {
            transform.position = objects.monkArm.closest.transform.position + new Vector3(-distanceFromPlayer, distanceAbovePlayer, 0f);
        }
        objects.m_Anim.SetBool("Visible", true);
        yield return new WaitForSeconds(vanishingSpeed);
        visible = true;
        nextInvisibleTime = Time.time + visibleTime;
    }
}
