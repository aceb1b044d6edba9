using UnityEngine;

public class BodyDamaged : MonoBehaviour
{
    public Animator _Anim;
    public Enemy enemyParent;
    // Start is called before the first frame update
    void Start()
    {
        enemyParent = transform.parent.transform.parent.GetComponent<Enemy>();
    }

    public void dmgEnemy(int damage)
    {
        if(damage > 0)
        {
            enemyParent.DmgEnemy(damage);
        }

        _Anim.SetTrigger("BodyDamaged");
    }
}
