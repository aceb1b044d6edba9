using UnityEngine;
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
}
