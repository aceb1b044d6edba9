/*
 * Holds Inspector-assigned objects that stand for upgrade buffs, grouped under Inspector headers
 * for guns, stats and summons. Each field name ends in Buff. The class only stores the references
 * and reads none of them itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeImages : MonoBehaviour
{
    [Header("Guns")]
    public GameObject ShotGunBuff;
    public GameObject TommygunBuff;
    public GameObject GoldenRevolverBuff;
    public GameObject GrenadeLauncherBuff;
    public GameObject ChargeLaserBuff;
    public GameObject RPGBuff;
    public GameObject ThrowingKnifeBuff;
    public GameObject WinchesterBuff;

    [Header("Stats")]
    public GameObject AirSlingerBuff;
    public GameObject GroundSlingerBuff;
    public GameObject ManiacBuff;
    public GameObject ViciousHeartBuff;
    public GameObject DashKingBuff;
    public GameObject QiBlasterBuff;
    public GameObject BodyShotterBuff;
    public GameObject CQCKingBuff;
    public GameObject DrawBuff;
    public GameObject RecoilReducerBuff;
    public GameObject SpreadReducerBuff;
    public GameObject RenegadeBuff;
    public GameObject BossHunterBuff;
    public GameObject DeathStareBuff;
    public GameObject ExtraDynamiteBuff;
    public GameObject FlamingBulletsBuff;
    public GameObject HeadRemoverBuff;
    public GameObject ExtraJumpBuff;
    public GameObject IronShirtBuff;
    public GameObject IronHeartBuff;
    public GameObject JumpForJoyBuff;
    public GameObject LoadedBulletsBuff;
    public GameObject OverCaffinatedTeaBuff;
    public GameObject OverSparringBuff;
    public GameObject RefinedGunpowderBuff;
    public GameObject ShaolinSwiftnessBuff;

    [Header("Summon")]
    public GameObject BeeHiveBuff;
    public GameObject CowboyGhostBuff;
}
