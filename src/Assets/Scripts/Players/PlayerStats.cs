using Mirror;
using UnityEngine;
using System;

/// <summary>
/// Stats for one player object. Every player in the session has one, but only the copy this machine
/// plays drives the HUD.
/// </summary>
public class PlayerStats : NetworkBehaviour
{

    [HideInInspector]
    public static PlayerStats instance;

    [HideInInspector]
    public Animator UIAnim;

    AudioManager audioManager;

    GameMaster gm;

    public Animator playerAnim;

    public bool alive;

    [HideInInspector]
    public int beginStageHealing;

    public int extraJumps;

    public int curHealth = 3;
    public int maxHealth = 3;

    #region HeaderStuff
    [SerializeField]
    public Resources resources;

    [Serializable]
    public class Resources
    {
        public UnityEngine.UI.Text qiCount;
    }

    [HeaderAttribute("Health")]
    public int invulnerableDuration = 3;
    [HeaderAttribute("Movement")]
    public float movementSpeed = 37f;
    public float jumpForce = 25.5f;
    public float dashingTimeMax = 0.5f;
    [HeaderAttribute("Damage")]
    public int damage = 10;
    [HideInInspector]
    public int damageChangerWeapon = 10;
    public int allyDamage = 10;
    public int explosiveDamage = 10;
    [HideInInspector]
    public int explosiveDamageChangerWeapon = 10;
    public float fireRateChanger = 5f;

    public int qi;

    public float headShotBoost = 2f;
    public float bodyShotBoost = 1f;

    [HeaderAttribute("Weapon Slots")]
    public GameObject Weapon1;

    [HeaderAttribute("Hearts")]
    public Transform heartParent;
    public GameObject heart;

    [HeaderAttribute("Sounds")]
    public string deathSoundName = "PlayerDmgPang";
    public string damageSoundName = "PlayerDmgPang";
    #endregion

    [SerializeField]
    public Allies allies;

    [SerializeField]
    public StatBoost statBoost;

    [Serializable]
    public class Allies
    {
        public bool beeHive;
        public bool cowboyGhost;
    }

    [Serializable]
    public class StatBoost
    {
        public bool bossHunter;
        public bool deathStare;
        public int deathStareDamage = 10;


        public bool loadedBullets;

        public bool overSparring;
        [HideInInspector]
        public int overSparringBoost;
        public int overSparringBoostStart = 3;

        public int cqcBoost;

        public float spreadReduction;

        public float recoilReduction;

        public int firstShotBoost;

        public bool renegade;

        public float airShotBoost;
        public float groundShotBoost;
        public float maniacBoost;
        public bool maniacOn;
        public float maniacTime;
        public bool viciousHeartBoost;
    }

    public ParticleController partController;

    void Awake()
    {
        // ChangeWeapon later searches this overlay's transform for PlayerBars/WeaponSlot, so the
        // overlay must exist when the player spawns.
        UIAnim = GameObject.Find("UIOverlay").GetComponent<Animator>();
        alive = true;
    }

    // Start is called before the first frame update
    public void Start()
    {
        // Every player object has stats; the instance, and the game master's, is the one this machine plays
        if (isLocalPlayer)
        {
            instance = this;
            GameMaster.gm.playerStats = this;
        }

        gm = GameMaster.gm;
        // Every player's stats are registered here, not just the local one.
        gm.allPlayerStats.Add(this);

        audioManager = AudioManager.instance;

        // Health always starts full, whatever curHealth held before Start.
        curHealth = maxHealth;

        // The HUD bars are looked up by child name under the UpgradeSlotTracker object. Renaming
        // PlayerBars, HeartParent or QiCount breaks this lookup.
        Transform upgradeSlots = UpgradeSlotTracker.instance.gameObject.transform;
        heartParent = upgradeSlots.Find("PlayerBars").gameObject.transform.Find("HeartParent").transform;
        resources.qiCount = upgradeSlots.Find("PlayerBars").gameObject.transform.Find("QiCount").gameObject.GetComponent<UnityEngine.UI.Text>();

        // Seeded here so the value is right before the first FixedUpdate rebuilds it.
        damageChangerWeapon = damage;

        statBoost.overSparringBoost = 0;

        // The HUD shows the player this machine plays
        if (instance == this)
        {
            resources.qiCount.text = qi.ToString();
            // Health equals maxHealth at this point, so one heart is spawned per point of max
            // health.
            SpawnHearts(curHealth);
        }
    }

