/*
 * Turns a clickable marker into a generation-0 being: on click it plays a sound, creates the
 * Evolver prefab at its own position, tells the BeingSpawner that a deployer slot is free, spawns
 * the being, refreshes GameStatus's per-generation counts and destroys itself.
 */
using UnityEngine;

public class BeingDeployment : MonoBehaviour
{
    private GameStatus gameStatus;
    private BeingSpawner beingSpawner;

    [Header("Spawn Parameters")] [SerializeField]
    private float xSpawnMin = -2.0f;

    [SerializeField] private float xSpawnMax = 2.0f;
    [SerializeField] private float ySpawnMin = -3.0f;
    [SerializeField] private float ySpawnMax = 2.0f;

    [Header("Variables")] [SerializeField] private float fallSpeed = 0.1f;

    [SerializeField] private AudioClip clip;
    [SerializeField] private Evolver being;

    private Vector2 spawnTarget;
    // Start is called before the first frame update
    void Start()
    {
        beingSpawner = FindObjectOfType<BeingSpawner>();
        gameStatus = FindObjectOfType<GameStatus>();
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, -1);
    }
    
    private void OnMouseDown()
    {
        AudioSource.PlayClipAtPoint(clip, transform.position);
        being = Instantiate(being, transform.position, Quaternion.identity);
        // The slot must be freed once for each destroyed deployer, or BeingSpawner's count stays
        // at the cap of six and no new deployers appear.
        beingSpawner.RemoveDeployer();
        
        being.GetComponent<Evolver>().SpawnBeing(0);
        gameStatus.UpdateBeingsInAllGens();
        Destroy(gameObject);
    }
}
