/*
 * Fires the animator's "Up" trigger repeatedly while upMove is set, waiting a random whole number
 * of seconds between timeToUpMin and timeToUpMax each time.
 */
using UnityEngine;

public class Elevator : MonoBehaviour
{
    public Animator anim;

    public int timeToUpMax = 10;
    public int timeToUpMin = 5;
    public bool upMove;

    float moveUpTime;

    void Start()
    {
        // Random.Range with ints excludes its maximum, hence the +1: the defaults 5 and 10 give
        // waits of 5 to 10 seconds.
        moveUpTime = Time.time + Random.Range(timeToUpMin, timeToUpMax + 1);
    }

    void FixedUpdate()
    {
        if (upMove && Time.time > moveUpTime)
        {
            moveUpTime = Time.time + Random.Range(timeToUpMin, timeToUpMax + 1);
            anim.SetTrigger("Up");
        }
    }
}
