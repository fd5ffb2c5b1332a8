// The game's scene, built with the engine's own calls from the classes in src/, as the scene file
// in Unity would hold it. The art is blank placeholder sprites, named for what they show.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static EnemySpawnLocations;

/// <summary>
/// Every object made with no parent, in the order made; Show and FindButton search only these
/// trees, and Load empties the list right after Engine.Unload has removed the objects of any
/// earlier load.
/// </summary>
public static class GameScene
{
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Kept so Show can tell canvas objects, whose positions it prints as they stand, from world
    /// objects, whose positions go through the camera.
    /// </summary>
    static GameObject canvasRoot;
    /// <summary>
    /// The scene's one camera; Show maps world positions to pixels with it, and GameManager and
    /// HouseController are both handed it.
    /// </summary>
    static Camera camera;

    /// <summary>
    /// Builds the scene switched off, then switches it on whole, so that every Awake finds its
    /// fields set, and plays its first frame.
    /// </summary>
    public static GameManager Load()
    {
        // Unload removes every object, coroutine and tween left by an earlier Load and resets time
        // scale, input and play state, so Load can run more than once.
        Engine.Unload();
        roots.Clear();
        var cameraRoot = Make("Main Camera", null);
        camera = cameraRoot.AddComponent<Camera>();
        var world = Make("World", null).transform;
        // Prefabs stay switched off: they are only copied.
        var prefabs = Make("Prefabs", null).transform;
        canvasRoot = Make("Canvas", null);
        var canvas = canvasRoot.transform;
        // A child of World, so it is switched on together with World at the end of Load.
        var game = Make("GameManager", world).AddComponent<GameManager>();

        // The basement sits at y -12, the same height as cameraBasementPosition set below, so the
        // first view is centred on it.
        Sprite(world, "Basement", 0, -12);
        // Sun and Moon sit 5 above and 5 below the DayNight centre, so a 180 degree turn of
        // DayNight about z would swap their places.
        var dayNight = Make("DayNight", world, 0, -1);
        Sprite(dayNight.transform, "Sun", 0, 5);
        Sprite(dayNight.transform, "Moon", 0, -5);

        var house = Make("House", world).AddComponent<HouseController>();
        // Gives each public Sprite field of HouseController a blank sprite named after that field,
        // so if one is later put on a renderer, Show prints the field's name.
        foreach (var field in typeof(HouseController).GetFields().Where(f => f.FieldType == typeof(Sprite)))
            field.SetValue(house, new Sprite { name = field.Name });
        var body = Sprite(house.transform, "HouseBody", 0, -1.5f);
        // The body box is 3 wide and 4 tall around (0, -1.5) in house space, so it spans x -1.5 to
        // 1.5 and y -3.5 to 0.5.
        body.AddComponent<BoxCollider2D>().size = new Vector2(3, 4);
        body.AddComponent<HouseBodyController>().houseController = house;
        var target = Make("EnemyTarget", house.transform, 0, -1.5f);
        target.tag = "EnemyTarget";
        // Same centre as the body but 3.6 by 5, so it reaches 0.3 further on each side and 0.5
        // further above and below; enemy boxes are triggers, so their contact with this box
        // arrives as OnTriggerEnter2D.
        target.AddComponent<BoxCollider2D>().size = new Vector2(3.6f, 5);
        (house.leftArmParent, house.leftArm, house.leftForearm, house.leftForearmCollider, house.leftGear) = Arm(house.transform, "Left", -1);
        (house.rightArmParent, house.rightArm, house.rightForearm, house.rightForearmCollider, house.rightGear) = Arm(house.transform, "Right", 1);
        (house.leftForearmUpPosition, house.leftForearmDownPosition) = (new Vector3(-1.2f, 0.5f), new Vector3(-1.2f, -0.5f));
        (house.rightForearmUpPosition, house.rightForearmDownPosition) = (new Vector3(1.2f, 0.5f), new Vector3(1.2f, -0.5f));
        (house.rotationSpeed, house.armActiveTimeOnClick, house.gameCamera, house.gameManager) = (1, 0.2f, camera, game);
        // This renderer is handed to StaminaController as generatorEffect further down.
        var generatorGlow = Sprite(house.transform, "GeneratorGlow", 0, 1.2f).GetComponent<SpriteRenderer>();

        var spawner = Make("WaveSpawner", world).AddComponent<WaveSpawner>();
        spawner.enemyTarget = target.transform;
        // Each entry makes a child of WaveSpawner named after its location, at that local
        // position, and pairs it with its key; the east side mirrors the west in x, e.g. West at
        // (-11, -1.5) and East at (11, -1.5).
        spawner.spawnLocations = new (EnemySpawnLocations, float, float)[]
        {
            (SouthWest, -11, -3), (West, -11, -1.5f), (NorthWest, -10, 2.5f), (NorthNorthWest, -5, 7),
            (SouthEast, 11, -3), (East, 11, -1.5f), (NorthEast, 10, 2.5f), (NorthNorthEast, 5, 7),
        }.Select(p => new SerializableSpawnLocationTransformTuple { Key = p.Item1, Value = Make(p.Item1.ToString(), spawner.transform, p.Item2, p.Item3).transform }).ToList();
        // After the name come seconds to reach the target, reward, box width, then hits to die for
        // NONE, BOXING_GLOVES, STEEL_FISTS and HULK_FISTS in that order; a Robot takes 4 hits with
        // no upgrade and 1 with HULK_FISTS.
        var robot = Enemy(prefabs, "Robot", 8, 10, 1, 4, 3, 2, 1);
        // A Tank takes 14 seconds, pays 25, is twice as wide and needs twice the Robot's hits at
        // each level, from 8 down to 2.
        var tank = Enemy(prefabs, "Tank", 14, 25, 2, 8, 6, 4, 2);
        // Each spawn reads (location, enemy, count, interval, initial delay); wave 02 lists two
        // Robots at SouthWest with interval 4 and delay 0, one Tank at East with delay 2 and one
        // Robot at NorthWest with delay 6.
        spawner.waves = new List<Wave>
        {
            Wave("TutorialWaveLeft", (West, robot, 1, 0, 0)),
            Wave("TutorialWaveRight", (East, robot, 1, 0, 0)),
            Wave("TutorialWaveBothSides", (West, robot, 1, 0, 0), (East, robot, 1, 0, 2)),
            Wave("01", (West, robot, 2, 4, 0), (East, robot, 1, 0, 3)),
            Wave("02", (SouthWest, robot, 2, 4, 0), (East, tank, 1, 0, 2), (NorthWest, robot, 1, 0, 6)),
            Wave("03", (West, tank, 1, 0, 0), (NorthNorthEast, robot, 2, 4, 1), (SouthEast, robot, 2, 4, 3), (NorthNorthWest, robot, 1, 0, 6)),
        };

        // The UI controller sits on the canvas root itself, so it wakes when the canvas is
        // switched on.
        var ui = canvasRoot.AddComponent<UIController>();
        // Canvas children are placed in pixels; 960, 300 is what Show prints for this prompt while
        // it lies on screen.
        ui.gameStartInputPromptText = Text(canvas, "Prompt", 960, 300, "Click LEFT mouse button to start");
        ui.PopupManager = Make("Popups", canvas, 960, 540).AddComponent<PopupManager>();
        // Starts as an empty list; nothing is added to it here.
        ui.PopupManager.popups = new List<PopupController>();
        // Made under Prefabs, which is never switched on, so this popup itself never wakes or
        // shows; it becomes popupPrefab below.
        var popup = Make("Popup", prefabs).AddComponent<PopupController>();
        popup.Image = popup.gameObject.AddComponent<Image>();
        popup.Text = Text(popup.transform, "PopupText", 0, 60, "");
        // The listener is this template's own ClosePopup; Engine.Instantiate points a copied
        // UnityEvent's listener at the copy when the listener's target was copied too.
        popup.Button = Button(popup.transform, "OK", 0, -120, popup.ClosePopup);
        ui.PopupManager.popupPrefab = popup.gameObject;
        // Another switched-off template under Prefabs: a coin image 40 pixels left of its centre
        // and the reward text 20 pixels right of it.
        var reward = Make("EnemyReward", prefabs).AddComponent<EnemyDeathUIController>();
        reward.image = Image(reward.transform, "Coin", -40, 0);
        reward.rewardText = Text(reward.transform, "RewardText", 20, 0, "");
        ui.EnemyUIPrefab = reward.gameObject;
        // An empty canvas object, given to the UI controller to use as a parent.
        ui.EnemyUIParent = Make("EnemyRewards", canvas);

        // The pause panel and the wave cleared panel are plain Images centred at 960, 540, each
        // holding its own texts and buttons; their buttons call GameManager methods directly.
        var pause = Image(canvas, "PausePopup", 960, 540).transform;
        ui.PauseGamePopup = pause.gameObject;
        Text(pause, "PausedText", 0, 60, "Paused");
        Button(pause, "Resume", -150, -120, game.ResumeGame);
        Button(pause, "Quit", 150, -120, game.QuitGame);
        var cleared = Image(canvas, "WaveCleared", 960, 540).transform;
        ui.WaveClearedGameObject = cleared.gameObject;
        Text(cleared, "WaveClearedTitle", 0, 120, "Wave cleared! Coins earned:");
        // Only this coin count is kept on the controller; the title above it is fixed text and
        // never referenced again.
        ui.WaveClearedText = Text(cleared, "WaveClearedCoins", 0, 40, "0");
        Button(cleared, "Next", -150, -120, game.NextWaveButton);
        Button(cleared, "Shop", 150, -120, game.ShopButton);

        // The next line sets a maximum of 100, 20 per tap and a drain between 3 and 6 per second,
        // going by the field names.
        var stamina = Make("Stamina", canvas, 960, 1000).AddComponent<StaminaController>();
        (stamina.staminaMax, stamina.staminaPerTap, stamina.staminaDepletedPerSecondMin, stamina.staminaDepletedPerSecondMax) = (100, 20, 3, 6);
        // A fill Image; Describe prints it as a fill value once its fillAmount drops below 1.
        stamina.staminaFill = Image(stamina.transform, "StaminaFill", 0, 0);
        // Placed 300 pixels below the stamina bar, so it lands at 960, 700 on the canvas.
        stamina.notEnoughStaminaText = Text(stamina.transform, "NotEnoughStamina", 0, -300, "Not enough stamina! Tap SPACE");
        stamina.generatorEffect = generatorGlow;

        // The shop panel is itself an Image; its three offers sit at x -500, 0 and 500 from its
        // centre, priced 30, 60 and 100 coins.
        var shop = Image(canvas, "UpgradeShop", 960, 540).gameObject.AddComponent<UpgradeShopController>();
        shop.coinsAmount = Text(shop.transform, "Coins", 0, 300, "0");
        (shop.boxingGlovesButton, shop.boxingGlovesAvailableText, shop.boxingGlovesOwnedText, shop.boxingGlovesPrice) = Upgrade(shop.transform, "BoxingGloves", -500, 30, game.UpgradeToBoxingGloves);
        (shop.steelFistsButton, shop.steelFistsAvailableText, shop.steelFistsOwnedText, shop.steelFistsPrice) = Upgrade(shop.transform, "SteelFists", 0, 60, game.UpgradeToSteelFists);
        (shop.hulkFistsButton, shop.hulkFistsAvailableText, shop.hulkFistsOwnedText, shop.hulkFistsPrice) = Upgrade(shop.transform, "HulkFists", 500, 100, game.UpgradeToHulkFists);
        Button(shop.transform, "Continue", 0, -350, game.CloseUpgradeScreenAndContinue);

        // Flex is an empty object at 0, 0 on the canvas, so its three texts share one spot, 960,
        // 800; Show lists each of them that is active, enabled and not fully faded.
        var flex = Make("Flex", canvas).AddComponent<FlexController>();
        flex.gjText = Text(flex.transform, "GoodJob", 960, 800, "GOOD JOB!");
        flex.nowText = Text(flex.transform, "Now", 960, 800, "NOW...");
        flex.flexText = Text(flex.transform, "FlexText", 960, 800, "FLEX!");

        (game.waveSpawner, game.houseController, game.uiController) = (spawner, house, ui);
        (game.staminaController, game.shopController, game.flexController) = (stamina, shop, flex);
        (game.gameCamera, game.cameraBasementPosition, game.cameraHousePosition) = (camera, new Vector3(0, -12, -10), new Vector3(0, 0, -10));
        (game.dayNightObject, game.dayRotation, game.nightRotation) = (dayNight, new Vector3(0, 0, 180), new Vector3(0, 0, 180));
        // Two Animators at x -4.5 and 4.5 in the world with nothing else on them; Describe reports
        // the last trigger set on each.
        game.leftHighlightAnimator = Make("LeftHighlight", world, -4.5f, 0).AddComponent<Animator>();
        game.rightHighlightAnimator = Make("RightHighlight", world, 4.5f, 0).AddComponent<Animator>();

        // The camera starts over the basement, using the same vector just given to GameManager,
        // with z at -10.
        camera.transform.position = game.cameraBasementPosition;
        // Prefabs is left out, so its templates stay off; the other roots are switched on in the
        // order camera, world, canvas.
        foreach (var root in new[] { cameraRoot, world.gameObject, canvasRoot }) root.SetActive(true);
        // A zero-length frame: Start runs for every active behaviour and then one Update, with
        // deltaTime 0, so no time passes.
        Engine.Frame(0);
        return game;
    }

