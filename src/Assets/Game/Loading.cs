/*
 * Animates a loading bar toward the step number reported by GameStatus.Load and hides itself once
 * the bar is full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    [SerializeField] private Slider loadingBar;
    private int value;
    
    void Start()
    {
        gameObject.SetActive(true);
        StartCoroutine(GoToLoadPos());
    }

    public void SetLoadingValue(int v) {
        value = v;
    }

    private IEnumerator GoToLoadPos() {
        while (loadingBar.value < loadingBar.maxValue) {
            // The rate is the gap plus one per second, so the bar keeps rising after catching up;
            // with a target of 10 and the bar at 4, it moves 7 units per second.
            var needValue = value - loadingBar.value + 1;
            loadingBar.value += needValue * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        gameObject.SetActive(false);
    }
}
