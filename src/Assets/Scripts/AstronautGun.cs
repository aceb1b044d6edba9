/*
 * Networked gun that drifts toward destination, charges a glowing particle light for explosionTime
 * seconds, fires one ammunition object from shootPoint, then stops aiming, spins and falls. Only
 * the server destroys it, selfDestructTime seconds after firing, or 100 seconds after Start if it
 * has not fired by then.
 */
using UnityEngine;
using Mirror;
public class AstronautGun : NetworkBehaviour
{
    public int explosionTime = 3;
        public GameObject ammunition;
        public FindClosest findClosest;
        public int maxLightSize = 20;
        [SerializeField] private ParticleSystem light;
        public AimAt aimAt;
    public float moveSpeed = 0.5f;
    public float rotateSpeed = 1f;
    public float dropSpeed = 1f;
        private float explodeAtTime;
        public Vector2 destination;
        public Transform shootPoint;
        private bool shot;
        private float destroyAt;
        public int selfDestructTime = 5;
    
    private void Start() 
        {
            explodeAtTime = Time.time + explosionTime;
            destroyAt = Time.time + 100;
            shot = false;
        }

    private void FixedUpdate() 
    {
        transform.position = Vector3.MoveTowards(transform.position, destination, moveSpeed);

        if(!shot)
        {
            // Light size grows linearly from 0 to maxLightSize over the charge; e.g. a 3 s charge,
            // max 20, 1 s in: 20 * (1 - 2/3) ≈ 6.7.
            light.startSize = maxLightSize *(1 - ((explodeAtTime - Time.time)/explosionTime));

            if(Time.time >= explodeAtTime)
            {
              Instantiate(ammunition, shootPoint.position, transform.rotation, null);

                // Removes only the AimAt component, not the GameObject.
                Destroy(aimAt);

                destroyAt = Time.time + selfDestructTime;

                shot = true;
            }
        }
        else if(shot)
        {
            light.Stop();

            transform.Rotate(0, 0, rotateSpeed);

            // Falls dropSpeed units per step straight down in world space, whatever its spin.
            transform.Translate(Vector3.down * dropSpeed, Space.World);
        }

        // Clients keep animating; removal is left to the server, and NetworkServer.Destroy removes
        // the object on clients too.
        if(!isServer) return;

        if(Time.time >= destroyAt)
        {
            NetworkServer.Destroy(gameObject);
        }
    }
}
