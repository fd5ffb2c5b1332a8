/*
 * Plays the game through the scene that GameScene.Load builds and through Program.Run's text
 * commands, then checks game state, the lines GameScene.Show lists and what is printed. xUnit
 * makes a new instance of the class for each test, so each test gets its own freshly loaded
 * GameManager. The helpers send commands in order and capture printed output by swapping
 * Console.Out, restoring it even if a command throws. They also gather the enemy controllers under
 * the spawner's spawn points. Several tests first replay the tutorial's opening or the whole
 * tutorial script.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's jobs, played through the scene that the start loads and the start's own commands.
/// </summary>
public class GameTests
{
    readonly GameManager game = GameScene.Load();

    static void Run(params string[] lines)
    {
        foreach (var line in lines) Program.Run(line);
    }

    static string Log(params string[] lines) => Capture(() => Run(lines));

    static string Capture(Action action)
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// A prefix match, so "Moon" also matches any longer name that begins with it.
    /// </summary>
    static bool Shows(string start) => GameScene.Show().Any(line => line.StartsWith(start));

    /// <summary>
    /// Goes through the spawn points in the spawner's order and through each point's children in
    /// order, so Single, Last and the West-then-East check depend on that order. A child without an
    /// EnemyController gives null.
    /// </summary>
    IEnumerable<EnemyController> Enemies() => game.waveSpawner.spawnLocations
        .SelectMany(s => Enumerable.Range(0, s.Value.childCount).Select(i => s.Value.GetChild(i).GetComponent<EnemyController>()));

    // The title click, then the first popup closed and the first enemy spawned.
    static void StartTutorial() => Run("click 0", "wait 5", "press OK", "wait 0.6");

    /// <summary>
    /// The path climbs four folders from the test's output folder to the example script; what the
    /// script prints is captured and discarded.
    /// </summary>
    static void PlayTutorial() => Log(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "../../../../example/tutorial.txt")));

    [Fact]
    public void TheFirstLeftClickTakesTheCameraUpAtNightAndOpensTheFirstPopup()
    {
        Assert.Contains("Prompt (960, 300) text \"Click LEFT mouse button to start\"", GameScene.Show());
        Run("click 0", "wait 5");
        Assert.False(Shows("Prompt"));
        Assert.Equal(game.cameraHousePosition, game.gameCamera.transform.position);
        Assert.True(Shows("Moon") && !Shows("Sun"));
        Assert.Contains(GameScene.Show(), line => line.Contains("The left arm will follow your cursor"));
        // The popup holds time at zero, so each later step that waits for enemies first closes it
        // with "press OK".
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void ClosingTheFirstPopupFreesTheArmsAndTheLeftWaveWalksInFromTheWest()
    {
        Run("click 0", "wait 5");
        // Until the popup is closed, the arms do not follow the pointer and no enemy exists.
        Assert.False(game.houseController.UpdateArms);
        Assert.Equal("Highlight", game.leftHighlightAnimator.lastTrigger);
        Assert.Empty(Enemies());
        Run("press OK", "wait 0.6");
        Assert.True(game.houseController.UpdateArms);
        var enemy = Assert.Single(Enemies());
        Assert.Equal("West", enemy.transform.parent.name);
        var x = enemy.transform.position.x;
        Run("wait 1");
        Assert.True(enemy.transform.position.x > x);
    }

    [Fact]
    public void EachArmFollowsThePointerOnItsOwnHalfAndTheHouseBodyStopsThem()
    {
        var house = game.houseController;
        // Leaving the house body while the first popup holds the arms leaves them held.
        Run("click 0", "wait 5", "mouse 960 378", "mouse 300 900", "wait 0.1");
        Assert.Equal(ArmState.NONE, house.leftArmState);
        Run("press OK", "wait 0.6");
        // Screen y grows upward, so 900 is above the 540 middle and 300 is left of the 960 middle:
        // the left arm goes up and the right arm stays NONE.
        Run("mouse 300 900");
        Assert.Equal((ArmState.UP, ArmState.NONE), (house.leftArmState, house.rightArmState));
        Assert.Equal("leftForearmUp", house.leftForearm.GetComponent<SpriteRenderer>().sprite.name);
        Run("mouse 300 100");
        Assert.Equal("leftArmDown", house.leftArm.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(house.leftForearmDownPosition, house.leftForearm.transform.localPosition);
        Run("mouse 1600 900");
        Assert.Equal(ArmState.UP, house.rightArmState);

        Assert.Contains("Entered house collider", Log("mouse 960 378"));
        // Inside the house body the right arm keeps its state even at y 200; only leaving the
        // body, at 1600 100, lowers it.
        Run("mouse 1100 200");
        Assert.Equal(ArmState.UP, house.rightArmState);
        Assert.Contains("Exited house collider", Log("mouse 1600 100"));
        Assert.Equal(ArmState.DOWN, house.rightArmState);
    }

    [Fact]
    public void TheSideOfThePointerPicksTheArmAndOnlyItsOwnButtonPunches()
    {
        StartTutorial();
        var house = game.houseController;
        // Button 1 belongs to the right arm and button 0 to the left, so each click here, made
        // over the other arm's half, punches nothing.
        Run("mouse 300 378", "click 1", "mouse 1600 378", "click 0");
        Assert.False(house.leftForearmCollider.enabled || house.rightForearmCollider.enabled);
        Run("click 1");
        Assert.True(house.rightForearmCollider.enabled);
        // Moving the pointer to the other half ends the right punch at once.
        Run("mouse 300 378");
        Assert.False(house.rightForearmCollider.enabled);
    }

    [Fact]
    public void HitsCostOneHpAndTheKillPaysOnceBeforeTheEnemyIsRemoved()
    {
        StartTutorial();
        var enemy = Enemies().Single();
        // After 4.2 s the enemy is within reach of a left punch aimed at x 474. With no upgrade it
        // starts at 4 HP, so one hit leaves 3.
        Run("mouse 474 378", "wait 4.2", "click 0");
        Assert.True(game.houseController.leftForearmCollider.enabled);
        Run("wait 0.05");
        Assert.Equal(3, enemy.HP);
        Assert.True(enemy.damageEffect.gameObject.activeSelf);
        Run("wait 0.15");
        Assert.False(game.houseController.leftForearmCollider.enabled);
        // Each punch is over within 0.2 s, so clicks 0.3 s apart land three more hits, taking HP
        // to 2, 1 and 0, and the reward of 10 is paid once.
        Run("wait 0.1", "click 0", "wait 0.3", "click 0", "wait 0.3", "click 0", "wait 0.05");
        Assert.Equal((10, 10), (game.playerCoins, game.currentWaveEarnedCoins));
        Assert.False(enemy.GetComponent<SpriteRenderer>().enabled);
        Assert.Contains(GameScene.Show(), line => line.StartsWith("RewardText") && line.EndsWith("text \"+10\""));
        // A dead enemy ignores further hits.
        Run("wait 0.3", "click 0", "wait 0.05");
        Assert.Equal((0, 10), (enemy.HP, game.playerCoins));
        Run("wait 1.2");
        // Uses the engine's ==, under which a destroyed object equals null, so this shows the
        // enemy was destroyed within the 1.2 s.
        Assert.True(enemy == null);
        Assert.False(Shows("RewardText"));
    }

    [Fact]
    public void EachTutorialWaveLeadsToTheNextAndTheLastToDayAndTheShop()
    {
        StartTutorial();
        // Nine seconds with no punch end the first wave and bring up the second popup.
        Run("wait 9");
        Assert.Empty(Enemies());
        Assert.Contains(GameScene.Show(), line => line.Contains("The right arm will follow your cursor"));
        Run("press OK", "wait 0.6");
        Assert.Equal("East", Enemies().Single().transform.parent.name);
        Run("wait 9");
        Assert.Contains(GameScene.Show(), line => line.Contains("consumes electricity"));
        Run("press OK", "wait 2.6");
        Assert.Equal(new[] { "West", "East" }, Enemies().Select(e => e.transform.parent.name));
        Run("wait 12.5");
        Assert.Equal(game.cameraBasementPosition, game.gameCamera.transform.position);
        Assert.True(game.dayNightObject.transform.GetChild(0).position.y > 0);
        Assert.Contains(GameScene.Show(), line => line.Contains("Spend coins you earned"));
        // Coins are set by hand so the shop's coin text can be checked against a known 25.
        game.playerCoins = 25;
        Run("press OK", "wait 2.1");
        Assert.True(game.shopController.gameObject.activeInHierarchy);
        Assert.Equal("25", game.shopController.coinsAmount.text);
    }

    [Fact]
    public void SpaceChargesStaminaOnlyInWavesAndAPunchAtZeroShowsTheWarning()
    {
        StartTutorial();
        var stamina = game.staminaController;
        Run("key Space");
        Assert.Equal((false, 0f), (game.staminaSystemEnabled, stamina.currentStamina));
        Run("wait 9", "press OK", "wait 0.6", "wait 9", "press OK", "wait 0.6", "mouse 474 378", "wait 3.6");
        Assert.True(game.staminaSystemEnabled);
        // At zero stamina a click gives no punch and shows the warning text instead.
        Run("click 0");
        Assert.False(game.houseController.leftForearmCollider.enabled);
        Assert.True(stamina.notEnoughStaminaText.gameObject.activeSelf);
        Run("key Space", "wait 1");
        // 13.9 to 17.1 is 20 less 2.9 to 6.1, after one Space press and one second. The fill bar
        // shows stamina out of 100, so 15 stamina gives 0.15.
        Assert.InRange(stamina.currentStamina, 20 - 6.1f, 20 - 2.9f);
        Assert.Equal(stamina.currentStamina / 100, stamina.staminaFill.fillAmount, 3);
        Run("click 0");
        Assert.True(game.houseController.leftForearmCollider.enabled);
    }

    [Fact]
    public void TheTutorialInputBuysTheFirstUpgradeOnlyAndContinueStartsWaveOneAtNight()
    {
        PlayTutorial();
        var shop = game.shopController;
        // The tutorial script spends coins on the boxing gloves, and 10 are left.
        Assert.Equal(("10", 10), (shop.coinsAmount.text, game.playerCoins));
        Assert.True(shop.boxingGlovesOwnedText.gameObject.activeSelf && !shop.boxingGlovesButton.interactable);
        Assert.Equal(ArmUpgrade.BOXING_GLOVES, game.houseController.currentUpgrade);
        Assert.Equal("boxingLeftDown", game.houseController.leftForearm.GetComponent<SpriteRenderer>().sprite.name);
        // Too few coins for the others: nothing changes.
        Run("press SteelFists");
        Assert.True(shop.steelFistsButton.interactable && shop.steelFistsAvailableText.gameObject.activeSelf);
        Assert.Equal(10, game.playerCoins);

        Run("press Continue", "wait 3.6");
        Assert.False(shop.gameObject.activeSelf);
        Assert.True(Shows("Moon"));
        // Boxing gloves mean 3 hits, matching the upgrade table in the spawn test below.
        Assert.Equal(3, Enemies().Single().HP);
    }

    [Fact]
    public void AClearedRegularWaveCelebratesThenOffersTheNextWaveOrTheShop()
    {
        PlayTutorial();
        Run("press Continue", "wait 18");
        Assert.True(Shows("GoodJob") || Shows("Now") || Shows("FlexText"));
        Run("wait 11");
        // No enemy was punched in this wave, and the cleared text reads 0.
        Assert.Equal("0", game.uiController.WaveClearedText.text);
        // The faded texts are shown again the next time.
        Assert.Equal((1f, 1f), (game.flexController.gjText.color.a, game.flexController.nowText.color.a));
        Run("press Next", "wait 3.6");
        Assert.False(game.uiController.WaveClearedGameObject.activeSelf);
        Assert.Equal("SouthWest", Enemies().Single().transform.parent.name);
        // Thirty seconds end the SouthWest wave, after which Shop opens the shop by day, with no
        // moon listed.
        Run("wait 30", "press Shop", "wait 4");
        Assert.True(game.shopController.gameObject.activeSelf);
        Assert.False(Shows("Moon"));
    }

    [Fact]
    public void EscapeFreezesTheGameUntilResumeAndQuitEndsIt()
    {
        Run("click 0", "wait 0.5", "key Escape");
        Assert.True(Shows("PausePopup"));
        var camera = game.gameCamera.transform.position;
        Run("wait 1");
        // Half a second after the click the camera is still moving; while paused, it stays where
        // it is.
        Assert.Equal(camera, game.gameCamera.transform.position);
        Run("press Resume", "wait 4.5", "press OK", "wait 1", "key Escape");
        var enemy = Enemies().Single();
        var place = enemy.transform.position;
        Run("wait 1");
        // A second pause, during the wave, holds the enemy in place and keeps the arms still.
        Assert.Equal(place, enemy.transform.position);
        Assert.False(game.houseController.UpdateArms);
        Run("press Quit");
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void EnemiesAreSpawnedWithTheHitsOfTheCurrentUpgrade()
    {
        foreach (var (upgrade, hits) in new[] { (ArmUpgrade.NONE, 4), (ArmUpgrade.BOXING_GLOVES, 3), (ArmUpgrade.STEEL_FISTS, 2), (ArmUpgrade.HULK_FISTS, 1) })
        {
            // Each upgrade takes one hit off: 4, 3, 2, 1. Last gives the newest enemy only while
            // new children are added after the existing ones.
            game.houseController.currentUpgrade = upgrade;
            game.waveSpawner.SpawnWave("TutorialWaveRight");
            Run("wait 0.05");
            Assert.Equal(hits, Enemies().Last().HP);
        }
    }

    [Fact]
    public void AnUnknownWaveSpawnsNothingAndNeverEnds()
    {
        // An id that matches no wave spawns no enemy and never shows the celebration.
        game.waveSpawner.SpawnWave("99");
        Run("wait 1");
        Assert.Empty(Enemies());
        Assert.False(game.flexController.gjText.gameObject.activeSelf);
    }

    [Fact]
    public void InitRejectsATravelTimeThatIsNotPositive()
    {
        var enemy = game.waveSpawner.waves[0].enemies[0].Value[0].enemy;
        var controller = UnityEngine.Object.Instantiate(enemy.prefab, game.waveSpawner.transform).GetComponent<EnemyController>();
        // A travel time of 0 is refused: Init logs one error and leaves HP, reward and the y
        // rotation at 0.
        var log = Capture(() => controller.Init(Vector3.zero, 0, 4, 1, 10, EnemyDirection.LEFT));
        Assert.Equal("Error: Invalid travel time for enemy" + Environment.NewLine, log);
        Assert.Equal((0, 0, 0f), (controller.HP, controller.Reward, controller.transform.rotation.eulerAngles.y));
    }
}
