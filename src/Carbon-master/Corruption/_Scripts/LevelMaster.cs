/*
 * Scene singleton holding the qi left in the current zone. FindQi refills qiLeft from GameMaster's
 * qiPerZone and shows the current level on UpgradeSlotTracker.
 */
using UnityEngine;

public class LevelMaster : MonoBehaviour
{

  public int qiLeft;
  [HideInInspector] private GameMaster gm;

  public static LevelMaster instance;

  private void Awake()
  {
    if(instance == null)
    {
      instance = this;
    }
    else if(instance != this)
    {
      Destroy(instance.gameObject);

      instance = this;
    }
  }

  public void FindQi()
  {
    if(GameMaster.gm != null)
    {
      gm = GameMaster.gm;
      qiLeft = gm.qiPerZone;
    }
    else
    {
      Debug.LogError("No GameMaster Found");
    }
    // gm stays null if GameMaster was never found, so the level label is skipped.
    if(UpgradeSlotTracker.instance != null && gm != null)
    {
      UpgradeSlotTracker.instance.UpdateLevel("Level "+gm.level);
    }
  }
}
