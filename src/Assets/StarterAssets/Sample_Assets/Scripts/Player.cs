using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Handles the player's damage, the timed invulnerability window, drowning and respawn, the
/// per-second death stare and allies spawned at stage start.
/// </summary>
public class Player : MonoBehaviour
{
    public int playerNumber = 1;
    [SerializeField] private GameObject waterRespawner;
    private ParticleController particleController;
    private GameObject cardDat;
    [HideInInspector]
    public int invulnerableDuration;
    public Animator playerAnim;
    [SerializeField] private LayerMask m_WhatCanSee; // What I should raycast to see
    public bool invulnerableState;
    public int sightRange = 60;
    public PlayerStats stats;
    private GameMaster gameMaster;
    private float perSecondCounter;
    public bool drowning;
    private PlatformerCharacter2D platChar2D;
    private float invulnerableEnd;
    // Start is called before the first frame update
    void Start()
    {
        // Grab gameMaster
        gameMaster = GameMaster.gm;
        cardDat = GameObject.FindGameObjectWithTag("CardDatabase");

        invulnerableState = false;

        particleController = GetComponent<ParticleController>();

        // Collide some in-obstacle-state layers from the standard 
        Physics2D.IgnoreLayerCollision(8, 11, false);// Enemies
        // These ignores are global Physics2D settings that outlive this object, so all six pairs
        // are reset to collide at start; FixedUpdate toggles the same six pairs.
        Physics2D.IgnoreLayerCollision(8, 16, false);// Bullets
        Physics2D.IgnoreLayerCollision(15, 11, false);// I-States Enemies
        Physics2D.IgnoreLayerCollision(15, 16, false);// I-State Bullets
        Physics2D.IgnoreLayerCollision(8, 26, false);// Wall Spikes
        Physics2D.IgnoreLayerCollision(15, 26, false);// I-State Wall Spikes
        // Copied once, so changes to stats after Start don't alter the window length.
        invulnerableDuration = stats.invulnerableDuration;
        platChar2D = GetComponent<PlatformerCharacter2D>();


        // Turn on any allies we have one
        if (stats.allies.beeHive)
        {
            spawnBeeHive();
        }
        if (stats.allies.cowboyGhost)
        {
            spawnCowboyGhost();
        }
        // Healing is capped at the missing health: max 10, current 7, beginStageHealing 5 heals 3.
        if(stats.curHealth < stats.maxHealth && stats.beginStageHealing > 0)
        {
            int healAmount = stats.beginStageHealing;
            int amountToFullHP = stats.maxHealth - stats.curHealth;
            if(healAmount > amountToFullHP)
            {
                healAmount = amountToFullHP;
            }
            stats.GainHealth(healAmount);
        }
    }

    void FixedUpdate()
    {
        // invulnerableState makes the layer switches run once when a window starts and once when
        // it ends, not on every physics step.
        if (Time.time < invulnerableEnd)
        {
            if (!invulnerableState)
            {
                Physics2D.IgnoreLayerCollision(8, 11, true);// Enemies
                Physics2D.IgnoreLayerCollision(8, 16, true);// Bullets
                Physics2D.IgnoreLayerCollision(15, 11, true);// I-States Enemies
                Physics2D.IgnoreLayerCollision(15, 16, true);// I-State Bullets
                Physics2D.IgnoreLayerCollision(8, 26, true);// Wall Spike
                Physics2D.IgnoreLayerCollision(15, 26, true);// I-State Wall Spike
                playerAnim.SetBool("Wounded", true);
                invulnerableState = true;
            }
        }
        else if (invulnerableState)
        {
            Physics2D.IgnoreLayerCollision(8, 11, false);// Enemies
            Physics2D.IgnoreLayerCollision(8, 16, false);// Bullets
            Physics2D.IgnoreLayerCollision(15, 11, false);// I-States Enemies
            Physics2D.IgnoreLayerCollision(15, 16, false);// I-State Bullets
            Physics2D.IgnoreLayerCollision(8, 26, false);// Wall Spikes
            Physics2D.IgnoreLayerCollision(15, 26, false);// I-State Wall Spikes
            playerAnim.SetBool("Wounded", false);
            invulnerableState = false;
        }

        // Do things that happen per second on a timer
        if (Time.time >= perSecondCounter)
        {
            // Activate death stare if I have it
            if (stats.statBoost.deathStare)
            {
                DeathStare();
            }

            // The next tick is one second after this step. Late steps shift the schedule and are
            // not made up.
            perSecondCounter = Time.time + 1f;
        }
    }

