/*
 * Runs a collectible card that falls until it lands. It tracks the players standing in its trigger
 * and sells a weapon or stat buff for qi. Trigger events keep the list of nearby players. Each
 * physics step it checks whether any of them can afford the card, lets the first player who
 * presses interact with enough qi buy it once, and tints the price badge to match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuffPickups : MonoBehaviour
{
    [SerializeField]
    private Transform m_GroundCheck;

    /// <summary>
    /// Set by the ground probe and fed to the animator. The pickup reuses a player-style grounded
    /// name.
    /// </summary>
    private bool grounded; // Whether or not the player is grounded.

    [SerializeField]
    private float fallSpeed = 0.5f;

    [SerializeField]
    private float k_GroundedRadius = 0.35f;

    [SerializeField]
    private LayerMask m_WhatIsGround;

    [SerializeField]
    private Animator anim;

    [SerializeField]
    private GameObject billboard;

    public bool weapon;
    public bool stat;
    public string cardName;

    /// <summary>
    /// Players inside the trigger, added on enter and removed on exit. The same player can appear
    /// more than once if they trigger enter again without exiting.
    /// </summary>
    [SerializeField]
    private List<PlayerStats> playerStats = new List<PlayerStats>(0);

    public int qiCost = 10;

    [SerializeField]
    private Image qiBack;

    [SerializeField]
    private Text qiCostText;

    private bool used;

    [SerializeField]
    private float destructTime = 0.5f;

    void Start()
    {
        // The price label is set only once, so later changes to qiCost are not shown.
        qiCostText.text = qiCost.ToString();
    }

    void FixedUpdate()
    {
        ///INGROUNDED
        grounded = false;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
            {
                grounded = true;
                // Falling stops for good on first contact, because fallSpeed is never restored.
                fallSpeed = 0;
            }
        }
        anim.SetBool("Grounded", grounded);

        ///AFT GRAVITY
        if (fallSpeed > 0)
        {
            // Moves by a fixed distance per physics step through the transform, not through a
            // rigidbody.
            transform.Translate(Vector2.down * fallSpeed);
        }


        if (playerStats.Count > 0)
        {
            bool enoughQi = false;

            // Once bought, the buy loop is skipped, so enoughQi stays false and the badge turns
            // grey while the card plays its Used animation.
            if (!used)
            {
                foreach (var item in playerStats)
                {
                    if (item.qi >= qiCost)
                    {
                        enoughQi = true;

                    }
                    // Players are checked in list order, and the first one pressing interact with
                    // enough qi gets the buff. The break stops anyone later in the list from
                    // buying in the same step.
                    if (item.GetComponent<PlatformerCharacter2D>().controllerManager.interactPressed)
                    {
                        if (item.qi >= qiCost)
                        {
                            used = true;
                            Buff(item);

                            if (AudioManager.instance != null)
                            {
                                AudioManager.instance.PlaySound("GainQi");
                            }
                            else
                            {
                                Debug.LogError("Audio manager is missing");
                            }
                            // Qi is taken after Buff runs. If neither weapon nor stat is set, qi
                            // is still spent.
                            item.decreaseQi(qiCost);
                            anim.SetTrigger("Used");
                            Destroy(gameObject, destructTime);
                            break;
                        }
                        else
                        {
                            if (AudioManager.instance != null)
                            {
                                AudioManager.instance.PlaySound("InadequateQi");
                            }
                            else
                            {
                                Debug.LogError("Audio manager is missing");
                            }
                        }
                    }
                }
            }

            if (!enoughQi)
            {
                // Grey (138,138,138) means nobody nearby can afford it, and white means at least
                // one player can. The colour is only written when it changes.
                if (qiBack.color != new Color32(138,138,138,255))

                {
                    qiBack.color = new Color32(138, 138, 138, 255);
                }
            }
            else if (enoughQi)
            {
                if (qiBack.color != new Color32(255, 255, 255, 255))
                {
                    qiBack.color = new Color32(255, 255, 255, 255);
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            playerStats.Add(col.GetComponent<PlayerStats>());
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            playerStats.Remove(col.GetComponent<PlayerStats>());
        }
    }

    void Buff(PlayerStats playerStatsToUse)
    {
        // Weapon takes priority: if both flags are set, only the weapon change happens.
        if (weapon)
        {
            playerStatsToUse.ChangeWeapon(cardName);
            return;
        }
        if (stat)
        {
            playerStatsToUse.BuffStat(cardName);
        }
    }

    
}
