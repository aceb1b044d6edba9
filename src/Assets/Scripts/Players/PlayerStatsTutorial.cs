/*
 * Tracks the tutorial player's health, qi, weapon and card-driven stat bonuses, and keeps the
 * on-screen hearts, qi counter and weapon slot in step with them. Awake registers the static
 * instance and finds the overlay animator; Start needs GameMasterTutorial.gm,
 * AudioManager.instance and UpgradeSlotTracker.instance to exist already, because it links to them
 * and finds the hearts, qi text and card menu under the tracker. BuffStat changes raw values from
 * a card name, and FixedUpdate recombines them each physics tick into the derived weapon damage
 * values. ChangeWeapon swaps the gun on the arm and its UI icon using prefabs fetched from the
 * CardDatabase object.
 */
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Only one instance is kept. A newer copy destroys the older one's GameObject and takes over the
/// static reference.
/// </summary>
public class PlayerStatsTutorial : MonoBehaviour
{

    [HideInInspector]
    public static PlayerStatsTutorial instance;

    [HideInInspector]
    public Animator UIAnim;

    AudioManager audioManager;

    GameMasterTutorial gm;

    public Animator playerAnim;

    public bool alive;

    /// <summary>
    /// Used elsewhere to heal the player at stage start. Each IronHeart card adds one.
    /// </summary>
    [HideInInspector]
    public int beginStageHealing;

    public int extraJumps;
    public int penetration;


    public int curHealth = 3;
    public int maxHealth = 3;
    /// <summary>
    /// Not read by any shown code.
    /// </summary>
    public int maxMaxHealth = 14;

    #region HeaderStuff
    [SerializeField]
    public Resources resources;

    [Serializable]
    public class Resources
    {
        public UnityEngine.UI.Text qiCount;
    }

    [SerializeField]
    public Menus menus;

    [Serializable]
    public class Menus
    {
        public GameObject cardGain;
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

    public float slashRateChanger = 5f;
    public int slashDamageChanger = 10;
    public int qi;

    public float headShotBoost = 2f;
    public float bodyShotBoost = 1f;

    [HeaderAttribute("Weapon Slots")]
    public GameObject Weapon1;

    [HeaderAttribute("Hearts")]
    public Transform heartParent;
    public GameObject heart;
    public GameObject playerBars;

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
        /// <summary>
        /// The amount copied into overSparringBoost while the OverSparring card is active and
        /// health is 2 or less.
        /// </summary>
        public int overSparringBoostStart = 3;

        public int cqcBoost;

        /// <summary>
        /// Capped at 1 by FixedUpdate.
        /// </summary>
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

    [HideInInspector]
    public Transform playerLocation;
    public ParticleControllerTutorial partController;

    void Awake()
    {
        if (instance == null) //If an instance of this does not already exist
        {
            instance = this; //Set it to this instance
        }
        else
        {
            Destroy(instance.gameObject); //If it already exists, destory it and overwrite
            instance = this;
        }

        // Finds the overlay by name, so a GameObject called "UIOverlay" with an Animator must be
        // in the scene before Awake runs.
        UIAnim = GameObject.Find("UIOverlay").GetComponent<Animator>();
        alive = true;
    }

    // Start is called before the first frame update
    public void Start()
    {
        gm = GameMasterTutorial.gm;
        gm.playerStats = this;

        audioManager = AudioManager.instance;

        // Health always starts full here, so anything that changes curHealth before Start is
        // overwritten.
        curHealth = maxHealth;

        Transform upgradeSlots = UpgradeSlotTracker.instance.gameObject.transform;
        // PlayerBars must be a direct child of the tracker's object, and HeartParent and QiCount
        // direct children of PlayerBars.
        heartParent = upgradeSlots.Find("PlayerBars").gameObject.transform.Find("HeartParent").transform;
        resources.qiCount = upgradeSlots.Find("PlayerBars").gameObject.transform.Find("QiCount").gameObject.GetComponent<UnityEngine.UI.Text>();
        resources.qiCount.text = qi.ToString();

        menus.cardGain = upgradeSlots.Find("CardGain").gameObject;

        // Sets the base value early; FixedUpdate then adds the boosts on each tick.
        damageChangerWeapon = damage;

        statBoost.overSparringBoost = 0;


        SpawnHearts(curHealth);
    }