    void FixedUpdate()
    {
        // With OverSparring, 2 health or less gives the full start boost (3 by default); anything
        // above 2 gives none.
        if (statBoost.overSparring == true)
        {
            if (curHealth <= 2)
            {
                statBoost.overSparringBoost = statBoost.overSparringBoostStart;
            }
            if (curHealth > 2)
            {
                statBoost.overSparringBoost = 0;
            }
        }

        // Rebuilt from the base values every tick, so card buffs to damage or cqcBoost show up on
        // the next tick. Example: damage 10, overSparringBoost 3, cqcBoost 5 gives 18.
        damageChangerWeapon = damage + statBoost.overSparringBoost + statBoost.cqcBoost;
        explosiveDamageChangerWeapon = explosiveDamage + statBoost.overSparringBoost;

        // Capped at 1. Two SpreadReducer cards reach 1.0; a third would make 1.5 and is clamped
        // back to 1.
        if (statBoost.spreadReduction > 1f)
        {
            statBoost.spreadReduction = 1f;
        }
        // maniacOn is only updated once a Maniac card has made maniacBoost positive. It stays true
        // while Time.time is before maniacTime.
        if (statBoost.maniacBoost > 0f)
        {
            if (Time.time < statBoost.maniacTime)
            {
                statBoost.maniacOn = true;
            }
            else
            {
                statBoost.maniacOn = false;
            }
        }

        playerAnim.SetFloat("moveSpeed", movementSpeed);

        // the qi text and the hearts show this machine's player's qi and health left
        if (instance == this)
        {
            resources.qiCount.text = qi.ToString();
            // Hearts are filled by index, so with curHealth 2 and three hearts, hearts 0 and 1 are
            // full and heart 2 is empty. The heart count itself changes only through SpawnHearts.
            for (int j = 0; j < heartParent.childCount; j++)
            {
                heartParent.GetChild(j).GetComponent<Animator>().SetBool("HeartFull", j < curHealth);
            }
        }
    }

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame. The old hearts are still children
    /// during this call, which is why they can be looped over while being destroyed.
    /// </summary>
    public void SpawnHearts(int i)
    {
        foreach (Transform child in heartParent)
        {
            Destroy(child.gameObject);
        }
        for (int j = 0; j < i; j++)
        {
            GameObject newHeart = Instantiate(heart, heartParent);
            newHeart.GetComponent<Animator>().SetBool("HeartFull", true);
        }
    }

    /// <summary>
    /// Clamped at maxHealth. The sound and particle play even when health was already full.
    /// </summary>
    public void GainHealth(int x)
    {
        curHealth += x;
        if (curHealth > maxHealth)
        {
            curHealth = maxHealth;
        }
        audioManager.PlaySound("Heal");
        partController.PlayParticle(7);

    }

    /// <summary>
    /// Health is not clamped at zero. Any result of 0 or below counts as death and is reported to
    /// GameMaster.
    /// </summary>
    public void LoseHealth(int x)
    {
        curHealth -= x;
        if (curHealth > 0)
        {
            audioManager.PlaySound(damageSoundName);
        }
        else if (curHealth <= 0)
        {
            audioManager.PlaySound(deathSoundName);
            alive = false;
            gm.KILLPlayer(this);
        }
    }

    /// <summary>
    /// The qi text only changes for the local player's stats, but the particle plays for every
    /// player.
    /// </summary>
    public void increaseQi(int x, string y)
    {
        qi += x;
        if (instance == this)
        {
            resources.qiCount.text = qi.ToString();
        }
        QiParticle();
    }

    public void QiParticle()
    {
        partController.PlayParticle(6);
    }

    public void decreaseQi(int x)
    {
        // Not clamped, so qi goes below zero if x is larger than the current amount.
        qi -= x;
        if (instance == this)
        {
            resources.qiCount.text = qi.ToString();
        }
    }

    // GameMaster has done the rewards; the dead enemy goes for every client
    public void KillEnemy(Enemy _enemy)
    {
        NetworkServer.Destroy(_enemy.gameObject);
    }

    public void LoadNextLevel()
    {
        SceneLoader.instance.LoadNextLevel();
    }

