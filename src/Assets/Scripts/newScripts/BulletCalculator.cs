/*
 * Flags a freshly fired bullet as an air shot or a ground shot, based on whether the owning
 * character is grounded at the moment of firing. Calculate looks at the root of this object's
 * hierarchy for a PlatformerCharacter2D. It then picks the bullet script to flag from the first
 * true weapon-type flag.
 */
using UnityEngine;

public class BulletCalculator : MonoBehaviour
{
    private Transform player;

    public bool moveTrail;
    public bool explosiveMoveTrail;
    public bool qiMoveTrail;
    public bool phaseBullet;
    public bool instrument;
    public bool beam;

    void Awake()
    {
        // Cached once, so Calculate always reads the top-level object of the hierarchy that
        // existed at Awake.
        player = transform.root;
    }

    public void Calculate(GameObject bullet)
    {
        // If the root has no PlatformerCharacter2D, the bullet is left untouched.
        if (player.GetComponent<PlatformerCharacter2D>() != null)
        {
            // The flags are tested in this order, and only the first true one is acted on. The
            // bullet must carry the matching script, or GetComponent returns null.
            if (moveTrail)
            {
                if (!player.GetComponent<PlatformerCharacter2D>().m_Grounded)
                {
                    bullet.GetComponent<MoveTrail>().airShot = true;
                    return;
                }
                else
                    bullet.GetComponent<MoveTrail>().groundShot = true;
                return;
            }
            else if (explosiveMoveTrail)
            {
                if (!player.GetComponent<PlatformerCharacter2D>().m_Grounded)
                {
                    bullet.GetComponent<ExplosiveMoveTrail>().airShot = true;
                    return;
                }
                else
                    bullet.GetComponent<ExplosiveMoveTrail>().groundShot = true;
                return;
            }
            else if (phaseBullet)
            {
                if (!player.GetComponent<PlatformerCharacter2D>().m_Grounded)
                {
                    bullet.GetComponent<PhaseBullet>().airShot = true;
                    return;
                }
                else
                    bullet.GetComponent<PhaseBullet>().groundShot = true;
                return;
            }
            else if (instrument)
            {
                if (!player.GetComponent<PlatformerCharacter2D>().m_Grounded)
                {
                    bullet.GetComponent<InstrumentAttack>().airShot = true;
                    return;
                }
                else
                    bullet.GetComponent<InstrumentAttack>().groundShot = true;
                return;
            }

        }
    }
}
