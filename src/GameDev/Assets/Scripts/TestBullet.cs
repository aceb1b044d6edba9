/*
 * Moves a projectile along its local right axis each physics step and resolves hits by tag against
 * everything overlapping a circle of radius k_GroundedRadius on the m_WhatIsGround layers. Enemy
 * bodies and heads take damage and spawn a damage number, and buildings lose block health or a 3x3
 * patch of tiles. Water splashes, ropes snap, and the other tagged hits spawn an effect. Every hit
 * that removes the projectile first stops the optional sound. After destroyTimer seconds the
 * projectile removes itself whatever it has hit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;

public class TestBullet : MonoBehaviour
{
    public float destroyTimer = 3f;
    public int moveSpeed = 50;
    /// <summary>
    /// Radius of the hit circle, also drawn as a gizmo when the object is selected in the editor.
    /// </summary>
    public float k_GroundedRadius = 0.55f; //scale size
    public GameObject bodyDmgPrefab;
    public GameObject headDmgPrefab;
    public GameObject obstacleHitEffect;
    public GameObject hardObstacleHitEffect;
    public GameObject headHitEffect;
    public GameObject bodyHitEffect;
    public GameObject miniBullets;
    public float miniBulletOffset = 0.8f;
    public int headshotDmg;
    public float miniBulletDMGModifier = 0.25f;
    public int bodyDmg;
    [SerializeField]
    private LayerMask m_WhatIsGround;
    public string soundToEnd;
    public bool miniBullet;
    AudioManager audioManager;
    float whenDestroy;

    public void Awake()
    {
        // The lifetime counts from Awake.
        whenDestroy = Time.time + destroyTimer;
        audioManager = AudioManager.instance;
    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, k_GroundedRadius);
    }

    private void FixedUpdate()
    {
        if (Time.time > whenDestroy)
        {
            // Checks only for an empty string; a null soundToEnd would still reach StopSound.
            if (soundToEnd != "")
                audioManager.StopSound(soundToEnd);
            Destroy(gameObject);
            return;
        }
        
        // The bullet's own collider is filtered out below if it sits on one of these layers.
        Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(transform.position, k_GroundedRadius, m_WhatIsGround);
        if (collider2Ds.Length > 0)
        {
            // Setting length = i ends the loop after the current collider. With three overlaps and
            // an enemy body at index 0, length becomes 0, i becomes 1 and the loop stops. The
            // remaining tag checks for that same collider still run.
            for (int i = 0, length = collider2Ds.Length; i < length; i++)
            {
                if (collider2Ds[i].gameObject != gameObject)
                {
                    if(collider2Ds[i].CompareTag("EnemyBody"))
                    {
                        length = i;
                        Instantiate(bodyHitEffect, transform.position, Quaternion.identity);
                        collider2Ds[i].transform.GetComponent<BodyDamaged>().dmgEnemy(bodyDmg);
                        var text = Instantiate(bodyDmgPrefab, transform.position, Quaternion.Euler(0, 0, 0));
                        text.GetComponent<Text>().text = bodyDmg.ToString();
                        // Destroy is deferred to the end of the frame, so the code below,
                        // including the Translate, still runs this step.
                        DestroyProjectile();
                    }
                    if (collider2Ds[i].CompareTag("EnemyHead"))
                    {
                        length = i;
                        Instantiate(headHitEffect, transform.position, Quaternion.identity);
                        collider2Ds[i].transform.GetComponent<HeadDamaged>().dmgEnemy(headshotDmg);
                        var text = Instantiate(headDmgPrefab, transform.position, Quaternion.Euler(0, 0, 0));
                        text.GetComponent<Text>().text = headshotDmg.ToString();
                        DestroyProjectile();
                    }
                    if (collider2Ds[i].CompareTag("Obstacle"))
                    {
                        length = i;
                        Instantiate(obstacleHitEffect, transform.position, Quaternion.identity);
                        DestroyProjectile();
                    }
                    if (collider2Ds[i].CompareTag("Building"))
                    {      
                        length = i;
                        Instantiate(obstacleHitEffect, transform.position, Quaternion.identity);
                        if (collider2Ds[i].GetComponent<BlockHealth>() != null)
                        {
                            collider2Ds[i].GetComponent<BlockHealth>().dmgBlock(1);
                        }
                        if (collider2Ds[i].GetComponent<GridLayout>() != null)
                        {
                            // Cell under the bullet. The nine cells from x-1 to x+1 and y+1 to y-1
                            // around it are cleared; for example, a hit at (5, 2) empties x 4 to
                            // 6, y 1 to 3.
                            var itp = collider2Ds[i].GetComponent<GridLayout>().WorldToCell(transform.position);
                            var tm = collider2Ds[i].GetComponent<Tilemap>();
                            tm.WorldToCell(collider2Ds[i].transform.position);
                            for (int j = 0; j < 3; j++)
                            {
                                for (int k = 0; k < 3; k++)
                                {
                                    Vector3Int vect = new Vector3Int(itp.x - 1 + j, itp.y + 1 - k, itp.z);
                                    tm.SetTile(vect, null);
                                }
                            }
                        }
                        
                        DestroyProjectile();
                    }
                    // Ropes neither set length nor destroy the bullet, so it keeps flying and can
                    // hit further colliders this step.
                    if (collider2Ds[i].CompareTag("Rope"))
                    {  
                        collider2Ds[i].transform.GetComponent<ShootableRope>().SnapRope();
                    }
                    if (collider2Ds[i].CompareTag("PhysicsBlock"))
                    {
                        length = i;
                        Instantiate(obstacleHitEffect, transform.position, Quaternion.identity);
                        DestroyProjectile();
                    }
                    if (collider2Ds[i].CompareTag("Water"))
                    {
                        length = i;
                        if (soundToEnd != "")
                            audioManager.StopSound(soundToEnd);
                        // Stops the sound and removes the object the same way DestroyProjectile
                        // does, plus the splash.
                        collider2Ds[i].GetComponent<WaterDamager>().BulletSplash(this.transform);
                        Destroy(this.gameObject);
                    }
                    if (collider2Ds[i].CompareTag("HardObstacle"))
                    {
                        length = i;
                        Instantiate(hardObstacleHitEffect, transform.position, Quaternion.identity);
                        DestroyProjectile();
                    }
                }
            }
        }
        // Transform.Translate uses local space by default, so the bullet travels along its rotated
        // right axis at moveSpeed units per second.
        transform.Translate(Vector3.right * Time.fixedDeltaTime * moveSpeed);
    }
    /// <summary>
    /// Shared end of a hit: silences soundToEnd and schedules the object for removal.
    /// </summary>
    void DestroyProjectile()
    {
        if (soundToEnd != "")
            audioManager.StopSound(soundToEnd);
        Destroy(gameObject);
    }
}
