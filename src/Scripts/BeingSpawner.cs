/*
 * Keeps up to six clickable deployers on screen. A coroutine started in Start calls SpawnBeing and
 * then waits GameStatus.spawnTime seconds, forever. SpawnBeing places a deployer at a random point
 * inside the spawn box, parents it to this object and counts it. BeingDeployment calls
 * RemoveDeployer when one is clicked, so another can appear. UpgradeSpawnSpeed spends currency to
 * shorten the interval and refreshes the shop text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BeingSpawner : MonoBehaviour
{
    private GameStatus gameStatus;

    [Header("Spawn Parameters")] 
    [SerializeField] private float xSpawnMin = -2.0f;
    [SerializeField] private float xSpawnMax = 2.0f;
    [SerializeField] private float ySpawnMin = -3.0f;
    [SerializeField] private float ySpawnMax = 3.0f;
    
    private int maxDeployers = 6;
    
    [SerializeField] private BeingDeployment spawnDeployer;
    [SerializeField] private Text spawnDetailText;
    [SerializeField] private Text spawnUpgradeText;
    
    private int existingDeployers = 0;
    
    // Start is called before the first frame update
    void Start()
    {
        gameStatus = FindObjectOfType<GameStatus>();
        
        UpdateSpawnText();
        StartCoroutine(Spawn());
    }

    IEnumerator Spawn()
    {
        while (true)
        {
            SpawnBeing();
            // spawnTime is read again on each loop, so an upgrade shortens the next wait, not the
            // one already running.
            yield return new WaitForSeconds(gameStatus.spawnTime);
        }
    }
    public void SpawnBeing()
    {
        if (existingDeployers < maxDeployers)
        {
            Instantiate(spawnDeployer,
                new Vector2(Random.Range(xSpawnMin, xSpawnMax),
                    Random.Range(ySpawnMin, ySpawnMax)),
                Quaternion.identity,
                gameObject.transform);
            existingDeployers++;
        }
    }

    public void RemoveDeployer()
    {
        existingDeployers -= 1;
    }

    public void UpgradeSpawnSpeed()
    {
        // The cost must be strictly exceeded. spawnTime drops by 0.5 while it is above zero, so
        // from 1.0 it goes to 0.5 and then 0, after which this check fails.
        if (gameStatus.GetCurrency() > gameStatus.spawnTimeUpgradeCost && gameStatus.spawnTime > 0)
        {
            gameStatus.ChangeCurrency(false, gameStatus.spawnTimeUpgradeCost);
            gameStatus.spawnTime-=0.5f;
            // Each purchase makes the next one ten times dearer: 100 becomes 1000.
            gameStatus.spawnTimeUpgradeCost *= 10;
            UpdateSpawnText();
        }
    }

    public void UpdateSpawnText()
    {
        // With spawnTime 3 this reads "3s > 2.5s", showing the current and the upgraded interval.
        spawnDetailText.text = gameStatus.spawnTime+"s > "+(gameStatus.spawnTime-0.5f)+"s";
        spawnUpgradeText.text = gameStatus.ConvertTextNumber(gameStatus.spawnTimeUpgradeCost);
    }
}