    /// <summary>
    /// What the screen shows: each active object on screen that shows something, with its place in
    /// pixels. The canvas is already in pixels.
    /// </summary>
    public static IEnumerable<string> Show()
    {
        // Roots are walked in creation order and each tree depth first, parents before children,
        // so the output follows the order in which Load built the scene.
        foreach (var root in roots)
            foreach (var t in All(root.transform).Where(t => t.gameObject.activeInHierarchy))
            {
                // The test is on the root, so every object under the canvas keeps its own position
                // as pixels, while every world object goes through the camera.
                var p = root == canvasRoot ? t.position : camera.WorldToScreenPoint(t.position);
                var shown = Describe(t.gameObject);
                // Objects that show nothing, such as EnemyTarget with only a collider, are
                // dropped, and so is anything outside 0 to Screen.width by 0 to Screen.height,
                // edges included.
                if (shown != "" && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
                    yield return $"{t.name} ({p.x:0}, {p.y:0}) {shown}";
            }
    }

    /// <summary>
    /// When two active, interactable buttons share a name, the first in Show's order wins; gives
    /// null when none matches, which Program reports.
    /// </summary>
    public static Button FindButton(string name) =>
        roots.SelectMany(r => All(r.transform)).Select(t => t.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.name == name && b.interactable && b.gameObject.activeInHierarchy);

    static string Describe(GameObject obj)
    {
        var parts = new List<string>();
        var text = obj.GetComponent<TextMeshProUGUI>();
        // Line breaks in the text are printed as a backslash and n, so each object stays on one
        // output line.
        if (text != null && text.enabled && text.color.a > 0) parts.Add($"text \"{text.text.Replace("\n", "\\n")}\"");
        var renderer = obj.GetComponent<SpriteRenderer>();
        // Disabled, fully faded or sprite-less renderers add nothing.
        if (renderer != null && renderer.enabled && renderer.color.a > 0 && renderer.sprite != null) parts.Add($"sprite {renderer.sprite.name}");
        var image = obj.GetComponent<Image>();
        if (image != null && image.enabled && image.color.a > 0)
            parts.Add(obj.GetComponent<Button>() != null ? "button" : image.fillAmount < 1 ? $"fill {image.fillAmount:0.00}" : "image");
        var animator = obj.GetComponent<Animator>();
        if (animator != null && animator.lastTrigger != null) parts.Add($"trigger {animator.lastTrigger}");
        // Empty when nothing on the object showed, which Show takes as nothing to print.
        return string.Join(", ", parts);
    }

    /// <summary>
    /// Yields the transform, then its whole subtree in pre-order, recursing once per level of
    /// depth.
    /// </summary>
    static IEnumerable<Transform> All(Transform t)
    {
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (var child in All(t.GetChild(i))) yield return child;
    }

    /// <summary>
    /// Root objects are switched off and recorded in roots; children are parented with
    /// worldPositionStays false, so x and y are offsets from the parent.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        var obj = new GameObject(name);
        if (parent == null)
        {
            obj.SetActive(false);
            roots.Add(obj);
        }
        else obj.transform.SetParent(parent, false);
        // Set after parenting, so the position is local to the parent; x and y default to 0.
        obj.transform.localPosition = new Vector3(x, y);
        return obj;
    }

