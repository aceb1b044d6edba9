/*
 * Exercises the shop, the munitions market, the card collection and the HUD through small
 * hand-built scenes. Helpers create cards, sounds and pickups as inactive objects, set their
 * fields and only then activate them. Each test then advances frames through Driver and asserts on
 * what the scripts changed. Market and Collection build the shared setup for the market and
 * collection tests, and return the script under test with its scene already stepped once. Card
 * lists are compared through Names, which drops the clone suffix so that spawned copies match
 * their prefab names.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Scenes;

// The shop, the munitions market, the cards and the HUD.
public class ShopCardTests : TestScene
{
    /// <summary>
    /// StartLevel1 returns the spawned player object, and these tests only need its PlayerStats.
    /// </summary>
    static PlayerStats Level1Player() => StartLevel1().GetComponent<PlayerStats>();

    // A sound the level's AudioManager was set up with.
    static AudioSource AddSound(string name)
    {
        // The sound gets its own child source under the AudioManager, and the returned source lets
        // a test check isPlaying after a script asks for the sound by name.
        var sound = new Sound { name = name };
        var source = Add<AudioSource>(Child(AudioManager.instance.gameObject, "Sound_" + name));
        sound.SetSource(source);
        // Append builds a new array, so the sounds already configured keep their places and the
        // new one comes last.
        AudioManager.instance.sounds = AudioManager.instance.sounds.Append(sound).ToArray();
        return source;
    }

    static GameObject Card(string name)
    {
        GameObject card = Driver.Prefab(name);
        // The CardBoost's cardName and the object's name are the same string, so a card can be
        // found either way.
        card.AddComponent<CardBoost>().cardName = name;
        return card;
    }

    static List<GameObject> Cards(params string[] names) => names.Select(Card).ToList();

    /// <summary>
    /// Iterating a Transform yields its direct children in sibling order, and "(Clone)" is stripped
    /// so that instantiated copies compare equal to the prefab names.
    /// </summary>
    static string[] Names(Transform parent) => parent.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")).ToArray();

    // A card for sale as the shop puts it out: it falls to the ground and sells to a player in its trigger.
    static BuffPickups Pickup(string cardName, Vector3 at, bool weapon = false)
    {
        GameObject go = Obj(cardName, at.x, at.y);
        var box = go.AddComponent<BoxCollider2D>();
        // The 2x2 trigger is centred on the card, so a player standing at the same position is
        // inside it and a player 20 units away is not.
        box.size = new Vector2(2, 2);
        box.isTrigger = true;
        var pickup = go.AddComponent<BuffPickups>();
        pickup.cardName = cardName;
        pickup.weapon = weapon;
        // stat is always the opposite of weapon, so each pickup sells as exactly one kind.
        pickup.stat = !weapon;
        Set(pickup, "m_GroundCheck", go.transform);
        // Only the ground layer counts for the card's ground check, which lets it settle on the
        // level's ground.
        Set(pickup, "m_WhatIsGround", (LayerMask)(1 << GroundLayer));
        Set(pickup, "anim", go.AddComponent<Animator>());
        Set(pickup, "qiBack", Add<Image>(Child(go, "QiBack")));
        Set(pickup, "qiCostText", Add<Text>(Child(go, "QiCost")));
        // Activating last lets the pickup wake with every field above already set.
        return Live(pickup);
    }

    static void Interact()
    {
        // E stays down for three frames and one more frame runs after the release, so the
        // interaction has frames to register both the press and the release.
        Driver.Press(KeyCode.E);
        Driver.Steps(3);
        Driver.Release(KeyCode.E);
        Driver.Step();
    }

    // ---- shop ----

    [Fact]
    public void AStatCardSellsForQiToThePlayerAtItWhoInteractsAndRefusesTheShort()
    {
        PlayerStats stats = Level1Player();
        AudioSource gain = AddSound("GainQi"), refused = AddSound("InadequateQi");
        // Worked numbers: with 4 qi and the price of 10 shown below, the first interaction must be
        // refused and leave qi and extraJumps untouched.
        stats.qi = 4;
        BuffPickups card = Pickup("ExtraJump Card", stats.transform.position);
        Image price = card.transform.Find("QiBack").GetComponent<Image>();
        Driver.Run(0.2f);
        Assert.Equal("10", card.transform.Find("QiCost").GetComponent<Text>().text);
        // The price backing is grey while the player cannot pay, and it turns white once qi covers
        // the price.
        Assert.Equal((Color)new Color32(138, 138, 138, 255), price.color);
        Interact();
        Assert.True(refused.isPlaying && stats.extraJumps == 0 && stats.qi == 4);
        // Stopping the refusal sound lets the next check show whether a second refusal played.
        refused.Stop();
        // Twenty units away the player is outside the trigger, so interacting there must not play
        // the refusal sound.
        stats.transform.position += new Vector3(20, 0, 0);
        Driver.Run(0.1f);
        Interact();
        Assert.False(refused.isPlaying);

        stats.transform.position -= new Vector3(20, 0, 0);
        // 4 + 8 = 12 qi covers the price of 10, and the sale leaves 12 - 10 = 2, as asserted
        // below.
        stats.increaseQi(8, "test");
        Driver.Run(0.1f);
        Assert.Equal(Color.white, price.color);
        Interact();
        Assert.True(stats.extraJumps == 1 && stats.qi == 2 && gain.isPlaying && card.GetComponent<Animator>().GetBool("Used"));
        Driver.Run(0.5f);
        // Unity's overloaded == reports a destroyed object as null, which is how these tests check
        // that an object is gone.
        Assert.True(card == null);
        Assert.Empty(Driver.Errors);
    }

    // Level1 with the market, the card database and the munitions building that a weapon card needs.
    static MunitionsMarket Market(out PlayerStats stats)
    {
        stats = Level1Player();
        // UIOverlay comes with the level, but the market needs an UpgradeContents child and the
        // weapon bar needs three slots before the market wakes.
        Transform ui = GameObject.Find("UIOverlay").transform;
        Child(ui.Find("MunitionsMarket").gameObject, "UpgradeContents");
        for (int i = 0; i < 3; i++) Child(ui.Find("PlayerBars/WeaponSlot").gameObject, "Slot" + i);
        GameObject db = Obj("CardDatabase"), shotgun = Driver.Prefab("Shotgun");
        // The BarrelStart child is what the equip test later finds on the arm's instantiated copy.
        Child(shotgun, "BarrelStart");
        db.AddComponent<WeaponDatabase>().Shotgun = shotgun;
        db.AddComponent<CardImages>().ShotgunUI = Driver.Prefab("ShotgunUI");
        db.AddComponent<MunitionsBuilding>();
        var market = db.AddComponent<MunitionsMarket>();
        market.shotgunCards = Cards("Slug", "Choke", "Drum", "Sawn");
        market.statCards = Cards("IronShirt", "DashKing", "Renegade");
        Live(market);
        // One frame lets the newly activated market run its start-up before the test uses it.
        Driver.Step();
        return market;
    }

    [Fact]
    public void BuyingAWeaponCardEquipsItAndOpensTheMunitionsMarketForIt()
    {
        MunitionsMarket market = Market(out PlayerStats stats);
        stats.qi = 10;
        // The purchase goes through with exactly 10 qi.
        Pickup("Shotgun Card", stats.transform.position, weapon: true);
        Driver.Run(0.2f);
        Interact();
        Transform arm = stats.transform.Find("Graphics/body/RightArm");
        Assert.Equal("Shotgun", stats.Weapon1.name);
        // The arm's GunRotation must aim from the barrel of the new shotgun instance, not from the
        // prefab.
        Assert.Same(arm.Find("Shotgun(Clone)/BarrelStart"), arm.GetComponent<GunRotation>().barrelStart);
        Assert.NotNull(GameObject.Find("UIOverlay/PlayerBars/WeaponSlot/ShotgunUI(Clone)"));
        Assert.True(market.munitionsParent.activeSelf && MunitionsBuilding.instance.opened);
        string[] offered = Names(market.upgradeContents);
        // Six distinct names are drawn from a pool of seven, made up of the four shotgun cards and
        // the three stat cards, and no card appears twice.
        Assert.Equal(6, offered.Distinct().Count());
        Assert.Subset(market.shotgunCards.Concat(market.statCards).Select(c => c.name).ToHashSet(), offered.ToHashSet());

        // The display factory is created after the purchase, and only the shotgun display appears
        // even though an RPG prefab is also set.
        var display = Obj("WeaponDisplay").AddComponent<WeaponDisplayFactory>();
        display.Shotgun = Driver.Prefab("ShotgunDisplay");
        display.RPG = Driver.Prefab("RPGDisplay");
        Live(display);
        Driver.Step();
        Assert.Equal(new[] { "ShotgunDisplay" }, Names(display.transform));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void TheMarketOffersWhatIsLeftAndRemovesABoughtCardFromItsList()
    {
        MunitionsMarket market = Market(out PlayerStats stats);
        stats.Weapon1 = Driver.Prefab("Tommygun");
        // Extended is the tommygun's only card, so the offer is that card plus all three stat
        // cards.
        market.tommygunCards = Cards("Extended");
        market.OpenMunitionsFirstTime();
        // The second call must not add another set: the sorted names still list four cards.
        market.OpenMunitionsFirstTime();
        Driver.Step();
        Assert.Equal(new[] { "DashKing", "Extended", "IronShirt", "Renegade" }, Names(market.upgradeContents).OrderBy(n => n));

        // Removing Extended empties tommygunCards, and removing Renegade leaves two stat cards.
        market.RemoveCard("Extended");
        market.RemoveCard("Renegade");
        Assert.True(market.tommygunCards.Count == 0 && market.statCards.Count == 2);
        stats.Weapon1 = Driver.Prefab("Revolver");
        // After the switch to a revolver, a stat card still comes out of statCards, which leaves
        // one.
        market.RemoveCard("DashKing");
        Assert.Single(market.statCards);

        // OpenMunitions toggles the panel: the first call shows it and the second hides it.
        market.OpenMunitions();
        Assert.True(market.munitionsParent.activeSelf);
        market.OpenMunitions();
        Assert.False(market.munitionsParent.activeSelf);
    }

    [Fact]
    public void TheTutorialMarketAndDisplayReadTheTutorialPlayersWeapon()
    {
        PlayerStatsTutorial stats = FlowScenes.Tutorial();
        Child(GameObject.Find("UIOverlay").transform.Find("MunitionsMarket").gameObject, "UpgradeContents");
        stats.Weapon1 = Driver.Prefab("Winchester");
        var market = Obj("Market").AddComponent<MunitionsMarketTutorial>();
        // Only the winchester's card and the stat card are offered, so Slug stays out because
        // Weapon1 is a winchester.
        market.winchesterCards = Cards("Lever");
        market.shotgunCards = Cards("Slug");
        market.statCards = Cards("IronShirt");
        // The display is a child of the market, so it wakes when Live activates the market.
        var display = Child(market.gameObject, "Display").AddComponent<WeaponDisplayFactoryTutorial>();
        display.Winchester = Driver.Prefab("WinchesterDisplay");
        Live(market);
        Driver.Step();
        market.OpenMunitionsFirstTime();
        Assert.Equal(new[] { "IronShirt", "Lever" }, Names(market.upgradeContents).OrderBy(n => n));
        Assert.Equal(new[] { "WinchesterDisplay" }, Names(display.transform));
        // Slug is taken out of shotgunCards even though the equipped weapon is a winchester, so
        // both weapon lists end up empty.
        market.RemoveCard("Slug");
        market.RemoveCard("Lever");
        Assert.Empty(market.shotgunCards.Concat(market.winchesterCards));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void DeletePickupTakesTheLostCardOutOfItsList()
    {
        // Each pickup's cardName matches its object name.
        List<GameObject> Pickups(params string[] names) =>
            names.Select(n => { var p = Driver.Prefab(n).AddComponent<BuffPickups>(); p.cardName = n; return p.gameObject; }).ToList();
        var db = Live(Obj("PickupDatabase").AddComponent<PickupDatabase>());
        db.WeaponDatabase = Pickups("Anvil Card", "PiPa Card");
        db.StatDatabase = Pickups("IronShirt Card");
        db.WeaponUpgradeDatabase = Pickups("Scope Card");
        // Each name is removed from whichever of the three lists holds it, and Nothing Card is in
        // none of them, so it must leave every list as it was without throwing.
        foreach (string card in new[] { "PiPa Card", "Scope Card", "Nothing Card" }) db.DeletePickup(card);
        Assert.Equal("Anvil Card", db.WeaponDatabase.Single().name);
        Assert.True(db.StatDatabase.Count == 1 && db.WeaponUpgradeDatabase.Count == 0);
    }

    [Fact]
    public void BreakHolderStartsItsParticlesAndGoes()
    {
        var holder = Obj("Holder").AddComponent<PickupHolder>();
        holder.particleSpawner = holder.gameObject.AddComponent<ParticleSpawner>();
        ParticleSystem sparks = Add<ParticleSystem>(Child(holder.gameObject, "Sparks"));
        holder.particleSpawner.particles = new[] { sparks };
        // With the spawner disabled, the sparks start only through BreakHolder, as the next two
        // checks show.
        holder.particleSpawner.enabled = false;
        Live(holder);
        Driver.Step();
        Assert.False(sparks.isPlaying);
        holder.BreakHolder();
        Assert.True(sparks.isPlaying);
        // Within a second the holder has destroyed itself.
        Driver.Run(1f);
        Assert.True(holder == null);
    }

    // ---- cards ----

    // The main menu's collection page: the card database, the saved deck and the three collection pages.
    static CollectionManager Collection(out Deck deck)
    {
        // The CanvasGroup is what the drag test reads: its blocksRaycasts is switched off while
        // the card is being dragged.
        GameObject DragCard(string name)
        {
            GameObject card = Card(name);
            card.AddComponent<Draggable>();
            card.AddComponent<LayoutElement>();
            card.AddComponent<CanvasGroup>();
            return card;
        }
        var db = Obj("CardDatabase").AddComponent<cardDatabase>();
        // The names are given unsorted, and the weapon page shows them in alphabetical order.
        db.weaponCards = new[] { "Tommygun Card", "Anvil Card", "PiPa Card" }.Select(DragCard).ToArray();
        db.statCards = new[] { "IronShirt Card", "DashKing Card" }.Select(DragCard).ToArray();
        db.summonCards = new[] { DragCard("BeeHive Card") };
        Live(db);
        deck = Live(Obj("Deck").AddComponent<Deck>());
        GameObject ui = Obj("MainMenuUI");
        ui.AddComponent<Animator>();
        var manager = ui.AddComponent<CollectionManager>();
        GameObject[] pages = new[] { "Weapons", "Stats", "Summons" }.Select(n => Child(ui, n)).ToArray();
        // Each page gets a CollectionContents child, which the manager fills.
        foreach (GameObject page in pages) Child(page, "CollectionContents");
        (manager.weaponParent, manager.statParent, manager.summonParent) = (pages[0], pages[1], pages[2]);
        manager.deck = Child(ui, "DeckContents").transform;
        // The DropZone on the deck contents is what receives OnDrop in the drag test.
        manager.deck.gameObject.AddComponent<DropZone>();
        Live(manager);
        Driver.Step();
        return manager;
    }

    [Fact]
    public void ACollectionCardDraggedOntoTheDeckIsAddedAndSavedAndThePagesShowTheSortedCards()
    {
        CollectionManager manager = Collection(out Deck deck);
        Transform weapons = manager.weaponParent.transform.Find("CollectionContents");
        Assert.Equal(new[] { "Anvil Card", "PiPa Card", "Tommygun Card" }, Names(weapons));
        // Child 1 of the sorted weapon page is PiPa Card.
        GameObject card = weapons.GetChild(1).gameObject;
        var drag = card.GetComponent<Draggable>();
        // The same event data goes through begin, drag, drop and end with pointerDrag set to the
        // card, as the event system would pass it.
        var data = new PointerEventData(null) { pointerDrag = card, position = new Vector2(300, 200) };
        drag.OnBeginDrag(data);
        // During the drag the card is lifted out of CollectionContents onto the page itself, and
        // it stops blocking raycasts.
        Assert.Same(manager.weaponParent.transform, card.transform.parent);
        Assert.False(card.GetComponent<CanvasGroup>().blocksRaycasts);
        drag.OnDrag(data);
        Assert.Equal(300, card.transform.position.x);
        manager.deck.GetComponent<DropZone>().OnDrop(data);
        drag.OnEndDrag(data);
        Driver.Step();

        // Afterwards PiPa sits last on the weapon page, and the deck holds a PiPa card that is
        // saved under cardInDeck0 and can no longer be dragged.
        Assert.Equal(new[] { "Anvil Card", "Tommygun Card", "PiPa Card" }, Names(weapons));
        Assert.True(deck.deck[0].name == "PiPa Card" && PlayerPrefs.GetString("cardInDeck0") == "PiPa Card");
        Assert.Equal(new[] { "PiPa Card" }, Names(manager.deck));
        Assert.False(manager.deck.GetChild(0).GetComponent<Draggable>().enabled);
        manager.StatOn();
        Driver.Step();
        Assert.Equal(new[] { "DashKing Card", "IronShirt Card" }, Names(manager.statParent.transform.Find("CollectionContents")));
        manager.SummonOn();
        Assert.True(manager.summonParent.activeSelf && !manager.statParent.activeSelf && !manager.weaponParent.activeSelf);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void TheDeckFillsFromItsSaveRefusesADuplicateAndRemovesACard()
    {
        // Slots 0, 2 and 3 are saved with slot 1 left empty, and the deck shows the three cards in
        // key order without the gap.
        PlayerPrefs.SetString("cardInDeck0", "Anvil Card");
        PlayerPrefs.SetString("cardInDeck2", "IronShirt Card");
        PlayerPrefs.SetString("cardInDeck3", "BeeHive Card");
        CollectionManager manager = Collection(out Deck deck);
        Assert.Equal(new[] { "Anvil Card", "IronShirt Card", "BeeHive Card" }, Names(manager.deck));

        // A second Anvil is refused: the animator's CardInDeck flag is raised and slot 3 stays
        // null.
        deck.AddCardToDeck("Anvil Card", 3, cardDatabase.instance.weaponCards[1]);
        Driver.Step();
        Assert.True(manager.GetComponent<Animator>().GetBool("CardInDeck") && deck.deck[3] == null);

        // Removing the middle card, IronShirt, rewrites the save so that BeeHive ends up under key
        // 1 and key 2 is left empty.
        deck.RemoveCardFromDeck(manager.deck.GetChild(1).gameObject);
        Driver.Step();
        Assert.Equal(new[] { "Anvil Card", "BeeHive Card" }, Names(manager.deck));
        Assert.True(PlayerPrefs.GetString("cardInDeck1") == "BeeHive Card" && PlayerPrefs.GetString("cardInDeck2") == "");
    }

    [Fact]
    public void AtALevelDeckDrawerDealsTheDecksCardsAndWeaponDrawerThreeWeapons()
    {
        PlayerPrefs.SetString("cardInDeck0", "Anvil Card");
        PlayerPrefs.SetString("cardInDeck1", "DashKing Card");
        // Only the card database and the saved deck that Collection sets up are needed here.
        Collection(out _);
        Transform ui = UIOverlay().transform;
        Child(ui.gameObject, "BossReward");
        GameObject gain = ui.Find("CardGain").gameObject;
        Child(gain, "CardGainHand");
        // The WeaponDrawer sits on the active CardGain panel, and its hand is CardGainHand.
        gain.AddComponent<WeaponDrawer>();
        gain.SetActive(true);
        var drawer = Obj("DeckDrawer").AddComponent<DeckDrawer>();
        drawer.hand = Child(drawer.gameObject, "Hand").transform;
        Live(drawer);
        Driver.Step();
        Assert.Equal(new[] { "Anvil Card", "DashKing Card" }, Names(drawer.hand));
        // Cards dealt into the hand are scaled to 0.8.
        Assert.Equal(0.8f, drawer.hand.GetChild(0).localScale.x, 3);
        // With three weapon cards in the database all three are dealt, in any order, so the test
        // sorts them before comparing.
        Assert.Equal(new[] { "Anvil Card", "PiPa Card", "Tommygun Card" }, Names(gain.transform.Find("CardGainHand")).OrderBy(n => n));
        drawer.SkipCard();
        // SkipCard closes both the card gain panel and the boss reward panel.
        Assert.False(ui.Find("CardGain").gameObject.activeSelf || ui.Find("BossReward").gameObject.activeSelf);
    }

    // ---- HUD ----

    [Fact]
    public void GainIndicatorGivesItsQiToTheLocalPlayerAndRisesAndQiTextShowsIt()
    {
        PlayerStats stats = Level1Player();
        Text text = Live(Obj("Qi").AddComponent<Text>());
        text.gameObject.AddComponent<QiText>();
        var gain = Obj("Gain").AddComponent<GainIndicator>();
        // The indicator carries 5 qi and rises at 2 units per second.
        gain.qiGain = 5;
        gain.riseSpeed = 2;
        Live(gain);
        Driver.Run(1f);
        Assert.True(stats.qi == 5 && text.text == "5");
        // After one second at speed 2 it has risen from 0 to about 2, and the check allows one
        // decimal place.
        Assert.Equal(2f, gain.transform.position.y, 1);
        Assert.Empty(Driver.Errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GainParticleFliesToThePlayerAndGivesQiOrHealth(bool qi)
    {
        PlayerStats stats = Level1Player();
        // LoseHealth(1) leaves curHealth at 2, so a health particle brings it to 3 and a qi
        // particle leaves it at 2.
        stats.LoseHealth(1);
        AudioSource gain = AddSound("GainQi");
        var particle = Obj("Coin", 3, 4).AddComponent<GainParticle>();
        particle.qi = qi;
        particle.health = !qi;
        // The particle waits 0.2 s before moving, so at 0.15 s it is still at y 4.
        particle.startMoveTime = 0.2f;
        Live(particle);
        Driver.Run(0.15f);
        Assert.True(particle.transform.position.y == 4);
        Driver.Run(0.5f);
        // By 0.65 s it has reached the player and been destroyed, and GainQi plays only for the qi
        // kind.
        Assert.True(particle == null && gain.isPlaying == qi && stats.curHealth == (qi ? 2 : 3));
    }

    [Fact]
    public void WeaponUICoolDownShowsTheSecondsLeft()
    {
        var coolDown = Obj("WeaponUI").AddComponent<WeaponUICoolDown>();
        coolDown.coolDown = Child(coolDown.gameObject, "CoolDown");
        Text text = coolDown.coolDown.AddComponent<Text>();
        coolDown.coolDown.SetActive(false);
        // A 2.5 s cooldown shows "3" after two frames, so the seconds left are rounded up. One
        // second later it shows "2", and once 2.5 s have passed in total the display is hidden.
        Live(coolDown).WeaponUsed(2.5f);
        Driver.Steps(2);
        Assert.True(coolDown.coolDown.activeSelf && text.text == "3");
        Driver.Run(1f);
        Assert.Equal("2", text.text);
        Driver.Run(1.6f);
        Assert.False(coolDown.coolDown.activeSelf);
    }
}
