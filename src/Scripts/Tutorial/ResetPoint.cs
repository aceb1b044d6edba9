/*
 * Registers this point as lastReset on BullKingBossAi or A49ProceduralLevelMaker, chosen by the
 * bullKingBoss and area49 flags. This happens once, when the camera comes within xSpread units to
 * its left.
 */
using UnityEngine;

public class ResetPoint : MonoBehaviour
{    
    public bool bullKingBoss;
    public bool area49;
    int xSpread = 55;    
    bool pointReset;
   
    private void FixedUpdate()
    {        
        if (!pointReset)
        {
            if (bullKingBoss)
            {
                if (AccordionCamera.instance != null)
                {
                    // For example, a point at x = 100 triggers once the camera reaches x = 45.
                    // Destroy(this) removes only this component, so the transform stays valid as
                    // lastReset.
                    if (AccordionCamera.instance.transform.position.x + xSpread >= transform.position.x)
                    {
                        pointReset = true;
                        BullKingBossAi.instance.lastReset = transform;
                        Destroy(this);
                    }
                }
                else if (PublicCamera.instance != null)
                {
                    if (PublicCamera.instance.transform.position.x + xSpread >= transform.position.x)
                    {
                        // Here the component stays, but pointReset stops any further checks.
                        pointReset = true;
                        BullKingBossAi.instance.lastReset = transform;
                        return;
                    }
                }
            }
            
            else if (area49)
            {
                if (AccordionCamera.instance != null)
                {
                    if (AccordionCamera.instance.transform.position.x + xSpread >= transform.position.x)
                    {
                        pointReset = true;
                        A49ProceduralLevelMaker.instance.lastReset = transform;
                        Destroy(this);
                    }
                }
            }
        }
    }
}