    /// <summary>
    /// Card names must match exactly, including the " Card" suffix. A name that is not listed
    /// changes nothing.
    /// </summary>
    public void BuffStat(string cardName)
    {
        if (cardName == "AirSlinger Card")
        {
            statBoost.airShotBoost += 0.4f;
        }
        else if (cardName == "GroundSlinger Card")
        {
            statBoost.groundShotBoost += 0.3f;
        }
        else if (cardName == "Maniac!! Card")
        {
            statBoost.maniacBoost += 5f;
        }
        else if (cardName == "ViciousHeart Card")
        {
            statBoost.viciousHeartBoost = true;
        }
        else if (cardName == "DashKing Card")
        {
            // Grows by half of the current value, so stacks compound: 0.5, then 0.75, then 1.125.
            dashingTimeMax += dashingTimeMax / 2;
        }
        else if (cardName == "BodyShotter Card")
        {
            bodyShotBoost += 0.3f;
        }
        else if (cardName == "CQCKing Card")
        {
            statBoost.cqcBoost += 5;
        }
        else if (cardName == "SpreadReducer Card")
        {
            statBoost.spreadReduction += 0.5f;
        }
        else if (cardName == "RecoilReducer Card")
        {
            statBoost.recoilReduction += 0.5f;
        }
        else if (cardName == "Draw!!! Card")
        {
            statBoost.firstShotBoost += 5;
        }
        else if (cardName == "Renegade Card")
        {
            statBoost.renegade = true;
        }
        else if (cardName == "ExtraJump Card")
        {
            extraJumps += 1;
        }
        else if (cardName == "HeartBoost Card")
        {
            // Capped by GainHealth, so this does nothing at full health.
            GainHealth(1);
        }
        else if (cardName == "HeadRemover Card")
        {
            headShotBoost += 0.5f;
        }
        else if (cardName == "ShaolinSwiftness Card")
        {
            movementSpeed += 8;
        }
        else if (cardName == "IronShirt Card")
        {
            // maxHealth is raised before healing so the clamp in GainHealth lets the extra point
            // through. Example: 3/3 becomes 4/4.
            maxHealth += 1;
            GainHealth(1);
        }
        else if (cardName == "IronHeart Card")
        {
            beginStageHealing += 1;
        }
        else if (cardName == "OverSparring Card")
        {
            statBoost.overSparring = true;
        }
        else if (cardName == "BossHunter Card")
        {
            statBoost.bossHunter = true;
        }
        else if (cardName == "JumpForJoy Card")
        {
            jumpForce += 3f;
        }
        else if (cardName == "DeathStare Card")
        {
            statBoost.deathStare = true;
        }
        else if (cardName == "RefinedGunpowder Card")
        {
            damage += 3;
        }
        else if (cardName == "ExtraDynamite Card")
        {
            explosiveDamage += 3;
        }
        else if (cardName == "OverCaffinatedTea Card")
        {
            fireRateChanger += 2f;
        }
        else if (cardName == "LoadedBullets Card")
        {
            statBoost.loadedBullets = true;
        }
    }

    /// <summary>
    /// weaponString must be one of the names the two lookups know. An unknown name returns null
    /// prefabs for both.
    /// </summary>
    public void ChangeWeapon(string weaponString)
    {
        GameObject newWeapon = LookUpWeapon(weaponString);
        GameObject newUI = LookUpWeaponUi(weaponString);
        GameObject GunToDestroy;
        Weapon1 = newWeapon;

        Transform mainBody = transform.Find("Graphics").transform.Find("body").transform.Find("RightArm");
        // The gun is expected to be child 0 of RightArm.
        GunToDestroy = mainBody.GetChild(0).gameObject;

        // The old gun is only removed at the end of the frame, after the new one has been
        // parented.
        Destroy(GunToDestroy);

        Transform modeSlot = UIAnim.transform.Find("PlayerBars").transform.Find("WeaponSlot");
        // The weapon icon is expected at child index 2 of WeaponSlot.
        Destroy(modeSlot.GetChild(2).gameObject);

        Instantiate(newUI, modeSlot);

        GameObject newGun = Instantiate(newWeapon, mainBody.position, mainBody.rotation, mainBody);
        GunRotation gunRot = mainBody.GetComponent<GunRotation>();
        // Only an enabled GunRotation gets pointed at the new gun's BarrelStart.
        if (gunRot.enabled)
        {
            gunRot.barrelStart = newGun.transform.Find("BarrelStart");
        }

        MunitionsMarket.instance.OpenMunitions();
        MunitionsMarket.instance.OpenMunitionsFirstTime();
        MunitionsBuilding.instance.opened = true;
    }

