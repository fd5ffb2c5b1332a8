/*
 * Drops a unit box from y 3 toward a 10-wide ground box, one 60th of a second per frame, and
 * checks how fast it falls and the one name it prints.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DebugObjectTests
{
    [Fact]
    public void TestControllerFallsAtItsSpeedAndLogsTheColliderItLandsOn()
    {
        Engine.Unload();
        var log = new StringWriter();
        Console.SetOut(log);
        var ground = new GameObject("Ground");
        ground.AddComponent<BoxCollider2D>().size = new Vector2(10, 1);
        var falling = new GameObject("Falling");
        falling.transform.position = new Vector3(0, 3);
        falling.AddComponent<BoxCollider2D>();
        falling.AddComponent<TestController>().speed = 2;

        for (int i = 0; i < 30; i++) Engine.Frame(1 / 60f);

        Assert.Equal(2, falling.transform.position.y, 2);
        Assert.DoesNotContain("Ground", log.ToString());
        // After 0.5 s at speed 2 the centre is at y 2. The box's bottom meets the ground's top at
        // y 0.5 once the centre reaches 1, which happens after 1 s, inside these further 0.75 s.
        for (int i = 0; i < 45; i++) Engine.Frame(1 / 60f);
        Assert.Equal("Ground" + Environment.NewLine, log.ToString());
    }
}