    public void PlaySound(string soundToPlay)
    {
        audioManager.PlaySound(soundToPlay);
    }

    void FixedUpdate()
    {
        if (statBoost.overSparring == true)
        {
            // OverSparring grants its boost only at low health and drops it above 2, so the bonus
            // switches on and off as health changes.
            if (curHealth <= 2)
            {
                statBoost.overSparringBoost = statBoost.overSparringBoostStart;
            }
            if (curHealth > 2)
            {
                statBoost.overSparringBoost = 0;
            }
        }

        // Example: damage 10, overSparringBoost 3 and cqcBoost 5 give 18; explosive damage only
        // gets the OverSparring part, so 10 becomes 13.
        damageChangerWeapon = damage + statBoost.overSparringBoost + statBoost.cqcBoost;
        explosiveDamageChangerWeapon = explosiveDamage + statBoost.overSparringBoost;

        // Two SpreadReducer cards give 0.5 + 0.5 = 1.0; a third would give 1.5, which is cut back
        // to 1 here.
        if (statBoost.spreadReduction > 1f)
        {
            statBoost.spreadReduction = 1f;
        }
        // maniacOn stays true while the current time is before maniacTime. The check only runs
        // once a Maniac card has raised maniacBoost above zero.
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

        // The qi text is refreshed every tick, so changes to qi made elsewhere still show up.
        resources.qiCount.text = qi.ToString();
        playerAnim.SetFloat("moveSpeed", movementSpeed);
    }

    /// <summary>
    /// Rebuilds the heart row from scratch: existing icons are removed and i full hearts are
    /// created. Unity's Destroy takes effect at the end of the frame, so looping over the children
    /// while destroying them does not skip any.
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
    /// Health is clamped to maxHealth, but the heal sound and particle 7 play even when the player
    /// is already full. The heart icons are not redrawn here.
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

    public void LoseHealth(int x)
    {
        // There is no lower clamp, so health can go below zero. Every call that leaves it at or
        // below zero plays the death sound and calls gm.KILLPlayer again.
        curHealth -= x;
        if (curHealth > 0)
        {
            PlaySound(damageSoundName);
        }
        else if (curHealth <= 0)
        {
            PlaySound(deathSoundName);
            alive = false;
            gm.KILLPlayer(this);
        }
    }

    /// <summary>
    /// Adds x heart objects to the row, then heals 1. Example: maxHealth 3 and x = 2 give 5 max,
    /// and curHealth rises by 1, up to the new maximum.
    /// </summary>
    public void GainMaxHealth(int x)
    {
        maxHealth += x;
        for (int j = 0; j < x; j++)
        {
            Instantiate(heart, heartParent);
        }
        GainHealth(1);

    }

    /// <summary>
    /// Updates both the value and the counter text immediately, then plays the qi particle.
    /// </summary>
    public void increaseQi(int x, string y)
    {
        qi += x;
        resources.qiCount.text = qi.ToString();
        QiParticle();
    }

    public void QiParticle()
    {
        partController.PlayParticle(6);
    }

    /// <summary>
    /// Only the count and text change; no particle plays on a decrease.
    /// </summary>
    public void decreaseQi(int x, string y)
    {
        qi -= x;
        resources.qiCount.text = qi.ToString();
    }

    public void CloseCardGain()
    {
        audioManager.PlaySound("MenuButtonPress");
        menus.cardGain.SetActive(false);
    }

