using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class MapObjectTests : TestScene
{
    [Fact]
    public void BarrelSpawnerRollsBarrelsThatAreRemovedBelowTheMap()
    {
        GameObject barrel = Driver.Prefab("Barrel");
        var rb = barrel.AddComponent<Rigidbody2D>();
        var script = barrel.AddComponent<Barrel>();
        script.rb = rb;
        foreach (string bound in new[] { "L", "R", "G", "Image" })
            new GameObject(bound).transform.SetParent(barrel.transform, false);
        script.lBound = barrel.transform.Find("L");
        script.rBound = barrel.transform.Find("R");
        script.gBound = barrel.transform.Find("G");
        script.imageToRotate = barrel.transform.Find("Image");

        var spawner = Obj("BarrelSpawner", 0, 0).AddComponent<BarrelSpawner>();
        spawner.barrelPrefab = barrel;
        spawner.barrelSpawnGap = 4;
        spawner.movingLeft = true;
        Live(spawner);

        Driver.Run(4.1f);
        GameObject rolling = GameObject.Find("Barrel(Clone)");
        Assert.NotNull(rolling);
        Assert.True(rolling.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.True(rolling.transform.position.x < 0);

        Driver.Run(2f);
        Assert.True(rolling == null);
    }

    // A kinematic body tagged Player.
    static GameObject Player(float x, float y)
    {
        GameObject go = Obj("Player", x, y);
        go.tag = "Player";
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void PlatSpawnerSendsAPlatformAlongItsTrackEveryThreeSeconds()
    {
        var spawner = Obj("PlatSpawner", 5, 0).AddComponent<PlatSpawner>();
        GameObject plat = Driver.Prefab("Plat");
        plat.AddComponent<PlatformOnTrack>();
        Scenes.Set(spawner, "mobilePlat", plat);
        spawner.up = true;
        Live(spawner);

        Driver.Run(1f);
        Transform first = GameObject.Find("Plat(Clone)").transform;
        Assert.Equal(5, first.position.x);
        Assert.InRange(first.position.y, 8.4f, 8.8f);
        Driver.Run(2.1f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Untagged").Count(o => o.name == "Plat(Clone)"));
    }

    [Fact]
    public void FlyingSandFliesThenSinksAndLetsItsRidersGo()
    {
        GameObject go = Obj("FlyingSandSpawner");
        var spawner = go.AddComponent<FlyingSandSpawner>();
        spawner.flyingSand = new[] { Driver.Prefab("FlyingSand") };
        spawner.flyingSand[0].AddComponent<FlyingSand>().moveSpeed = new Vector2(-2, 0);
        (spawner.sandSpawnMin, spawner.sandSpawnMax) = (Scenes.Child(go, "Min").transform, Scenes.Child(go, "Max", 10, 4).transform);
        (spawner.maxOnly, spawner.destructTime) = (true, 1);
        Live(spawner);

        Driver.Run(0.05f);
        Transform flying = GameObject.Find("FlyingSand(Clone)").transform;
        Assert.Equal(4, flying.position.y);
        var rider = new GameObject("Rider") { tag = "Player" };
        rider.transform.SetParent(flying);
        Driver.Run(1f);
        Assert.InRange(flying.position.x, 7.8f, 8.1f);
        Driver.Run(1f);
        Assert.InRange(flying.position.x, 7.8f, 8.1f);
        Assert.InRange(flying.position.y, 1.8f, 2.1f);
        Driver.Run(5.1f);
        Assert.True(flying == null);
        Assert.True(rider != null && rider.transform.parent == null);
    }

    [Fact]
    public void FloatingSandBobsBetweenItsLimitsOnlyOnTheServer()
    {
        foreach (bool server in new[] { false, true })
        {
            Driver.Reset();
            if (server) Live(Obj("NetworkManager").AddComponent<NetworkManager>()).StartHost();
            var sand = Obj("FloatingSand").AddComponent<FloatingSand>();
            (sand.upLimit, sand.downLimit, sand.moveSpeed) = (1, -1, 2);
            Live(sand);
            var heights = new List<float>();
            for (int i = 0; i < 240; i++, Driver.Step()) heights.Add(sand.transform.position.y);
            Assert.Equal(server ? (-1, 1) : (0, 0), (System.Math.Round(heights.Min(), 1), System.Math.Round(heights.Max(), 1)));
        }
    }

    [Fact]
    public void ElevatorGoesUpAfterItsWaitOnlyWhenSetToMove()
    {
        var elevator = Obj("Elevator").AddComponent<Elevator>();
        elevator.anim = elevator.gameObject.AddComponent<Animator>();
        elevator.timeToUpMin = elevator.timeToUpMax = 2;
        Live(elevator);
        Driver.Run(2.5f);
        Assert.False(elevator.anim.GetBool("Up"));
        elevator.upMove = true;
        Driver.Run(1f);
        Assert.True(elevator.anim.GetBool("Up"));
    }

    [Fact]
    public void HangingBlockFreezesAndSplashesWhenItFallsInTheWater()
    {
        GameObject water = Ground(0, 0, 10, 2);
        water.tag = "Water";
        water.GetComponent<BoxCollider2D>().isTrigger = true;
        GameObject go = Obj("HangingBlock", 0, 5);
        var block = go.AddComponent<HangingBlock>();
        (block.anim, block.rb, block.splashPrefab) = (go.AddComponent<Animator>(), go.AddComponent<Rigidbody2D>(), Driver.Prefab("Splash"));
        go.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        block.splashOffset = new Vector3(0, -1, 0);
        Live(block);

        Driver.Run(1.5f);
        Assert.True(block.anim.GetBool("HitWater"));
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, block.rb.constraints);
        float y = go.transform.position.y;
        Assert.InRange(y, 1, 2.5f);
        Assert.Equal(y - 1, GameObject.Find("Splash(Clone)").transform.position.y, 1);
        Driver.Run(0.5f);
        Assert.Equal(y, go.transform.position.y);
    }

    [Fact]
    public void RotatingAndDriftingObjectsTurnAndMoveEachFixedStep()
    {
        Live(Obj("Wheel").AddComponent<RotateObject>()).rotateSpeed = 2;
        Live(Obj("Cloud").AddComponent<RainbowCloud>()).movement = new Vector2(0.1f, 0);
        Driver.Run(0.2f);
        Assert.Equal(20, GameObject.Find("Wheel").transform.eulerAngles.z, 1);
        Assert.Equal(1, GameObject.Find("Cloud").transform.position.x, 2);
    }

    [Fact]
    public void SandBlockCrumblesUnderAnEnemyButNotUnderAPlayer()
    {
        GameObject go = Obj("SandBlock");
        var sand = go.AddComponent<SandBlock>();
        sand.anim = go.AddComponent<Animator>();
        GameObject trigger = Scenes.Child(go, "Activator", 0, 0.5f);
        trigger.AddComponent<BoxCollider2D>().isTrigger = true;
        trigger.AddComponent<SandBlockActivator>().sandBlock = sand;
        Live(sand);
        Player(0, 0.5f);
        Driver.Run(0.5f);
        Assert.False(sand.anim.GetBool("Crumble"));

        Live(Scenes.Enemy(0, 0));
        Driver.Run(0.1f);
        Assert.True(sand.anim.GetBool("Crumble") && go != null);
        Driver.Run(0.5f);
        Assert.True(go == null);
    }

    [Fact]
    public void SandDatabaseSpawnsTheChosenSandBlock()
    {
        var db = Live(Obj("SandDatabase").AddComponent<SandDatabase>());
        db.sandBlocks = new[] { Driver.Prefab("Sand1x1"), Driver.Prefab("Sand2x2") };
        db.SpawnSand(new Vector2(3, 4), 1);
        Assert.Equal(new Vector3(3, 4, 0), GameObject.Find("Sand2x2(Clone)").transform.position);
        Assert.Null(GameObject.Find("Sand1x1(Clone)"));
    }

    [Fact]
    public void StartingZonePlantsCactiUpToTheFirstZoneAndTheLineCountsOnlyAfterTheStart()
    {
        GameObject go = Obj("StartingZone");
        var zone = go.AddComponent<StartingZone>();
        zone.m_CactusParent = Scenes.Add<Tilemap>(Scenes.Child(go, "Cacti"));
        zone.decor = new TileBase[] { ScriptableObject.CreateInstance<Tile>() };
        (zone.topLeftSand, zone.cactusMinSpace, zone.cactusMaxSpace) = (new Vector2Int(0, 3), 10, 10);
        zone.firstZonePoint = Scenes.Child(go, "FirstZone", 45).transform;
        GameObject line = Scenes.Child(go, "StartLine", 20);
        line.AddComponent<BoxCollider2D>().isTrigger = true;
        line.AddComponent<StartingLinePasser>().startingZone = zone;
        Live(zone);
        Driver.Step();
        Assert.Equal(new[] { 10, 20, 30, 40 }, Enumerable.Range(0, 50).Where(x => zone.m_CactusParent.HasTile(new Vector3Int(x, 3, 0))));

        Transform player = Player(20, 0).transform;
        Driver.Run(0.5f);
        Assert.False(zone.PlayerPastGo);
        player.position = new Vector3(10, 0, 0);
        Driver.Run(2f);
        player.position = new Vector3(20, 0, 0);
        Driver.Step();
        Assert.True(zone.PlayerPastGo);
    }
}