    /// <summary>
    /// Must list the same card names as LookUpWeapon so the icon and gun stay paired.
    /// </summary>
    private GameObject LookUpWeaponUi(string weaponString)
    {
        CardImages cardImages = GameObject.Find("CardDatabase").GetComponent<CardImages>();
        if (weaponString == "GoldenRevolver Card")
        {
            return cardImages.GoldenRevolverUI;
        }
        else if (weaponString == "Tommygun Card")
        {
            return cardImages.TommygunUI;
        }
        else if (weaponString == "Shotgun Card")
        {
            return cardImages.ShotgunUI;
        }
        else if (weaponString == "GrenadeLauncher Card")
        {
            return cardImages.GrenadeLauncherUI;
        }
        else if (weaponString == "ChargeLaserGun Card")
        {
            return cardImages.ChargeLaserUI;
        }
        else if (weaponString == "RPG Card")
        {
            return cardImages.RPGUI;
        }
        else if (weaponString == "ThrowingKnife Card")
        {
            return cardImages.ThrowingKnifeUI;
        }
        else if (weaponString == "QiBlaster Card")
        {
            return cardImages.QiBlasterUI;
        }
        else if (weaponString == "Winchester Card")
        {
            return cardImages.WinchesterUI;
        }
        else if (weaponString == "M8 Card")
        {
            return cardImages.M8UI;
        }
        else if (weaponString == "Anvil Card")
        {
            return cardImages.AnvilUI;
        }
        else if (weaponString == "FartGun Card")
        {
            return cardImages.FartGunUI;
        }
        else if (weaponString == "RayGun Card")
        {
            return cardImages.RayGunUI;
        }
        else if (weaponString == "FireCracker Card")
        {
            return cardImages.FireCrackerUI;
        }
        else if (weaponString == "PiPa Card")
        {
            return cardImages.PiPaUI;
        }
        else if (weaponString == "RainbowShooter Card")
        {
            return cardImages.RainbowShooterUI;
        }
        else if (weaponString == "MaJiangLauncher Card")
        {
            return cardImages.MaJiangLauncherUI;
        }
        return null;
    }

    private GameObject LookUpWeapon(string weaponString)
    {
        WeaponDatabase weapons = GameObject.Find("CardDatabase").GetComponent<WeaponDatabase>();
        if (weaponString == "GoldenRevolver Card")
        {
            return weapons.GoldenRevolver;
        }
        else if (weaponString == "Tommygun Card")
        {
            return weapons.Tommygun;
        }
        else if (weaponString == "Shotgun Card")
        {
            return weapons.Shotgun;
        }
        else if (weaponString == "GrenadeLauncher Card")
        {
            return weapons.GrenadeLauncher;
        }
        else if (weaponString == "ChargeLaserGun Card")
        {
            return weapons.ChargeLaser;
        }
        else if (weaponString == "RPG Card")
        {
            return weapons.RPG;
        }
        else if (weaponString == "ThrowingKnife Card")
        {
            return weapons.ThrowingKnife;
        }
        else if (weaponString == "QiBlaster Card")
        {
            return weapons.QiBlaster;
        }
        else if (weaponString == "Winchester Card")
        {
            return weapons.Winchester;
        }
        else if (weaponString == "M8 Card")
        {
            return weapons.M8;
        }
        else if (weaponString == "Anvil Card")
        {
            return weapons.Anvil;
        }
        else if (weaponString == "FartGun Card")
        {
            return weapons.FartGun;
        }
        else if (weaponString == "RayGun Card")
        {
            return weapons.RayGun;
        }
        else if (weaponString == "FireCracker Card")
        {
            return weapons.FireCracker;
        }
        else if (weaponString == "PiPa Card")
        {
            return weapons.PiPa;
        }
        else if (weaponString == "RainbowShooter Card")
        {
            return weapons.RainbowShooter;
        }
        else if (weaponString == "MaJiangLauncher Card")
        {
            return weapons.MaJiangLauncher;
        }
        return null;
    }
}
