/*
 * Runs the being shop, a sliding panel whose buttons buy beings of a generation, place them at
 * random points and double that generation's price. Start writes the starting prices into
 * GameStatus and hides the higher-generation buttons until GameStatus activates them.
 * GameStatus.Load also uses SpawnBeing to recreate saved beings without charge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpawnShopUI : MonoBehaviour
{
    /// <summary>
    /// Buttons for generations 3 and up, which GameStatus addresses as the generation minus 3.
    /// </summary>
    [SerializeField] GameObject[] spawnGenButton = new GameObject[10];
    [SerializeField] Text[] genCostText = new Text[10];
    [Header("Spawn Parameters")]
    [SerializeField] private float xSpawnMin = -2;
    [SerializeField] private float xSpawnMax = 2;
    [SerializeField] private float ySpawnMin = -3;
    [SerializeField] private float ySpawnMax = 3;
    [SerializeField] private Evolver being;

    private SpawnShopUI spawnShopUI;
    private GameStatus gameStatus;

    private float[] yPosition = new float[2];
    private int posIndex;

    private void Start() {
        gameStatus = FindObjectOfType<GameStatus>();
        spawnShopUI = FindObjectOfType<SpawnShopUI>();
        yPosition[0] = 10;
        yPosition[1] = 0;
        // Index 0 (y 10) is the starting position, and posIndex flips between the two heights on
        // each toggle, as in the other sliding menus.
        transform.position = new Vector2(transform.position.x, yPosition[0]);
        for (int i = 0; i < 10; i++) {
            spawnGenButton[i].SetActive(false);
        }
        for (int i = 0; i < 10; i++) {
            // The starting price is 10^(i+1), so generation 0 costs 10 and generation 2 costs
            // 1000.
            gameStatus.generationCost[i] = Mathf.Pow(10, i) * 10;
            UpdateCostText(i);
        }
    }

    public void ToggleUI() {
        StartCoroutine(ToggleMenu());
    }

    private IEnumerator ToggleMenu() {
        if (posIndex == 0) {
            posIndex = 1;
        }
        else {
            posIndex = 0;
        }
        Vector3 targetPos = new Vector2(transform.position.x, yPosition[posIndex]);
        var speed = (Mathf.Pow(Vector2.Distance(transform.position, targetPos), 2)) + 0.1f;
        while (transform.position != targetPos) {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
            yield return new WaitForSeconds(0.01f);
        }

    }

    public void BuyBeing(int gen) {
        // Currency must exceed the price; after each purchase the price doubles, from 10 to 20 to
        // 40.
        if (gameStatus.GetCurrency() > gameStatus.generationCost[gen]) {
            gameStatus.ChangeCurrency(false, gameStatus.generationCost[gen]);
            SpawnBeing(gen);
            IncreaseCost(gen);
            UpdateCostText(gen);
        }
    }

    public void SpawnBeing(int gen) {
        // Uses the prefab held by the SpawnShopUI found in Start and places it at a random point
        // inside the x and y spawn ranges.
        var newBeing = Instantiate(spawnShopUI.being, new Vector2(Random.Range(xSpawnMin, xSpawnMax), Random.Range(ySpawnMin, ySpawnMax)), Quaternion.identity);
        newBeing.SpawnBeing(gen);
    }

    private void IncreaseCost(int gen) {
        gameStatus.generationCost[gen] *= 2;
    }

    public void UpdateCostText(int gen) {
        genCostText[gen].text = gameStatus.ConvertTextNumber(gameStatus.generationCost[gen]);
    }

    public void ActivateGenButton(int gen) {
        spawnGenButton[gen].SetActive(true);
    }
}
