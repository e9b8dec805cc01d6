/*
 * Shows a stat choice menu for a chosen being. UpgradeGeneration stores the being and opens the
 * canvas; each stat button then closes it, raises that stat on the being and has GameStatus
 * recount the beings per generation.
 */
using UnityEngine;

public class Upgrade : MonoBehaviour
{
    private Evolver evolver;
    private GameStatus gameStatus;

    [SerializeField] private Canvas canvas;

    void Start()
    {
        // Replaced by the being passed in whenever UpgradeGeneration is called.
        evolver= FindObjectOfType<Evolver>();
        gameStatus = FindObjectOfType<GameStatus>();
        canvas.gameObject.SetActive(false);
    }

    public void UpgradeGeneration(GameObject evolverGameObject) {
        evolver = evolverGameObject.GetComponent<Evolver>();
        canvas.gameObject.SetActive(true);
    }

    public void UpgradeStrength() {
        CloseMenu();
        // Exactly one flag is true, and the flags stand for strength, speed and luck in that
        // order.
        evolver.IncreaseStat(true,false,false);
        Finish();
    }

    public void UpgradeSpeed() {
        CloseMenu();
        evolver.IncreaseStat(false, true, false);
        Finish();
    }

    public void UpgradeLuck() {
        CloseMenu();
        evolver.IncreaseStat(false, false, true);
        Finish();
    }

    public void CloseMenu() {
        canvas.gameObject.SetActive(false);
    }

    private void Finish() {
        gameStatus.UpdateBeingsInAllGens();
    }


}
