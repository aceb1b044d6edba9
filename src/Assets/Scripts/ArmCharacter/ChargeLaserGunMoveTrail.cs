/*
 * Moves a charged laser beam along its local right axis each physics step, scaling the beam and
 * its hit radius by sizeModifier and spinning ten child beam transforms at fixed random speeds. An
 * overlap circle finds hits: enemies take damage scaled by size and get a damage popup, buildings
 * lose health or a 3x3 block of tiles, ropes snap and water splashes. Most hits end the projectile
 * through DestroyProjectile, which leaves a hit effect. Base damage comes from PlayerStats in
 * Awake, before the launcher assigns sizeModifier.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class ChargeLaserGunMoveTrail : MonoBehaviour
{
    public int moveSpeedX = 50;
    public int moveSpeedY;
    public float dmgModifier = 1f;
    public float colliderRadiusSize = 1.6f;
    /// <summary>
    /// Overwritten every FixedUpdate from sizeModifier, so the inspector value matters only until
    /// the first physics step.
    /// </summary>
    public float k_GroundedRadius = .55f; // Radius of the overlap circle used for hit detection
    /// <summary>
    /// Set by the launcher right after instantiation; 1 keeps full size and full damage.
    /// </summary>
    [HideInInspector] public float sizeModifier = 1f;

    public GameObject bodyDmgPrefab;
    public GameObject headDmgPrefab;
    public GameObject hitEffect;

    [SerializeField]
    public Beams beams;

    [HideInInspector] public int headshotDmg;
    [HideInInspector] public int bodyDmg;
    [SerializeField] private LayerMask m_WhatIsGround;    // A mask determining what the projectile hits

    /// <summary>
    /// Spin of each beam in degrees, applied every physics step and picked once in Awake.
    /// </summary>
    private int outterBeam1S;
    private int outterBeam2S;
    private int outterBeam3S;
    private int outterBeam4S;
    private int outterBeam5S;
    private int innerBeam1S;
    private int innerBeam2S;
    private int innerBeam3S;
    private int innerBeam4S;
    private int innerBeam5S;

    [System.Serializable]
    public class Beams
    {
        public Transform outterBeam1;
        public Transform outterBeam2;
        public Transform outterBeam3;
        public Transform outterBeam4;
        public Transform outterBeam5;
        public Transform innerBeam1;
        public Transform innerBeam2;
        public Transform innerBeam3;
        public Transform innerBeam4;
        public Transform innerBeam5;
    }

    public void Awake()
    {
        // This runs before sizeModifier is assigned, so it holds unscaled damage and the scaling
        // happens at hit time. Example: damageChangerWeapon 10, dmgModifier 1 and headShotBoost 2
        // give body 10 and head 20, and the int cast drops any fraction.
        bodyDmg = (int)(PlayerStats.instance.damageChangerWeapon * dmgModifier);
        headshotDmg = (int)(PlayerStats.instance.damageChangerWeapon * PlayerStats.instance.headShotBoost * dmgModifier);
        // Random.Range with int bounds excludes the maximum, so each speed falls between 100 and
        // 180.
        outterBeam1S = Random.Range(100, 181);
        outterBeam2S = Random.Range(100, 181);
        outterBeam3S = Random.Range(100, 181);
        outterBeam4S = Random.Range(100, 181);
        outterBeam5S = Random.Range(100, 181);
        innerBeam1S = Random.Range(100, 181);
        innerBeam2S = Random.Range(100, 181);
        innerBeam3S = Random.Range(100, 181);
        innerBeam4S = Random.Range(100, 181);
        innerBeam5S = Random.Range(100, 181);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, (sizeModifier *colliderRadiusSize));
    }

    private void FixedUpdate()
    {
        // Example: size 0.3 times 1.6 is 0.48, which is raised to the 0.5 floor; size 1 gives 1.6.
        k_GroundedRadius = (sizeModifier * colliderRadiusSize);
        if (k_GroundedRadius < .5f)
        {
            k_GroundedRadius = .5f;
        }
        // The visual scale follows sizeModifier directly.
        transform.localScale = new Vector2(sizeModifier,sizeModifier);

        beams.outterBeam1.Rotate(0, 0, outterBeam1S);
        beams.outterBeam2.Rotate(0, 0, outterBeam2S);
        beams.outterBeam3.Rotate(0, 0, outterBeam3S);
        beams.outterBeam4.Rotate(0, 0, outterBeam4S);
        beams.outterBeam5.Rotate(0, 0, outterBeam5S);
        beams.innerBeam1.Rotate(0, 0, innerBeam1S);
        beams.innerBeam2.Rotate(0, 0, innerBeam2S);
        beams.innerBeam3.Rotate(0, 0, innerBeam3S);
        beams.innerBeam4.Rotate(0, 0, innerBeam4S);
        beams.innerBeam5.Rotate(0, 0, innerBeam5S);

        // Only layers in m_WhatIsGround are tested, and one step can report several colliders.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, k_GroundedRadius, m_WhatIsGround);
        if (colliders.Length != 0)
        {
            for (int i = 0, length = colliders.Length; i < length; i++)
            {
                if (colliders[i].gameObject != gameObject)
                {
                    if (colliders[i].CompareTag("EnemyBody"))
                    {
                        // Setting length to i ends the loop after this collider, so later
                        // colliders in the array are not handled this step, though the remaining
                        // tag checks on the current collider still run.
                        length = i;
                        // Example: body damage 10 at size 0.7 becomes 7, and that value is shown
                        // in the popup text.
                        bodyDmg = (int)(bodyDmg * sizeModifier);
                        colliders[i].transform.GetComponent<BodyDamaged>().dmgEnemy(bodyDmg);
                        var clone = Instantiate(bodyDmgPrefab, transform.position, Quaternion.Euler(0, 0, 0));
                        clone.GetComponent<UnityEngine.UI.Text>().text = bodyDmg.ToString();
                        DestroyProjectile();
                    }
                    if (colliders[i].CompareTag("EnemyHead"))
                    {
                        length = i;
                        headshotDmg = (int)(headshotDmg * sizeModifier);
                        colliders[i].transform.GetComponent<HeadDamaged>().dmgEnemy(headshotDmg);
                        var clone = Instantiate(headDmgPrefab, transform.position, Quaternion.Euler(0, 0, 0));
                        clone.GetComponent<UnityEngine.UI.Text>().text = headshotDmg.ToString();
                        DestroyProjectile();
                    }
                    if (colliders[i].CompareTag("Obstacle"))
                    {
                        length = i;
                        DestroyProjectile();
                    }
                    if (colliders[i].CompareTag("Building"))
                    {
                        length = i;
                        // A collider may carry BlockHealth, a tilemap, both or neither; each part
                        // present is handled, then the beam ends.
                        if (colliders[i].GetComponent<BlockHealth>()!= null)
                        {
                            colliders[i].GetComponent<BlockHealth>().dmgBlock(1);
                        } 
                        if (colliders[i].GetComponent<GridLayout>()!= null)
                        {
                            // The projectile's world position picks the centre cell; the loops
                            // clear x-1..x+1 and y+1..y-1, a 3x3 square around it.
                            Vector3Int positionInt = colliders[i].GetComponent<GridLayout>().WorldToCell(transform.position);
                            Tilemap tilemap = colliders[i].GetComponent<Tilemap>();

                            for (int s = 0; s < 3; s++)
                            {
                                for (int a = 0; a < 3; a++)
                                {
                                    tilemap.SetTile(new Vector3Int(positionInt.x - 1 + s, positionInt.y + 1 - a, positionInt.z), null);
                                }
                            }
                        }
                        DestroyProjectile();
                    }
                    if (colliders[i].CompareTag("Rope"))
                    {
                        // Rope hits leave length unchanged and do not end the beam, so it keeps
                        // flying through ropes.
                        colliders[i].transform.GetComponent<ShootableRope>().SnapRope();
                    }
                    if (colliders[i].CompareTag("PhysicsBlock"))
                    {
                        length = i;
                        DestroyProjectile();
                    }
                    if (colliders[i].CompareTag("Water"))
                    {
                        length = i;
                        colliders[i].GetComponent<WaterDamager>().BulletSplash(transform);
                        // Water ends the beam without the hit effect, leaving only the splash.
                        Destroy(gameObject);
                    }
                }

            }
        }

        // Translate defaults to local space, so the beam travels along its own right axis, aimed
        // by the fire point rotation, at moveSpeedX units per second.
        transform.Translate(Vector3.right * Time.fixedDeltaTime * moveSpeedX);
    }

    private void DestroyProjectile()
    {
        Instantiate(hitEffect, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