    /// <summary>
    /// The sprite is named by the optional sprite argument, else by the object's name, and that
    /// name is what Describe prints.
    /// </summary>
    static GameObject Sprite(Transform parent, string name, float x, float y, string sprite = null)
    {
        var obj = Make(name, parent, x, y);
        obj.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite ?? name };
        return obj;
    }

    static TextMeshProUGUI Text(Transform parent, string name, float x, float y, string text)
    {
        var label = Make(name, parent, x, y).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static Image Image(Transform parent, string name, float x, float y) => Make(name, parent, x, y).AddComponent<Image>();

    static Button Button(Transform parent, string name, float x, float y, UnityAction onClick)
    {
        // Built on an Image, so Describe sees it and prints it as button.
        var button = Image(parent, name, x, y).gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// sign mirrors the arm: -1 for Left, 1 for Right; for Left the parent sits at (-1.8, 0.5) from
    /// the house, with the forearm at (-1.2, -0.5) and the gear at (-1.2, 0) inside it.
    /// </summary>
    static (GameObject, GameObject, GameObject, BoxCollider2D, GameObject) Arm(Transform house, string side, float sign)
    {
        var parent = Make(side + "ArmParent", house, 1.8f * sign, 0.5f);
        // Sprite names come from the lower-cased side, e.g. leftArmDown and leftForearmDown.
        var arm = Sprite(parent.transform, side + "Arm", 0, 0, side.ToLower() + "ArmDown");
        var forearm = Sprite(parent.transform, side + "Forearm", 1.2f * sign, -0.5f, side.ToLower() + "ForearmDown");
        forearm.tag = "Arms";
        // The forearm hitbox is a 4 by 1 trigger that starts disabled, so Engine ignores it until
        // it is enabled.
        var hitbox = forearm.AddComponent<BoxCollider2D>();
        (hitbox.size, hitbox.isTrigger, hitbox.enabled) = (new Vector2(4, 1), true, false);
        // The order matches the fields assigned in Load: parent, arm, forearm, hitbox, gear.
        return (parent, arm, forearm, hitbox, Sprite(parent.transform, side + "Gear", 1.2f * sign, 0));
    }

    static Enemy Enemy(Transform prefabs, string id, float seconds, int reward, float width, params int[] hitsByUpgrade)
    {
        // The prefab is a sprite under Prefabs named by id, so it stays switched off.
        var prefab = Sprite(prefabs, id, 0, 0);
        // A trigger box width wide and 1.5 tall.
        var body = prefab.AddComponent<BoxCollider2D>();
        (body.size, body.isTrigger) = (new Vector2(width, 1.5f), true);
        var controller = prefab.AddComponent<EnemyController>();
        // The lights child shows a sprite named id plus Lights, e.g. RobotLights.
        controller.lights = Sprite(prefab.transform, "Lights", 0, 0.5f, id + "Lights");
        controller.damageEffect = Sprite(prefab.transform, "DamageEffect", 0, 0).GetComponent<SpriteRenderer>();
        // The enemy data is a ScriptableObject; damage is 1 for both kinds made here.
        var enemy = ScriptableObject.CreateInstance<Enemy>();
        (enemy.id, enemy.name, enemy.secondsToReachTarget, enemy.reward, enemy.damage, enemy.prefab) = (id, id, seconds, reward, 1, prefab);
        // The index selects the upgrade: position 2 is STEEL_FISTS, so the Robot's 4, 3, 2, 1
        // gives 2 hits there.
        enemy.hitsToDie = hitsByUpgrade.Select((hits, upgrade) => new SerializableArmUpgradeIntTuple { Key = (ArmUpgrade)upgrade, Value = hits }).ToList();
        return enemy;
    }

    static Wave Wave(string id, params (EnemySpawnLocations at, Enemy enemy, int count, float interval, float delay)[] spawns)
    {
        var wave = ScriptableObject.CreateInstance<Wave>();
        wave.id = id;
        // GroupBy keeps locations in first-seen order and entries in listed order;
        // TutorialWaveBothSides becomes a West group and an East group of one Robot each, the East
        // one with delay 2, and a location listed twice would share one group.
        wave.enemies = spawns.GroupBy(s => s.at).Select(g => new SerializableSpawnLocationEnemyTuple
        {
            Key = g.Key,
            Value = g.Select(s => new SerializableEnemySpawn { enemy = s.enemy, count = s.count, spawnInterval = s.interval, initialSpawnDelay = s.delay }).ToList()
        }).ToList();
        return wave;
    }

    static (Button, TextMeshProUGUI, TextMeshProUGUI, int) Upgrade(Transform shop, string name, float x, int price, UnityAction buy)
    {
        // The offer button sits at x on the shop's middle row.
        var button = Button(shop, name, x, 0, buy);
        // The owned and price labels share one spot 80 pixels below the button; Owned starts
        // hidden, so only the price shows at first.
        var owned = Text(button.transform, name + "Owned", 0, -80, "Owned");
        owned.gameObject.SetActive(false);
        // The price label fills the slot for the available text, e.g. 30 coins for BoxingGloves.
        return (button, Text(button.transform, name + "Price", 0, -80, $"{price} coins"), owned, price);
    }
}