    /// <summary>
    /// Applies a card by exact name match. A name that matches no branch changes nothing, and
    /// effects stack each time the same card is applied.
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
            // Multiplies by 1.5 each time, for example 0.5 to 0.75 to 1.125.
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
            // Max health is raised before healing. The other order would clamp the heal away when
            // health was already full.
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
    /// Replaces the current gun and its UI icon, then opens the munitions market. Both lookups must
    /// recognise weaponString for the Instantiate calls below to have prefabs.
    /// </summary>
    public void ChangeWeapon(string weaponString)
    {
        GameObject newWeapon = LookUpWeapon(weaponString);
        GameObject newUI = LookUpWeaponUi(weaponString);
        GameObject GunToDestroy;
        Weapon1 = newWeapon;

        Transform mainBody = transform.Find("Graphics").transform.Find("body").transform.Find("RightArm");
        // The equipped gun is taken to be the first child of RightArm.
        GunToDestroy = mainBody.GetChild(0).gameObject;

        Destroy(GunToDestroy);

        Transform modeSlot = UIAnim.transform.Find("PlayerBars").transform.Find("WeaponSlot");
        // The weapon icon is the child at index 2 of WeaponSlot, found under the overlay
        // animator's PlayerBars rather than the tracker's.
        Destroy(modeSlot.GetChild(2).gameObject);

        Instantiate(newUI, modeSlot);

        // The new gun is placed at the arm's position and rotation and parented to it, so it
        // follows the arm.
        GameObject newGun = Instantiate(newWeapon, mainBody.position, mainBody.rotation, mainBody);
        GunRotation gunRot = mainBody.GetComponent<GunRotation>();
        // barrelStart is only repointed while GunRotation is enabled; otherwise it keeps its old
        // reference.
        if (gunRot.enabled)
        {
            gunRot.barrelStart = newGun.transform.Find("BarrelStart");
        }

        MunitionsMarket.instance.OpenMunitions();
        MunitionsMarket.instance.OpenMunitionsFirstTime();
        MunitionsBuilding.instance.opened = true;
    }

    /// <summary>
    /// Searches for CardDatabase by name on each call and maps card names to UI prefabs. An unknown
    /// name returns null.
    /// </summary>
    private GameObject LookUpWeaponUi(string weaponString)
    {
        GameObject cardDatabase = GameObject.Find("CardDatabase");
        if (weaponString == "GoldenRevolver Card")
        {
            return cardDatabase.GetComponent<CardImages>().GoldenRevolverUI;
        }
        else if (weaponString == "Tommygun Card")
        {
            return cardDatabase.GetComponent<CardImages>().TommygunUI;
        }
        else if (weaponString == "Shotgun Card")
        {
            return cardDatabase.GetComponent<CardImages>().ShotgunUI;
        }
        else if (weaponString == "GrenadeLauncher Card")
        {
            return cardDatabase.GetComponent<CardImages>().GrenadeLauncherUI;
        }
        else if (weaponString == "ChargeLaserGun Card")
        {
            // The card name is "ChargeLaserGun Card", but the field is ChargeLaserUI.
            return cardDatabase.GetComponent<CardImages>().ChargeLaserUI;
        }
        else if (weaponString == "RPG Card")
        {
            return cardDatabase.GetComponent<CardImages>().RPGUI;
        }
        else if (weaponString == "ThrowingKnife Card")
        {
            return cardDatabase.GetComponent<CardImages>().ThrowingKnifeUI;
        }
        else if (weaponString == "QiBlaster Card")
        {
            return cardDatabase.GetComponent<CardImages>().QiBlasterUI;
        }
        else if (weaponString == "Winchester Card")
        {
            return cardDatabase.GetComponent<CardImages>().WinchesterUI;
        }
        return null;
    }

    /// <summary>
    /// Uses the same name-to-prefab mapping as LookUpWeaponUi, but reads from WeaponDatabase. An
    /// unknown name returns null.
    /// </summary>
    private GameObject LookUpWeapon(string weaponString)
    {
        GameObject cardDatabase = GameObject.Find("CardDatabase");
        WeaponDatabase weapons = cardDatabase.GetComponent<WeaponDatabase>();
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
        return null;
    }
}
