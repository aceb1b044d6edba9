/*
 * Aims a 2D cannon at the nearest object tagged Player on every physics step and fires on a
 * cooldown. Start leaves it unloaded and runs JustSpawned, which loads it after shootPause
 * seconds. FixedUpdate turns the cannon toward its target and, while loaded and enemyCarriage
 * reports the player in the arena, runs Shooting. Shooting spawns a bullet and muzzle flash, plays
 * the shot sound and unloads, then reloads after shootPause. bulletLoaded is the flag shared by
 * all three steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cannon : MonoBehaviour
{
    /// <summary>
    /// Degrees added to the aim angle. The int overload of Random.Range includes lowEnd but
    /// excludes highEnd, so -10 and 10 give -10 to 9.
    /// </summary>
    private int rotationOffset;
    public GameObject closest;
    public int highEnd;
    public int lowEnd;

    public GameObject BulletPrefab;
    public Transform MuzzleFlashPrefab;
    public int shootPause = 3;

    public Transform barrelEnd;

    [Header("Sounds")]
    AudioManager audioManager;
    public string weaponShootSound = "DefaultShot";
    
    public EnemyCarriage enemyCarriage;

    [HideInInspector]
    public bool bulletLoaded;
    // Start is called before the first frame update
    void Start()
    {
        bulletLoaded = false;
        audioManager = AudioManager.instance;
        StartCoroutine("JustSpawned");
        // JustSpawned draws this again before the first shot.
        rotationOffset = Random.Range(lowEnd, highEnd);
    }

    private void FixedUpdate()
    {
        FindClosestEnemy();
        if (closest != null)
        {
            Vector3 dir = closest.transform.position - transform.position;
            dir.Normalize();
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Atan2 gives the angle from the +x axis, so a target straight above, with dir (0,1),
            // gives 90 degrees before the offset is added.
            transform.rotation = Quaternion.Euler(0f, 0f, angle + rotationOffset);
            if (bulletLoaded == true)
            {
                if (enemyCarriage.playerInArena == true)
                {
                    // Coroutines are started here by name, so the string must match the method
                    // name exactly.
                    StartCoroutine("Shooting");
                }
            }
        }
    }

    GameObject FindClosestEnemy()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Player");
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        // Squared distances are compared, which keeps the same order as real distances. If no
        // object has the tag, closest keeps its previous value.
        foreach(GameObject go in gos)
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

    IEnumerator Shooting()
    {
        GameObject newThing = Instantiate(BulletPrefab, barrelEnd.transform.position, barrelEnd.transform.rotation);
        Transform MuzzleFlash = Instantiate(MuzzleFlashPrefab, barrelEnd.position, barrelEnd.rotation);
        MuzzleFlash.parent = barrelEnd;
        audioManager.PlaySound(weaponShootSound);
        // Cleared before the yield, so FixedUpdate sees an unloaded cannon on its next step and
        // does not start a second Shooting during the pause.
        bulletLoaded = false;
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }

    IEnumerator JustSpawned()
    {
        yield return new WaitForSeconds(shootPause);
        rotationOffset = Random.Range(lowEnd, highEnd);
        bulletLoaded = true;
    }
}
