/*
 * Fires bursts of lobbed projectiles at the nearest player of an ArenaSasquatchWithCannon. Firing
 * needs a target, at least one player inside the sensor, the sasquatch on the ground, and the shot
 * timer elapsed. Each shot solves a ballistic launch velocity that reaches the target's position
 * after a time proportional to the horizontal gap.
 */
using UnityEngine;

public class ArenaProjectileLauncher : MonoBehaviour
{
    public Rigidbody2D bulletPrefabs;
    public Transform shootPoint;
    public ArenaSasquatchWithCannon sasWithCannon;

    private int shotsLeft;

    [HideInInspector] public float nextTimeToShoot;

    public float shotPause = 0.5f;

    public int shotsPerBurst = 3;

    public float pauseBetweenBursts = 10f;

    public int shootSpeedX = 30;

        private void Start() 
        {
            shotsLeft = shotsPerBurst;
        }


        private void FixedUpdate()
        {
            // With the defaults 3, 0.5 and 10, shots fall at t, t+0.5 and t+1.0, and the next
            // burst can start at t+11.0. If the conditions fail mid-burst, shotsLeft is kept, so
            // the burst resumes where it stopped.
            if(sasWithCannon.closest != null && sasWithCannon.playersInRange > 0 && sasWithCannon.m_Grounded && Time.time >= nextTimeToShoot && shotsLeft > 0 )
            {
                LaunchProjectile();
                shotsLeft--;
                nextTimeToShoot = Time.time + shotPause;

                if(shotsLeft < 1)
                {
                    nextTimeToShoot = Time.time + pauseBetweenBursts;
                    shotsLeft = shotsPerBurst;
                }
            }
        }

        void LaunchProjectile()
        {
//send shoot animation
            sasWithCannon.objects.m_Anim.SetTrigger("Shoot");

//shoot
        float timeToTarget = Mathf.Abs(sasWithCannon.closest.transform.position.x - shootPoint.position.x)/shootSpeedX;

        // Flight time is the horizontal gap divided by shootSpeedX, e.g. 15 units at 30 gives 0.5
        // s, so farther targets get longer, higher arcs.
        Vector2 velocity = CalculateVelocity(sasWithCannon.closest.transform.position, shootPoint.position, timeToTarget);
        // Turns shootPoint to the launch angle; the projectile itself spawns unrotated.
        shootPoint.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg);

        Rigidbody2D bullet = Instantiate(bulletPrefabs, shootPoint.position, Quaternion.identity);
        bullet.velocity = velocity;
        }

            /// <summary>
            /// Constant horizontal speed covers the x gap in the given time; vertical speed is dy/t
            /// plus g*t/2, so gravity of |Physics.gravity.y| brings it to the target's height at
            /// that time. Example: dx 15, dy 0, t 0.5 and g 9.81 give (30, 2.45).
            /// </summary>
            Vector3 CalculateVelocity(Vector2 target, Vector2 origin, float time) {

        Vector2 distance = target - origin;
        Vector2 distanceX = distance; 
        distanceX.y = 0f;
        float distanceY = distance.y;

        float Sx = distanceX.magnitude / time;
        float Sy = distanceY/time + 0.5f * Mathf.Abs(Physics.gravity.y) * time;

        Vector2 result = distanceX.normalized;
        result *= Sx;
        result.y = Sy;

        return result;
    }

}
