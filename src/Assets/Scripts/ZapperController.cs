/*
 * Drives every listed ElectricZapper through a repeating idle, charge and blast cycle. Start sets
 * three deadlines. As each deadline passes, FixedUpdate calls Charging, ZapStart or ZapEnd on
 * every zapper. Spark and buzzing sounds play only when PublicCamera.instance.zapper is true.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZapperController : MonoBehaviour
{
    public static ZapperController instance;

    public List<ElectricZapper> zappers;

    [SerializeField] private AudioSource spark;
    [SerializeField] private AudioSource buzzing;
    public int timeBetweenBurst;
    public float chargeUpDuration;
    public int blastDuration;
    private float startBurstTime;
    private float blastStartTime;
    private float blastEndTime;

    private void Awake()
    {
        if (instance != null)
        {
            // The guard stops a repeated Awake from destroying this object. A different, newer
            // controller destroys the old controller's GameObject instead.
            if (instance != this)
            {
                Debug.LogError("ZapperController already in scene");
                Destroy(instance.gameObject);
                instance = this;
            }
        }
        else
        {
            instance = this;

        }
    }

    private void Start()
    {
        // For example, with timeBetweenBurst 5, chargeUpDuration 1.5 and blastDuration 2 from time
        // 0, charging starts at 5, the blast at 6.5 and the end at 8.5.
        startBurstTime = Time.time + timeBetweenBurst;
        blastStartTime = Time.time + timeBetweenBurst + chargeUpDuration;
        blastEndTime = blastStartTime + blastDuration;
    }
    private void FixedUpdate()
    {
        if (Time.time >= startBurstTime)
        {
            // This deadline is pushed past the cycle only so the branch does not repeat every
            // tick. The end-of-blast branch sets the real next deadline.
            startBurstTime = Time.time + timeBetweenBurst + chargeUpDuration + blastDuration;
            if (PublicCamera.instance.zapper == true)
            {
                spark.Play();
            }
            foreach (ElectricZapper zapper in zappers)
            {
                zapper.Charging();
            }
        }

        if (Time.time >= blastStartTime)
        {
            blastStartTime = Time.time + timeBetweenBurst + chargeUpDuration;
            if (PublicCamera.instance.zapper == true)
            {
                buzzing.Play();
                spark.Stop();
            }
            foreach (ElectricZapper zapper in zappers)
            {
                zapper.ZapStart();
            }
        }

        if (Time.time >= blastEndTime)
        {
            // The next cycle is timed from the blast's end, which in the example gives charging at
            // 13.5, the blast at 15 and the end at 17.
            startBurstTime = Time.time + timeBetweenBurst;
            blastStartTime = Time.time + timeBetweenBurst + chargeUpDuration;
            blastEndTime = blastStartTime + blastDuration;
            if (PublicCamera.instance.zapper == true)
            {
                buzzing.Stop();
            }
            foreach (ElectricZapper zapper in zappers)
            {
                zapper.ZapEnd();
            }
        }
    }
}
