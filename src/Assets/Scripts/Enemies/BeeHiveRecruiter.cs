/*
 * Lets a player recruit the bee hive ally by standing in this trigger and pressing or holding E
 * with enough qi. Enter and exit keep a count of players inside, which drives the Pulse animation.
 * A successful recruit pays the cost, spawns the hive for that player, marks the ally as owned and
 * removes this component.
 */
using UnityEngine;

public class BeeHiveRecruiter : MonoBehaviour
{
    public beeHive beeHive;
    public Animator anim;
    bool recruited;
    [HideInInspector] public int playerCount;

    private void OnTriggerStay2D(Collider2D player)
    {
        if (!recruited && player.CompareTag("Player"))
        {
            if (Input.GetKeyDown(KeyCode.E) || Input.GetKey(KeyCode.E))
            {
                Player playerScript = player.GetComponent<Player>();
                if (playerScript.stats.qi >= beeHive.recruitmentCost)
                {
                    playerCount -= 1;
                    anim.SetBool("Pulse", false);

                    playerScript.stats.decreaseQi(beeHive.recruitmentCost);
                    playerScript.spawnBeeHive();
                    playerScript.stats.allies.beeHive = true;

                    // Destroy takes effect at the end of the frame, so the lines after it still
                    // run.
                    Destroy(this);
                    beeHive.AllyRecruited();
                    recruited = true;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D player)
    {
        if (!recruited && player.CompareTag("Player"))
        {
            anim.SetBool("Pulse", true);
            playerCount += 1;
        }
    }

    private void OnTriggerExit2D(Collider2D player)
    {
        if (!recruited && player.CompareTag("Player"))
        {
            playerCount -= 1;
        }
    }

    void FixedUpdate()
    {
        if (!recruited)
        {
            if (playerCount <= 0)
            {
                anim.SetBool("Pulse", false);
            }
        }
    }
}
