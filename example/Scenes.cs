// Example host, Unity's part: builds the Menu and Game scenes in code and wires their fields as the Unity editor would,
// with blank placeholder sprites and clips. It holds no game logic.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// These names are the keys that Host.LoadScene looks scenes up by.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Menu", BuildMenu);
        Host.RegisterScene("Game", BuildGame);
    }

    private static void BuildMenu()
    {
        // A single button whose click calls StartGame on a SceneLoader kept on its own object.
        NewButton("Start", null, New("Scene Loader").AddComponent<SceneLoader>().StartGame);
    }

    private static void BuildGame()
    {
        // The prefabs sit under an inactive parent, so they get no Awake, Start or Update and are
        // neither found by FindObjectsOfType nor hit by the mouse. Each prefab's own activeSelf
        // stays true, so Instantiate makes active copies unless it places them under an inactive
        // parent.
        var prefabs = New("Prefabs");
        prefabs.SetActive(false);
        var currencyDrop = New("Currency Drop", prefabs.transform);
        currencyDrop.AddComponent<CurrencyDrop>();
        currencyDrop.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Currency" };
        currencyDrop.AddComponent<Animator>();
        var being = New("Being", prefabs.transform);
        var evolver = being.AddComponent<Evolver>();
        being.AddComponent<SpriteRenderer>();
        being.AddComponent<Animator>();
        // A click hits an object only within its collider radius: 0.3 around a being here and 0.5
        // around the crate below.
        being.AddComponent<Collider2D>().radius = 0.3f;
        Set(evolver, "currencyDrop", currencyDrop);
        // Eleven generations, 0 to 10, each with seven sprites.
        evolver.generationSpritesArray = Enumerable.Range(0, 11).Select(g => new Evolver.array {
            sprites = Enumerable.Range(0, 7).Select(i => new Sprite { name = $"Gen {g} Sprite {i}" }).ToArray() }).ToArray();
        Set(evolver, "genUpgradeAudio", Enumerable.Range(0, 11).Select(g => new AudioClip { name = $"Gen {g} Upgrade" }).ToArray());
        var deployer = New("Deployer", prefabs.transform);
        var deployment = deployer.AddComponent<BeingDeployment>();
        deployer.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Crate" };
        deployer.AddComponent<Collider2D>().radius = 0.5f;
        Set(deployment, "clip", new AudioClip { name = "Crate Open" });
        Set(deployment, "being", evolver);

        var camera = New("Main Camera", null, 0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        var changeArea = camera.AddComponent<ChangeArea>();
        Set(changeArea, "nextButton", NewButton("Next Page", null, changeArea.NextPage));
        Set(changeArea, "prevButton", NewButton("Previous Page", null, changeArea.PreviousPage));

        var status = New("Game Status");
        var gameStatus = status.AddComponent<GameStatus>();
        status.AddComponent<SceneLoader>();
        var upgrade = status.AddComponent<Upgrade>();
        var upgradeMenu = New("Upgrade Menu", status.transform);
        Set(upgrade, "canvas", upgradeMenu.AddComponent<Canvas>());
        NewButton("Pick Strength", upgradeMenu.transform, upgrade.UpgradeStrength);
        NewButton("Pick Speed", upgradeMenu.transform, upgrade.UpgradeSpeed);
        NewButton("Pick Luck", upgradeMenu.transform, upgrade.UpgradeLuck);
        NewButton("Close", upgradeMenu.transform, upgrade.CloseMenu);
        Set(gameStatus, "currencyText", NewText("Currency", null, 0, 4.5f));

        var loadingScreen = New("Loading Screen");
        var loadingBar = New("Loading Bar", loadingScreen.transform).AddComponent<Slider>();
        // The Slider clamps every value set from here on into 0 to 10.
        loadingBar.maxValue = 10;
        Set(loadingScreen.AddComponent<Loading>(), "loadingBar", loadingBar);
        Set(gameStatus, "LoadingScreen", loadingScreen);

        // Panels are spread along y: Upgrades at -10, and Shop and Gen Info at 10. Children are
        // offset from their panel, so "Stat Cost" ends up at (0, -11).
        var upgrades = New("Upgrades Panel", null, 0, -10);
        NewButton("Upgrades", null, upgrades.AddComponent<UpgradesUI>().ToggleUpgrades);
        NewButton("Upgrade Strength", upgrades.transform, gameStatus.UpgradeGenStrength);
        NewButton("Upgrade Speed", upgrades.transform, gameStatus.UpgradeGenSpeed);
        NewButton("Upgrade Luck", upgrades.transform, gameStatus.UpgradeGenLuck);
        Set(gameStatus, "statCostText", NewText("Stat Cost", upgrades.transform, 0, -1));
        // x = 2i - 2 places Strength, Speed and Luck at -2, 0 and 2, all at the panel's y of -10.
        Set(gameStatus, "statValueText", new[] { "Strength", "Speed", "Luck" }.Select((stat, i) => NewText(stat + " Value", upgrades.transform, 2 * i - 2, 0)).ToArray());

        var beingSpawner = New("Being Spawner").AddComponent<BeingSpawner>();
        Set(beingSpawner, "spawnDeployer", deployment);
        Set(beingSpawner, "spawnDetailText", NewText("Spawn Time", upgrades.transform, 0, -2));
        Set(beingSpawner, "spawnUpgradeText", NewText("Spawn Cost", upgrades.transform, 0, -3));
        NewButton("Upgrade Spawn Speed", upgrades.transform, beingSpawner.UpgradeSpawnSpeed);

        var shop = New("Spawn Shop", null, 0, 10);
        var spawnShopUI = shop.AddComponent<SpawnShopUI>();
        NewButton("Shop", null, spawnShopUI.ToggleUI);
        // Ten buy buttons for gens 0 to 9 sit at y = 4 - g from the shop, so gen 0 is at world y
        // 14 and gen 9 at 5. Each lambda keeps its own g, so each button buys its own generation.
        var buyButtons = Enumerable.Range(0, 10).Select(g => NewButton($"Buy Gen {g}", shop.transform, () => spawnShopUI.BuyBeing(g), 0, 4 - g)).ToArray();
        Set(spawnShopUI, "spawnGenButton", buyButtons.Select(b => b.gameObject).ToArray());
        // Each cost text is a child of its button, placed one unit to its right and named after
        // it, as in "Buy Gen 3 Cost".
        Set(spawnShopUI, "genCostText", buyButtons.Select(b => NewText(b.name + " Cost", b.transform, 1, 0)).ToArray());
        Set(spawnShopUI, "being", evolver);

        var info = New("Gen Info", null, 0, 10);
        var genInfoUI = info.AddComponent<GenInfoUI>();
        NewButton("Info", null, genInfoUI.ToggleGenInfo);
        var canvas = New("Gen Info Canvas", info.transform).AddComponent<Canvas>();
        Set(genInfoUI, "genInfoCanvas", canvas);
        // Eleven info panels, gens 0 to 10: one more than the shop's buy buttons.
        Set(genInfoUI, "genInfoPanel", Enumerable.Range(0, 11).Select(g => NewPanel(g, canvas.transform)).ToArray());
    }

    private static GenInfoPanel NewPanel(int gen, Transform parent)
    {
        // Panels step down by 0.8 from y 4, relative to the canvas at world y 10: gen 0 at 14, gen
        // 10 at 6.
        var panel = New($"Gen {gen} Panel", parent, 0, 4 - gen * 0.8f);
        var genInfoPanel = panel.AddComponent<GenInfoPanel>();
        Set(genInfoPanel, "index", gen);
        var fields = new[] { "GenNumber", "strengthValue", "speedValue", "luckValue" };
        var names = new[] { "Number", "Strength", "Speed", "Luck" };
        // The four texts sit at x = -2, -0.5, 1 and 2.5 for the number, strength, speed and luck.
        for (var i = 0; i < 4; i++)
        {
            Set(genInfoPanel, fields[i], NewText($"Gen {gen} {names[i]}", panel.transform, 1.5f * i - 2, 0));
        }
        // Deactivating the panel after its texts are added hides them with it, since they are its
        // children, so every panel starts hidden.
        panel.SetActive(false);
        return genInfoPanel;
    }

    /// <summary>
    /// x, y and z are offsets from the parent's world position. The parent is set first, and
    /// Transform keeps the world position when reparented, so the position set next leaves the
    /// local offset at (x, y, z).
    /// </summary>
    private static GameObject New(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.position = new Vector3(x, y, z) + (parent == null ? new Vector3() : parent.position);
        return gameObject;
    }

    private static Text NewText(string name, Transform parent, float x, float y) => New(name, parent, x, y).AddComponent<Text>();

    private static Button NewButton(string name, Transform parent, Action onClick, float x = 0, float y = 0)
    {
        var button = New(name, parent, x, y).AddComponent<Button>();
        button.onClick = onClick;
        return button;
    }

    // Sets a serialized field, as the Unity editor does.
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
