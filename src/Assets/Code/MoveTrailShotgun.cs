using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;
#if UNITY_EDITOR
using UnityEditor.Build.Content;
#endif
using UnityEngine.Events;

public class MoveTrailShotgun : MonoBehaviour
{
    public int moveSpeed = 60;
    public float dmgModifier = 1;
    public GameObject bodyDmgPrefab;
    public GameObject headDmgPrefab;
    public GameObject obstacleHitEffect;
    public GameObject headHitEffect;
    public GameObject bodyHitEffect;
    public GameObject miniBullets;

    [HideInInspector]
    public int headshotDmg;
    [HideInInspector]
    public int bodyDmg;

    [SerializeField] private LayerMask m_WhatIsGround;
    public float k_GroundedRadius = .55f;
    public bool miniBullet;
    public float miniBulletOffset = 0.8f;
    public float miniBulletDMGModifier = 0.25f;

    private void Awake()
    {
        bodyDmg = (int)(PlayerStats.instance.damageChangerWeapon * dmgModifier);
        headshotDmg = (int)(PlayerStats.instance.damageChangerWeapon * dmgModifier * PlayerStats.instance.headShotBoost);
    }
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, k_GroundedRadius);
    }
    // Update is called once per frame
    void FixedUpdate()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, k_GroundedRadius, m_WhatIsGround);
        if (colliders.Length != 0)
        {
            for (int i = colliders.Length, p = 0; p < i; p++)
            {

                if (colliders[p].gameObject != this.gameObject)
                {
                    if (colliders[p].CompareTag("EnemyBody"))
                    {
                        i = p;
                        Instantiate(bodyHitEffect, transform.position, Quaternion.identity);
                        colliders[p].transform.GetComponent<BodyDamaged>().dmgEnemy(bodyDmg);

                        GameObject damageIndicator = Instantiate(bodyDmgPrefab, transform.position, Quaternion.Euler(0, 0, 0));
                        damageIndicator.GetComponent<Text>().text = bodyDmg.ToString();

                        DestroyProjectile();
                    }
                    if (colliders[p].CompareTag("EnemyHead"))
                    {
                        i = p;
                        Instantiate(headHitEffect, transform.position, Quaternion.identity);
                        colliders[p].transform.GetComponent<HeadDamaged>().dmgEnemy(headshotDmg);

                        GameObject damageIndicator = Instantiate(headDmgPrefab, transform.position, Quaternion.Euler(0, 0, 0));
                        damageIndicator.GetComponent<Text>().text = headshotDmg.ToString();

                        DestroyProjectile();
                    }
                    if (colliders[p].CompareTag("Obstacle"))
                    {
                        i = p;
                        Instantiate(obstacleHitEffect, transform.position, Quaternion.identity);
                        DestroyProjectile();
                    }
                    if (colliders[p].CompareTag("Building"))
                    {
                        i = p;
                        Instantiate(obstacleHitEffect, transform.position, Quaternion.identity);
                        if (colliders[p].GetComponent<BlockHealth>() != null)
                        {
                            colliders[p].GetComponent<BlockHealth>().dmgBlock(1);
                        }
                        if (colliders[p].GetComponent<GridLayout>() != null)
                        {
                            Vector3Int localPlace = colliders[p].GetComponent<GridLayout>().WorldToCell(transform.position);
                            Tilemap map = colliders[p].GetComponent<Tilemap>();

                            Vector3Int cellPos = map.WorldToCell(colliders[p].transform.position);



                            for (int a = 0; a < 3; a++)
                            {
                                for (int b = 0; b < 3; b++)
                                {
                                    map.SetTile(new Vector3Int(localPlace.x - 1 + a, localPlace.y + 1 - b, localPlace.z), null);
                                }
                            }
                        }

                        DestroyProjectile();
                    }

                    if (colliders[p].CompareTag("Rope"))
                    {
                        colliders[p].transform.GetComponent<ShootableRope>().SnapRope();
                    }

                    if (colliders[p].CompareTag("PhysicsBlock"))
                    {
                        i = p;
                        Instantiate(obstacleHitEffect, transform.position, Quaternion.identity);
                        DestroyProjectile();
                    }
                    if (colliders[p].CompareTag("Water"))
                    {
                        i = p;
                        colliders[p].GetComponent<WaterDamager>().BulletSplash(transform);

                        Destroy(this.gameObject);

                       
                    }

                }
            }
        }


        transform.Translate(Vector3.right * Time.fixedDeltaTime * moveSpeed);
    }

    private void DestroyProjectile()
    {
        if (PlayerStats.instance.statBoost.loadedBullets == true && !miniBullet)
        {
            GameObject p1 = Instantiate(miniBullets, transform.position + new Vector3(miniBulletOffset, 0, 0), Quaternion.Euler(0, 0, 0));
            p1.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p2 = Instantiate(miniBullets, transform.position + new Vector3(miniBulletOffset / 2, miniBulletOffset / 2, 0), Quaternion.Euler(0, 0, 45));
            p2.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p3 = Instantiate(miniBullets, transform.position + new Vector3(0, miniBulletOffset, 0), Quaternion.Euler(0, 0, 90));
            p3.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p4 = Instantiate(miniBullets, transform.position + new Vector3(-miniBulletOffset / 2, miniBulletOffset / 2, 0), Quaternion.Euler(0, 0, 135));
            p4.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p5 = Instantiate(miniBullets, transform.position + new Vector3(-miniBulletOffset, 0, 0), Quaternion.Euler(0, 0, 180));
            p5.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p6 = Instantiate(miniBullets, transform.position + new Vector3(-miniBulletOffset / 2, -miniBulletOffset / 2, 0), Quaternion.Euler(0, 0, 225));
            p6.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p7 = Instantiate(miniBullets, transform.position + new Vector3(0, -miniBulletOffset, 0), Quaternion.Euler(0, 0, 270));
            p7.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p8 = Instantiate(miniBullets, transform.position + new Vector3(miniBulletOffset / 2, -miniBulletOffset / 2, 0), Quaternion.Euler(0, 0, 315));
            p8.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            foreach (GameObject p in new[] { p1, p2, p3, p4, p5, p6, p7, p8 })
            {
                p.GetComponent<MoveTrail>().stats = PlayerStats.instance;
                p.GetComponent<MoveTrail>().local = true;
            }

        }
        Destroy(gameObject);
    }
}