    /// <summary>
    /// Same as DamagePlayer but ignores the invulnerability window. It still restarts the window.
    /// </summary>
    public void BypassDamagePlayer(int damage)
    {
        // Damage is clamped so LoseHealth never takes more than the health left.
        if (damage > stats.curHealth)
        {
            damage = stats.curHealth;
        }

        // Bring down health
        stats.LoseHealth(damage);

        particleController.CmdSpawnObject(0);
        Invulnerable();
    }

    public void DamagePlayer(int damage)
    {
        // Non-invulnerability code
        if (Time.time >= invulnerableEnd)
        {
            if(damage > stats.curHealth)
            {
                damage = stats.curHealth;
            }

            // Bring down health
            stats.LoseHealth(damage);

            particleController.CmdSpawnObject(0);
            Invulnerable();
        }
    }

    public void Drowning(int damage, float waitTime)
    {
        StartCoroutine(Drowned(damage, waitTime));
    }

    private void Invulnerable()
    {
        // invulnerableDuration is in seconds. Each hit restarts the window rather than extending
        // it.
        invulnerableEnd = Time.time + invulnerableDuration;
    }

    IEnumerator Drowned(int damage, float waitTime)
    {
        // Float in the water
        platChar2D.FloatInWater(true);

        // Damage the player
        DamagePlayer(damage);

        // Player takes just a little time to reform
        if (stats.curHealth > 0 )
        {
            drowning = true;
            // Restarts the window so the player can't be hit again while floating back. Its length
            // doesn't depend on waitTime.
            invulnerableEnd = Time.time + invulnerableDuration;

            // Our destination should usually be the lastLandPosition,
            // but when a camera instance exists, take its last land position instead
            if (AccordionCamera.instance != null)
            {
                AccordionCamera cam = AccordionCamera.instance;
                platChar2D.lastLandPosition = cam.GetComponent<AccordionCamera>().lastLandPosition;
            }

            GameObject drownEffect = Instantiate(waterRespawner, transform.position, transform.rotation);
            drownEffect.GetComponent<WaterRespawner>().destination = platChar2D.lastLandPosition;
            // The effect travels for the same waitTime the coroutine waits, so it arrives as
            // ReturnToLand runs.
            drownEffect.GetComponent<WaterRespawner>().travelTime = waitTime;

            yield return new WaitForSeconds(waitTime);
            platChar2D.ReturnToLand();

            // Player has reformed
            platChar2D.FloatInWater(false);
            drowning = false;
        }
    }

    void DeathStare()
    {
        // Find all the enemies in the scene
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        List<GameObject> enemiesToDamage = new List<GameObject>();
        Vector3 startPos = transform.position;

        // Check all of them if you can see them
        foreach (GameObject enemy in enemies)
        {
            Vector3 endPosDist = enemy.transform.position - startPos;
            // The ray is capped at sightRange, so enemies farther away are never hit, even in
            // plain view.
            RaycastHit2D seeCheck = Physics2D.Raycast(startPos, endPosDist, sightRange, m_WhatCanSee);

            // If your sight ray hit this enemy first, add it to the list
            if (seeCheck)
            {
                // An enemy counts only if it is the first thing on m_WhatCanSee along the ray.
                // Anything in between blocks it.
                if (seeCheck.transform == enemy.transform)
                {
                    enemiesToDamage.Add(enemy);
                }
            }

        }

        // Damage all the enemies we can see with the death stare
        foreach (GameObject eToDmg in enemiesToDamage)
        {
            eToDmg.GetComponent<Enemy>().DmgEnemy(stats.statBoost.deathStareDamage);
        }
    }

    public void spawnBeeHive()
    {
        GameObject beeHive = Instantiate(cardDat.GetComponent<SummonDatabase>().beeHive, transform.Find("Graphics"));
        // Local offset under the Graphics child, so the hive moves with the player's graphics.
        beeHive.transform.localPosition = new Vector3(-1.49f, .93f, -0.0f);
    }

    public void spawnCowboyGhost()
    {
        GameObject cowGhost = Instantiate(cardDat.GetComponent<SummonDatabase>().cowboyGhost);
        // The ghost is not parented to the player. It is tied to this player through
        // AllyRecruited.
        cowGhost.GetComponent<CowboyGhostAllyAi>().AllyRecruited(gameObject);
    }
}
