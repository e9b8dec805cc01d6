/*
 * Holds the central game state (highest generation, per-generation stats, sprite choices, being
 * counts, currency and upgrade costs) and keeps the shop, info panels and spawner text in step
 * with it. Start finds the other scene components and marks every sprite index as not yet
 * computed. It then loads the save after two seconds and saves again every thirty seconds. Shop
 * buttons spend currency through ChangeCurrency and raise stats on the highest generation, and
 * each change refreshes the text and the affected beings. Save and Load round-trip the state
 * through SaveSystem, and Load rebuilds the scene by destroying all beings and respawning them
 * from the saved counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameStatus : MonoBehaviour
{
    /// <summary>
    /// These references are found by type in Start, so methods that touch the UI need Start to have
    /// run first.
    /// </summary>
    private GenInfoUI genInfoUI;
    private SpawnShopUI spawnShopUI;
    private BeingSpawner beingSpawner;
    private Loading loading;

    [Header("Generation")]
    [SerializeField] public int highestGeneration;
    /// <summary>
    /// Cached sprite choice per generation; -1 means not yet computed, as set in Start, and
    /// getGenSpriteIndex fills an entry on first use.
    /// </summary>
    [SerializeField] public int[] genSpriteIndex = new int[12];
    /// <summary>
    /// Count of beings per generation, read by SpawnAllBeings on load and rebuilt by
    /// UpdateBeingsInAllGens.
    /// </summary>
    [SerializeField] public int[] beingsInGen = new int[12];

    [Header("Shop Components")]
    [SerializeField] public float currency;
    [SerializeField] private Text currencyText;
    /// <summary>
    /// One cost is shared by all three stat upgrades, and each purchase multiplies it by 100.
    /// </summary>
    [SerializeField] public float statUpgradeCost = 100;
    /// <summary>
    /// Price of a being per generation; SpawnShopUI sets the starting values and doubles an entry
    /// on each purchase, and Load replaces entries up to the highest generation.
    /// </summary>
    [SerializeField] public float[] generationCost = new float[12];
    [SerializeField] private Text statCostText;
    [SerializeField] private Text[] statValueText = new Text[3];
    [SerializeField] public float spawnTimeUpgradeCost = 100;
    [SerializeField] public float spawnTime = 8;

    [Header("Loading")]
    [SerializeField] private GameObject LoadingScreen;

    /// <summary>
    /// Rows are generations and columns are stats (0 strength, 1 speed, 2 luck), the order the
    /// upgrade methods and the info panels use.
    /// </summary>
    public int[,] generationStat = new int[12, 3];

    private void Start() {
        Debug.Log("Starting GameStatus");
        genInfoUI = FindObjectOfType<GenInfoUI>();
        spawnShopUI = FindObjectOfType<SpawnShopUI>();
        beingSpawner = FindObjectOfType<BeingSpawner>();
        loading = FindObjectOfType<Loading>();
        setGenSpriteIndex();
        // Load waits two seconds so the Start methods of the other components have already run;
        // SpawnShopUI.Start writes default generation costs, which the load then overwrites with
        // the saved ones.
        StartCoroutine(TestLoad());
        StartCoroutine(AutoSave());
        
    }

    private IEnumerator TestLoad() {
        yield return new WaitForSeconds(2);
        Load();
    }

    private IEnumerator AutoSave() {
        while (true) {
            // Saves every thirty seconds for as long as this component lives; the loop never ends
            // on its own.
            yield return new WaitForSeconds(30);
            Save();
        }
    }

    private void setGenSpriteIndex() {
        for (int i = 0; i < genSpriteIndex.Length; i++) {
            genSpriteIndex[i] = -1;
        }
    }

    public void setHighestGen(int gen) {
        highestGeneration = gen;
        // Reaching generation 11 closes the application.
        if (highestGeneration == 11) {
            Application.Quit();
        }
    }

    /// <summary>
    /// Besides returning the value, this also activates the spawn buttons for the current highest
    /// generation.
    /// </summary>
    public int getHighestGen() {
        SetCurrentSpawnButtons();
        return highestGeneration;
    }

    private void SetCurrentSpawnButtons() {
        if (highestGeneration > 2) {
            // The button index is the generation minus 3, and only generations below the highest
            // are unlocked: with highestGeneration 5, buttons 0 and 1 (generations 3 and 4) are
            // activated.
            for (int i = 3; i < highestGeneration; i++) {
                spawnShopUI.ActivateGenButton(i - 3);
            }
        }
    }


    public void SetGenStat(int gen, int stat, int value) {
        generationStat[gen, stat] = value;
    }

    public int GetGenStat(int gen, int stat) {
        return generationStat[gen, stat];
    }

    /// <summary>
    /// Picks a sprite by sorting the generation's stats in ascending order and comparing the
    /// largest with the second largest; the result is cached in genSpriteIndex and saved, so later
    /// calls return the stored value.
    /// </summary>
    public int getGenSpriteIndex(int gen) { 
        int currentSprite = 0;
        if (genSpriteIndex[gen] >= 0) { 
            return genSpriteIndex[gen];
        }
        //Bubble Sort
        var i = 0;
        var j = 0;
        float tempIndex;
        string tempName;
        var stats = new float[3];
        // Names are swapped together with their values during the sort, so afterwards statNames[2]
        // names the highest stat.
        var statNames = new string[] { "Strength", "Speed", "Luck" };
        for (int a = 0; a < 3; a++) {
            stats[a] = generationStat[gen, a];
        }
        // Trace for strength 3, speed 1, luck 1: the sort ends with stats 1, 1, 3 and names Speed,
        // Luck, Strength.
        for (i = 0; i < 2; i++) {   
            for (j = 0; j < (2 - i); j++) {
                if (stats[j] > stats[j+1]) {
                    tempIndex = stats[j];
                    tempName = statNames[j];
                    stats[j] = stats[j + 1];
                    statNames[j] = statNames[j + 1];
                    stats[j + 1] = tempIndex;
                    statNames[j + 1] = tempName;
                }
            }
        }

        // A pure sprite is chosen when the top stat is more than twice the second; in the trace
        // above 3 > 2, so the top name Strength gives sprite 1 (Speed would give 3, Luck 5).
        if (stats[2] > (stats[1] * 2)) { //Pure Stat
            if (statNames[2] == "Strength") {
                currentSprite = 1;
            }
            if (statNames[2] == "Speed") {
                currentSprite = 3;
            }
            if (statNames[2] == "Luck") {
                currentSprite = 5;
            }
        }
        else if (stats[2] <= (stats[1] * 2) && stats[1] > stats[0]) {   //Combotwo
            // && binds tighter than ||, so each test accepts the pair in either order. Example:
            // strength 2, speed 2, luck 0 sorts to names Luck, Strength, Speed; 2 <= 4 and 2 > 0,
            // so the sprite is 2.
            if (statNames[2] == "Strength" && (statNames[1] == "Speed") || statNames[1] == "Strength" && statNames[2] == "Speed") {
                currentSprite = 2;
            }
            if (statNames[2] == "Speed" && (statNames[1] == "Luck") || statNames[1] == "Speed" && statNames[2] == "Luck") {
                currentSprite = 4;
            }
            if (statNames[2] == "Luck" && (statNames[1] == "Strength") || statNames[1] == "Luck" && statNames[2] == "Strength") {
                currentSprite = 6;
            }
        }
        else if (stats[2] <= (stats[1] * 2) && stats[1] == stats[0]) {   //Base
            currentSprite = 0;
        }

        genSpriteIndex[gen] = currentSprite;
        Debug.Log("Sprite = " + currentSprite);
        // Saving here persists the newly cached sprite choice.
        Save();
        return currentSprite;
    }

    #region Shop
    /// <summary>
    /// add true adds value and false subtracts it; the displayed currency is refreshed either way.
    /// </summary>
    public void ChangeCurrency(bool add, float value) {
        if (add) {
            currency += value;
        }
        else if (!add) {
            currency -= value;
        }
        UpdateCurrencyText();
    }

    private void UpdateCurrencyText() {
        currencyText.text = ConvertTextNumber(currency);
    }

    /// <summary>
    /// Divides by the largest suffix threshold reached and formats with two decimals; below a
    /// million it shows a whole number with group separators. For example, 2500000 becomes "2.50 M"
    /// and 1234 becomes "1,234", with separators following the current culture.
    /// </summary>
    public string ConvertTextNumber(float textNum) {
        var newText = "";
        if (textNum >= 1000000000000000) {
            var saveNum = textNum / 1000000000000000;
            newText = saveNum.ToString("n") + " Q";
        }
        else if (textNum >= 1000000000000) {
            var saveNum = textNum / 1000000000000;
            newText = saveNum.ToString("n") + " T";
        }
        else if (textNum >= 1000000000) {
            var saveNum = textNum / 1000000000;
            newText = saveNum.ToString("n") + " B";
        }
        else if (textNum >= 1000000) {
            var saveNum = textNum / 1000000;
            newText = saveNum.ToString("n") + " M";
        }
        else {
            newText = textNum.ToString("n0");
        }
        return newText;
    }

    public float GetCurrency() {
        return currency;
    }

    public void UpgradeGenStrength() {
        // Needs strictly more currency than the cost; holding exactly the cost is not enough.
        if (currency > statUpgradeCost) {
            ChangeCurrency(false, statUpgradeCost);
            SetGenStat(highestGeneration, 0, GetGenStat(highestGeneration, 0) + 1);
            // The cost grows from 100 to 10,000 to 1,000,000 across purchases of any of the three
            // stats.
            statUpgradeCost *= 100;
            // Beings already in the highest generation are refreshed so they pick up the new stat.
            UpdateHighestGenBeings();
            UpdateAllText();
        }
    }

    private void UpdateStrengthText() {
        // Shows the current value and the value after the next upgrade, such as "2 > 3".
        statValueText[0].text = GetGenStat(highestGeneration, 0).ToString() + " > " + (GetGenStat(highestGeneration, 0) + 1).ToString();
        statCostText.text = ConvertTextNumber(statUpgradeCost);
    }

    public void UpgradeGenSpeed() {
        if (currency > statUpgradeCost) {
            ChangeCurrency(false, statUpgradeCost);
            SetGenStat(highestGeneration, 1, GetGenStat(highestGeneration, 1) + 1);
            statUpgradeCost *= 100;
            UpdateHighestGenBeings();
            UpdateAllText();
        }
    }

    private void UpdateSpeedText() {
        statValueText[1].text = GetGenStat(highestGeneration, 1).ToString() + " > " + (GetGenStat(highestGeneration, 1) + 1).ToString();
        statCostText.text = ConvertTextNumber(statUpgradeCost);
    }

    public void UpgradeGenLuck() {
        if (currency > statUpgradeCost) {
            ChangeCurrency(false, statUpgradeCost);
            SetGenStat(highestGeneration, 2, GetGenStat(highestGeneration, 2) + 1);            
            statUpgradeCost *= 100;
            UpdateHighestGenBeings();
            UpdateAllText();
        }
    }

    private void UpdateLuckText() {
        statValueText[2].text = GetGenStat(highestGeneration, 2).ToString() + " > " + (GetGenStat(highestGeneration, 2) + 1).ToString();
        statCostText.text = ConvertTextNumber(statUpgradeCost);
    }

    /// <summary>
    /// Each Evolver in the highest generation is reset through SetBeing, and the info panels are
    /// re-read once for every matching being.
    /// </summary>
    private void UpdateHighestGenBeings() {
        var beings = FindObjectsOfType<Evolver>();
        foreach (Evolver being in beings) {
            if (being.GetGen() == highestGeneration) {
                being.SetBeing(highestGeneration);
                genInfoUI.RespawnPanels();
            }
        }
    }

    public void UpdateAllText() {
        UpdateStrengthText();
        UpdateSpeedText();
        UpdateLuckText();
        UpdateCurrencyText();
    }
    #endregion
    #region SaveSystem
    public void Save() {
        // Refreshes the UI and panels, then writes the current state through SaveSystem.
        UpdateAll();
        SaveSystem.SaveData(this);
    }

    public void Load() {
        Debug.Log("SaveSystem Count: " + FindObjectsOfType<GameStatus>().Length);
        GameData data = SaveSystem.LoadData();
        // With no save file, the UI is refreshed with the current values and the loading bar
        // target jumps straight to 10 so the bar can finish.
        if (data == null) {
            UpdateAll();
            loading.SetLoadingValue(10);
            return;
        }
        // Each step raises the loading bar target, from 1 up to 10 by the end of the load.
        loading.SetLoadingValue(1);
        highestGeneration = data.highestGeneration;
        loading.SetLoadingValue(2);
        Debug.Log("Highest Gen set to " + data.highestGeneration + "/" + highestGeneration);
        currency = data.currency;
        loading.SetLoadingValue(3);
        statUpgradeCost = data.statUpCost;
        loading.SetLoadingValue(4);
        spawnTimeUpgradeCost = data.spawnTimeUpgradeCost;
        loading.SetLoadingValue(5);
        spawnTime = data.spawnTime;
        loading.SetLoadingValue(6);
        // Only entries up to the saved highest generation are copied, so the saved arrays must
        // hold at least highestGeneration + 1 entries; later entries keep their current values.
        for (int i = 0; i <= highestGeneration; i++) {
            generationCost[i] = data.genCost[i];
            genSpriteIndex[i] = data.generationSpriteIndex[i];
            generationStat[i, 0] = data.generationStrength[i];
            generationStat[i, 1] = data.generationSpeed[i];
            generationStat[i, 2] = data.generationLuck[i];
            beingsInGen[i] = data.beingsInGen[i];
        }
        loading.SetLoadingValue(7);
        // Existing beings are destroyed before respawning, so the scene matches the saved counts
        // instead of adding to them.
        DeleteAllBeings();
        loading.SetLoadingValue(8);
        SpawnAllBeings();
        loading.SetLoadingValue(9);
        UpdateAll();
        loading.SetLoadingValue(10);
    }

    private void DeleteAllBeings() {
        var beings = FindObjectsOfType<Evolver>();
        foreach (Evolver being in beings) {
            Destroy(being.gameObject);
        }
    }

    private void SpawnAllBeings() {
        for (int i = 0; i <= highestGeneration; i++) {
            for (int j = 0; j < beingsInGen[i]; j++) {
                Debug.Log("Spawning");
                // Spawning goes through SpawnShopUI.SpawnBeing rather than BuyBeing, so restored
                // beings cost nothing and do not raise prices.
                spawnShopUI.SpawnBeing(i);
            }
        }
    }

    /// <summary>
    /// Only the file is removed; the in-memory state stays, so the next save writes it again.
    /// </summary>
    public void Delete() {
        SaveSystem.DeleteData();
        UpdateAll();
    }
    #endregion

    private void UpdateAll() {
        Debug.Log("Updating All Text");
        UpdateAllText();
        Debug.Log("Update All Check");
        // Panels and cost text are refreshed for generations below the highest one.
        for (int i = 0; i < highestGeneration; i++) {
            genInfoUI.SpawnPanel(i);
            spawnShopUI.UpdateCostText(i);
        }
        beingSpawner.UpdateSpawnText();
        Debug.Log("Done Updating All");
    }

    /// <summary>
    /// Counts are reset and then rebuilt from the Evolvers present in the scene, with one pass over
    /// all of them for each generation.
    /// </summary>
    public void UpdateBeingsInAllGens() {
        for (int i = 0; i <= highestGeneration; i++) {
            beingsInGen[i] = 0;
        }
        for (int i = 0; i <= highestGeneration; i++) {
            foreach (Evolver being in FindObjectsOfType<Evolver>()) {
                if (being.generation == i) {
                    beingsInGen[i]++;
                }
            }
        }
    }
}
