/*
 * Spins a carriage wheel to match the parent carriage's direction and starting speed and takes
 * damage. Once its health is used up, it slows the carriage, leaves a broken-wheel prefab and
 * removes itself.
 */
using UnityEngine;

public class EnemyWheel : MonoBehaviour
{
    public Transform deadWheelPrefab;
    public Animator wheel_Anim;
    public int wheelHealth = 40;
    public int moveSpeedReduction = 7;
    public int carriageDirection;
    int spinSpeed;

    private void Start()
    {
        // Cached once, so later speed cuts to the carriage do not slow the spin.
        spinSpeed = gameObject.transform.parent.GetComponent<EnemyCarriage>().moveSpeed;
    }

    public void FixedUpdate()
    {
        transform.Rotate(0f, 0f, -3 * gameObject.transform.parent.GetComponent<EnemyCarriage>().direction * spinSpeed * Time.fixedDeltaTime);

        if (wheelHealth <= 0)
        {
            gameObject.transform.parent.GetComponent<EnemyCarriage>().moveSpeed -= moveSpeedReduction;
            Instantiate(deadWheelPrefab, transform.position, transform.rotation);
            Destroy(gameObject);
            // Destroy is deferred, so disabling stops later physics steps in the same frame from
            // cutting the carriage speed again.
            enabled = false;
        }
    }

    public void DamageEnemyWheel(int damage)
    {
        wheel_Anim.SetTrigger("Damaged");
        wheelHealth -= damage;
    }

}
