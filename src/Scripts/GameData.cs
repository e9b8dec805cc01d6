/*
 * A serializable snapshot of GameStatus for saving. The constructor first refreshes GameStatus's
 * per-generation being counts, then copies currency, costs and spawn time. For each generation
 * from 0 up to highestGeneration it copies cost, sprite index, the three stats and the being
 * count.
 */
using UnityEngine;

[System.Serializable]
public class GameData
{
    public int highestGeneration;
    public int[] generationSpriteIndex = new int[12];
    public float currency;
    public float statUpCost;
    public float spawnTimeUpgradeCost;
    public float[] genCost = new float[12];
    public float spawnTime;
    public int[] beingsInGen = new int[12];
    public int[] generationStrength = new int[12];
    public int[] generationSpeed = new int[12];
    public int[] generationLuck = new int[12];


    public GameData(GameStatus gameStatus)
    {
        gameStatus.UpdateBeingsInAllGens();
        
        highestGeneration = gameStatus.highestGeneration;
        Debug.Log("Highest Gen set to "+highestGeneration+"/"+gameStatus.highestGeneration);
        currency = gameStatus.currency;
        statUpCost = gameStatus.statUpgradeCost;
        spawnTimeUpgradeCost = gameStatus.spawnTimeUpgradeCost;
        spawnTime = gameStatus.spawnTime;

        // The bound is inclusive; slots above the highest generation keep their default zeros in
        // the twelve-slot arrays.
        for (int i = 0; i <= highestGeneration; i++)
        {
            genCost[i] = gameStatus.generationCost[i];
            generationSpriteIndex[i] = gameStatus.genSpriteIndex[i];
            generationStrength[i] = gameStatus.generationStat[i,0];
            generationSpeed[i] = gameStatus.generationStat[i,1];
            generationLuck[i] = gameStatus.generationStat[i,2];
            beingsInGen[i] = gameStatus.beingsInGen[i];
        }
    }

    
}
