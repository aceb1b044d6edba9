/*
 * Drives a spawned horse that faces its horizontal direction of travel and plays one of two gallop
 * sounds on request. It fades and loses its box collider shortly before SelfDestruct's timer runs
 * out, and it removes itself at once while the public camera pans.
 */
using UnityEngine;

public class SpiritHorse : MonoBehaviour
{
    Rigidbody2D rb;
    AudioManager audioManager;
    public string gallopSound1 = "Gallop1";
    public string gallopSound2 = "Gallop2";
    public Animator anim;
    float fadeTime;
    public float fadeDuration = 0.5f;
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // The fade begins fadeDuration before the SelfDestruct timer ends. For example,
        // destroyTimer 3 and fadeDuration 0.5 start the fade 2.5 seconds after Start.
        fadeTime = Time.time + GetComponent<SelfDestruct>().destroyTimer - fadeDuration;
        if (AudioManager.instance == null)
        {
            Debug.LogError("Audio manager not found");
            return;
        }
        audioManager = AudioManager.instance;
    }
    // Update is called once per frame
    void Update()
    {
        // A zero x velocity keeps the last facing.
        if (rb.velocity.x < 0) //left
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (rb.velocity.x > 0)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        // Stays true on every later frame, so the trigger is set again each frame until the object
        // is gone.
        if (Time.time >= fadeTime)
        {
            anim.SetTrigger("HorseFade");
            Destroy(GetComponent<BoxCollider2D>());
        }
    }
    private void FixedUpdate()
    {
        if (PublicCamera.instance != null && PublicCamera.instance.panning == true)
        {
            Destroy(this.gameObject);
        }
    }
    /// <summary>
    /// Only 1 and 2 play a sound. If Start found no audio manager, audioManager is null here.
    /// </summary>
    public void Gallop(int i)
    {
        if (i == 1)
            audioManager.PlaySound(gallopSound1);
        else if (i == 2)
            audioManager.PlaySound(gallopSound2);
    }
}
