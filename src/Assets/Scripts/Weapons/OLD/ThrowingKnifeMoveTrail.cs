/*
 * Moves a thrown knife along its local right axis every physics step and spins its sprite. It
 * tests a circle on the ground layer mask for hits. Body and head hits damage the enemy, spawn
 * effects and a damage number, then destroy the knife. Ropes snap without stopping the knife,
 * physics blocks and water end its flight. Damage is fixed in Awake from the PlayerStats
 * singleton.
 */
using UnityEngine;

public class ThrowingKnifeMoveTrail : MonoBehaviour
{
    private AudioManager audioManager;
    public int moveSpeed = 60;
    public float dmgModifier = 1;
    public float k_GroundedRadius = .7f;
    public int rotateSpeed = 10;

    public GameObject bodyDmgPrefab;
    public GameObject headDmgPrefab;
    public GameObject obstacleHitEffect;
    public GameObject headHitEffect;
    public GameObject bodyHitEffect;
    public Transform knifeSprite;
    [HideInInspector]
    public int headshotDmg;
    [HideInInspector]
    public int bodyDmg;
    [SerializeField] private LayerMask m_WhatIsGround; 
    public string soundToPlay;
    public void Awake()
    {
        // The results are truncated to int. For example, damageChangerWeapon 10, headShotBoost 1.5
        // and dmgModifier 1 give 10 body damage and 15 head damage; 10*0.95 gives 9.
        bodyDmg = (int)(PlayerStats.instance.damageChangerWeapon * dmgModifier);
        headshotDmg = (int)(PlayerStats.instance.damageChangerWeapon * PlayerStats.instance.headShotBoost * dmgModifier);
    }

    public void Start()
    {
        audioManager = AudioManager.instance;
        if (audioManager == null)
        {
            Debug.LogError("No audio manager");
        }
        audioManager.PlaySound(soundToPlay);
    }

    /// <summary>
    /// Draws the hit radius in the editor so k_GroundedRadius can be tuned visually.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, k_GroundedRadius);
    }

    private void FixedUpdate()
    {
        // The spin is per physics step, so at a 0.02 s step a rotateSpeed of 10 turns the sprite
        // 500 degrees per second.
        knifeSprite.Rotate(0, 0, -rotateSpeed);
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, k_GroundedRadius, m_WhatIsGround);
        if (colliders.Length > 0)
        {
            int collidersLength = colliders.Length;
            for (int i = 0; i < collidersLength; i++)
            {
                // This skips the knife's own collider if it lies on the ground mask.
                if (colliders[i].gameObject != gameObject)
                {
                    if (colliders[i].CompareTag("EnemyBody"))
                    {
                        // Setting the bound to i ends the loop after this iteration. The remaining
                        // tag checks still run on this same collider.
                        collidersLength = i;
                        Instantiate(bodyHitEffect, transform.position, Quaternion.identity);
                        colliders[i].transform.GetComponent<BodyDamaged>().dmgEnemy(bodyDmg);
                        GameObject bodyObject = Instantiate(bodyDmgPrefab, transform.position, Quaternion.Euler(0, 0, 0));
                        bodyObject.GetComponent<UnityEngine.UI.Text>().text = bodyDmg.ToString();
                        DestroyProjectile();
                    }
                    if (colliders[i].CompareTag("EnemyHead"))
                    {
                        collidersLength = i;
                        Instantiate(headHitEffect, transform.position, Quaternion.identity);
                        colliders[i].transform.GetComponent<HeadDamaged>().dmgEnemy(headshotDmg);
                        GameObject headObject = Instantiate(headDmgPrefab, transform.position, Quaternion.Euler(0, 0, 0));
                        headObject.GetComponent<UnityEngine.UI.Text>().text = headshotDmg.ToString();
                        DestroyProjectile();
                    }
                    // Snapping a rope does not destroy the knife, so it keeps flying and can hit
                    // more things.
                    if (colliders[i].CompareTag("Rope"))
                    {
                        colliders[i].transform.GetComponent<ShootableRope>().SnapRope();
                    }
                    if (colliders[i].CompareTag("PhysicsBlock"))
                    {
                        Instantiate(obstacleHitEffect, transform.position, Quaternion.identity);
                        DestroyProjectile();
                    }
                    // Water gets a splash at the knife's position and then removes the knife.
                    if (colliders[i].CompareTag("Water"))
                    {
                        colliders[i].GetComponent<WaterDamager>().BulletSplash(transform);
                        Destroy(gameObject);
                    }
                }
            }
        }
        // Destroy takes effect later, so the move still runs on the step of a hit. At moveSpeed 60
        // and a 0.02 s step the knife travels 1.2 units per step.
        transform.Translate(Vector3.right * Time.fixedDeltaTime * moveSpeed);
    }

    void DestroyProjectile()
    {
        Destroy(gameObject);
    }
}
