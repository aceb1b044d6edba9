/*
 * Handles damage to the tutorial player and the temporary invulnerability that follows it.
 * DamagePlayer only applies damage outside the invulnerability window; BypassDamagePlayer always
 * applies it; both restart the window. FixedUpdate compares the time with invulnerableEnd and,
 * only when the state changes, turns collision between fixed layer pairs off or on and sets the
 * Wounded animation. Start also tops up health from the stats' beginStageHealing.
 */
using System.Collections;
using UnityEngine;

public class PlayerTutorial : MonoBehaviour
{
    private ParticleControllerTutorial particleController;

    public Animator playerAnim;

    public PlayerStatsTutorial stats;

    [HideInInspector]
    public int invulnerableDuration;
    bool drowning;

    [HideInInspector]
    public bool invulnerableState;

    public int playerNumber = 1;

    PlatformerCharacter2DTutorial platChar2D;

    private float invulnerableEnd;

    void Start()
    {
        invulnerableState = false;

        particleController = GetComponent<ParticleControllerTutorial>();

        // Physics2D.IgnoreLayerCollision is a global setting, so these pairs are reset to
        // colliding in case an earlier invulnerability left them ignored.
        Physics2D.IgnoreLayerCollision(8, 11, false);
        Physics2D.IgnoreLayerCollision(8, 16, false);
        Physics2D.IgnoreLayerCollision(15, 11, false);
        Physics2D.IgnoreLayerCollision(15, 16, false);
        Physics2D.IgnoreLayerCollision(8, 19, false);
        Physics2D.IgnoreLayerCollision(15, 19, false);
        Physics2D.IgnoreLayerCollision(8, 26, false);
        Physics2D.IgnoreLayerCollision(15, 26, false);

        // Copied once, so later changes to stats.invulnerableDuration have no effect on this
        // player.
        invulnerableDuration = stats.invulnerableDuration;

        platChar2D = GetComponent<PlatformerCharacter2DTutorial>();

        // Stage-start healing is capped at the missing health. Example: max 5, current 3 and
        // beginStageHealing 4 give a missing amount of 2, so 2 is added.
        if (stats.curHealth < stats.maxHealth && stats.beginStageHealing > 0)
        {
            int addHealth = stats.beginStageHealing;
            int missingHealth = stats.maxHealth - stats.curHealth;
            if (addHealth > missingHealth)
            {
                addHealth = missingHealth;
            }
            stats.GainHealth(addHealth);
        }
    }

    void FixedUpdate()
    {
        // invulnerableEnd starts at 0, so the player is vulnerable until the first hit. The
        // invulnerableState flag keeps the layer and animator calls to the moments the state
        // changes.
        if (Time.time < invulnerableEnd)
        {
            if (!invulnerableState)
            {
                Physics2D.IgnoreLayerCollision(8, 11, true);
                Physics2D.IgnoreLayerCollision(8, 16, true);
                Physics2D.IgnoreLayerCollision(15, 11, true);
                Physics2D.IgnoreLayerCollision(15, 16, true);
                Physics2D.IgnoreLayerCollision(8, 19, true);
                Physics2D.IgnoreLayerCollision(15, 19, true);
                Physics2D.IgnoreLayerCollision(8, 26, true);
                Physics2D.IgnoreLayerCollision(15, 26, true);
                playerAnim.SetBool("Wounded", true);
                invulnerableState = true;
            }

        }
        else
        {
            if (invulnerableState)
            {
                Physics2D.IgnoreLayerCollision(8, 11, false);
                Physics2D.IgnoreLayerCollision(8, 16, false);
                Physics2D.IgnoreLayerCollision(15, 11, false);
                Physics2D.IgnoreLayerCollision(15, 16, false);
                Physics2D.IgnoreLayerCollision(8, 19, false);
                Physics2D.IgnoreLayerCollision(15, 19, false);
                Physics2D.IgnoreLayerCollision(8, 26, false);
                Physics2D.IgnoreLayerCollision(15, 26, false);
                playerAnim.SetBool("Wounded", false);
                invulnerableState = false;
            }
        }
    }

    /// <summary>
    /// Ignores the invulnerability window, so repeated calls all deal damage, and each call extends
    /// the window.
    /// </summary>
    public void BypassDamagePlayer(int damage)
    {
        stats.LoseHealth(damage);
        particleController.SpawnObject(0);
        Invulnerable();
    }

    public void DamagePlayer(int damage)
    {
        if (Time.time >= invulnerableEnd)
        {

            stats.LoseHealth(damage);
            particleController.SpawnObject(0);
            Invulnerable();
        }

    }

    public void Drowning(int damage, float waitTime)
    {
        StartCoroutine(Drowned(damage, waitTime));
    }

    /// <summary>
    /// The window is measured in whole seconds, because invulnerableDuration is an int.
    /// </summary>
    void Invulnerable()
    {
        invulnerableEnd = Time.time + invulnerableDuration;
    }

    /// <summary>
    /// Holds the character floating for waitTime and then returns it to land. DamagePlayer deals no
    /// damage if the player is already invulnerable, but the window is restarted anyway.
    /// </summary>
    IEnumerator Drowned(int damage, float waitTime)
    {
        platChar2D.FloatInWater(true);
        DamagePlayer(damage);
        drowning = true;
        invulnerableEnd = Time.time + invulnerableDuration;
        yield return new WaitForSeconds(waitTime);
        platChar2D.ReturnToLand();
        platChar2D.FloatInWater(false);
        drowning = false;
    }


}
