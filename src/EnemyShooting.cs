/*
 * Fires a bullet and a muzzle flash from this transform on a fixed cadence once patrol mode is
 * switched off. After each shot it schedules the next one shootPause seconds later.
 */
using UnityEngine;

public class EnemyShooting : MonoBehaviour
{
    public int shootPause = 3;
    public GameObject BulletPrefab;
    public Transform MuzzleFlashPrefab;
    public float newShootTime;
    [HideInInspector] public bool bulletLoaded = true;
    public bool armPatrolMode = true;

    public string weaponShootSound = "DefaultShot";
    [Header("Sounds")]
    private AudioManager audioManager;

    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.instance;
    }

    void FixedUpdate()
    {        
        // newShootTime starts at its inspector value, so the first shot waits until that time;
        // with shootPause 3, a shot at 10 s means the next fires after 13 s.
        if (Time.time > newShootTime && armPatrolMode == false)
        {
            Shoot();
        }
    }
    void Shoot()
    {
        var bullets = Instantiate(BulletPrefab, transform.position, transform.rotation);
        bullets.transform.Rotate(Vector3.left * 90);
        var muzzles = Instantiate(MuzzleFlashPrefab, transform.position, transform.rotation);
        muzzles.parent = transform;
        audioManager.PlaySound(weaponShootSound);
        newShootTime = Time.time + shootPause;
    }
}
