/*
 * Shows one generation's stats on an info panel, reading the strength, speed and luck of its index
 * from GameStatus and turning them into display values.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenInfoPanel : MonoBehaviour
{
    private GenInfoUI genInfoUI;
    private GameStatus gameStatus;


    [SerializeField] private Text GenNumber;
    [SerializeField] private Text strengthValue;
    [SerializeField] private Text speedValue;
    [SerializeField] private Text luckValue;
    [SerializeField] private int index;
    private float[] stats = new float[3];

    private void Awake() {
        CollectPanelInfo();
    }

    /// <summary>
    /// GenInfoUI.RespawnPanels also calls this to refresh the panel after a stat change; it reads
    /// GameStatus afresh each time.
    /// </summary>
    public void CollectPanelInfo() {
        genInfoUI = FindObjectOfType<GenInfoUI>();
        gameStatus = FindObjectOfType<GameStatus>();
        GenNumber.text = "Gen #" + index;
        stats[0] = gameStatus.generationStat[index, 0];
        stats[1] = gameStatus.generationStat[index, 1];
        stats[2] = gameStatus.generationStat[index, 2];
        ApplyStats();
    }

    /// <summary>
    /// Strength shows 4^n, speed shows 4^n / 4 per second, and luck shows a 5% base plus 5% per
    /// level with an 8^n multiplier; stats of 2, 1, 1 display 16, 1/s and 10% 8x.
    /// </summary>
    private void ApplyStats() {
        var strengthMulitplier = Mathf.Pow(4, stats[0]);
        var speedMulitplier = Mathf.Pow(4, stats[1]) / 4;
        var luckChance = 5 + (stats[2] * 5);
        var luckMulitplier = Mathf.Pow(8, stats[2]);

        strengthValue.text = strengthMulitplier.ToString();
        speedValue.text = speedMulitplier.ToString() + "/s";
        luckValue.text = luckChance.ToString() + "% " + luckMulitplier.ToString() + "x";
    }
}
