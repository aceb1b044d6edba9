/*
 * Forwards damage from a body hitbox to the Enemy or EnemyTutorial two levels up its hierarchy,
 * chosen by the tutorial flag, and plays the hit animation.
 */
using UnityEngine;

public class BodyDamaged : MonoBehaviour
{
    public Animator _Anim;
    public Enemy enemyParent;
    public EnemyTutorial enemyParentTutorial;
    public bool tutorial;
    // Start is called before the first frame update
    void Start()
    {
        if(!tutorial)
        {
            enemyParent = transform.parent.transform.parent.GetComponent<Enemy>();
        }
        else
        {
            enemyParentTutorial = transform.parent.transform.parent.GetComponent<EnemyTutorial>();
        }
    }

    public void dmgEnemy(int damage)
    {
        // Zero or negative damage still plays the animation but leaves health alone.
        if(damage > 0)
        {
            if(!tutorial)
            {
                enemyParent.DmgEnemy(damage);
            }
            else
            {
                enemyParentTutorial.DmgEnemy(damage);
            }
        }

        _Anim.SetTrigger("BodyDamaged");
    }
}
