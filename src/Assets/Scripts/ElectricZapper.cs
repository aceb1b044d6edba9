/*
 * Drives one zapper hazard's effects and damage collider in three stages called from outside.
 * Charging starts the charge-up particle systems, ZapStart adds the current effect and enables
 * damage, and ZapEnd disables damage and stops all five systems.
 */
using UnityEngine;

public class ElectricZapper : MonoBehaviour
{
    public ParticleSystem zapper1;
    public ParticleSystem zapper2;
    public ParticleSystem electricCircle1;
    public ParticleSystem electricCircle2;
    public ParticleSystem electricCurrent;
    public Collider2D damageCollider;

    void Start()
    {
        if(ZapperController.instance == null)
        {
            Debug.Log("Zapper Controller missing");
            return;
        }
        // Registers with the shared controller's list of zappers; without a controller the zapper
        // is never registered.
        ZapperController.instance.zappers.Add(this);

    }
    public void Charging()
    {
        zapper1.Play();
        zapper2.Play();
        electricCircle1.Play();
        electricCircle2.Play();

    }
    public void ZapStart()
    {
        electricCurrent.Play();
        damageCollider.enabled = true;
    }
    public void ZapEnd()
    {
        damageCollider.enabled = false;
        zapper1.Stop();
        zapper2.Stop();
        electricCircle1.Stop();
        electricCircle2.Stop();
        electricCurrent.Stop();
    }

}
