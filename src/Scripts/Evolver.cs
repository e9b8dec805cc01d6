/*
 * Drives one being on the play field. Its generation sets its sprite, physics layer and page area,
 * and its three stats set how much currency it produces and how often. SetBeing loads stats from
 * GameStatus, and ApplyStats turns them into production numbers and may send the being to another
 * page; the Move and Produce coroutines then wander and pay out. Dropping a dragged being next to
 * one of the same generation destroys the other and advances this one, which may set a new highest
 * generation or, at 11, delete the save and quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Evolver : MonoBehaviour
{
    private Camera camera;
    private SpriteRenderer spriteRenderer;
    private Upgrade upgrade;
    private GameStatus gameStatus;
    private Animator animator;
    private ChangeArea changeArea;
    private GenInfoUI genInfoUI;

    [SerializeField] private GameObject CurrencyHome;
    [SerializeField] private GameObject currencyDrop;

    private Evolver otherBeing;
    
    [Header("Spawn Parameters")] [SerializeField]
    private float xSpawnMin = -2.25f;

    [SerializeField] private float xSpawnMax = 2.25f;
    [SerializeField] private float ySpawnMin = -4.5f;
    [SerializeField] private float ySpawnMax = 3.0f;

    /// <summary>
    /// The outer index is the generation (0–10); the inner sprite is chosen by
    /// GameStatus.getGenSpriteIndex for that generation.
    /// </summary>
    public array[] generationSpritesArray = new array[11];

    [SerializeField] private bool colliding = false;

    [SerializeField] private bool dragging = false;

    [SerializeField] public int generation = 0;
    
    private Collider2D currentCollision;
    
    /// <summary>
    /// Indices 0, 1 and 2 are strength, speed and luck, matching IncreaseStat's flags and
    /// GameData's generationStrength, generationSpeed and generationLuck arrays.
    /// </summary>
    private int[] stats = new int[3];
    private float produceIntervalTime = 2;
    private float producePower = 1;
    private float produceExtraChance = 5;
    private float produceExtraMultiplier = 2;

    private Vector2 targetPos;
    private float produceOutput;
    private float castDistance = 0.5f;

    [Header("Audio")] [SerializeField] private AudioClip[] genUpgradeAudio = new AudioClip[11];

    private float xDif;
    private float yDif;
    private int page;
    private bool newHighestGen = false;

    /// <summary>
    /// Lookups happen in Awake because BeingDeployment calls SpawnBeing right after Instantiate,
    /// before Start would have run.
    /// </summary>
    void Awake()
    {
        camera = FindObjectOfType<Camera>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        upgrade = FindObjectOfType<Upgrade>();
        gameStatus = FindObjectOfType<GameStatus>();
        animator = GetComponent<Animator>();
        changeArea = FindObjectOfType<ChangeArea>();
        genInfoUI = FindObjectOfType<GenInfoUI>();
    }

    public void SpawnBeing(int generation)
    {
        // SetBeing ends in ApplyStats, which already calls ChangePage. For generations above 3
        // that first call starts GoToPage, and the call below returns early because page is
        // already set.
        SetBeing(generation);
        gameObject.layer = GetGenLayer(generation);

        ChangePage();
        // On page 0, ChangePage returns before starting any coroutine, so they are started here;
        // beings on other pages get them from GoToPage when they arrive.
        if (page == 0)
        {
            StartCoroutine(Move());
            StartCoroutine(Produce());
        }
    }

    public void SetBeing(int gen)
    {
        generation = gen;
        for (int i = 0; i < 3; i++)
        {
            stats[i] = gameStatus.GetGenStat(gen, i);
        }

        spriteRenderer.sprite = generationSpritesArray[gen].sprites[gameStatus.getGenSpriteIndex(gen)];
        ApplyStats();
    }

    IEnumerator Produce()
    {
        while (true)
        {
            ActuallyProduce();
            yield return new WaitForSeconds(produceIntervalTime);
        }
    }

    void ActuallyProduce()
    {
        // Random.Range on ints excludes 100, so values 0–99 are compared with <=. A chance of 5
        // succeeds on 0–5, six times in a hundred.
        if (Random.Range(0, 100) <= produceExtraChance)
        {
            produceOutput = producePower * produceExtraMultiplier;
            spriteRenderer.color = Color.yellow;
        }
        else
        {
            produceOutput = producePower;
        }

        animator.Play("BeingMove", 0, 0.25f);
        Instantiate(currencyDrop, transform.position,Quaternion.identity);

        gameStatus.ChangeCurrency(true, produceOutput);
        spriteRenderer.color = Color.white;
    }

    public float GetProduceOutput()
    {
        return produceOutput;
    }

    IEnumerator Move()
    {
        while (true)
        {
            // Each page is the same box shifted 6 units right per page; for example, page 2
            // wanders x from 9.75 to 14.25.
            targetPos = new Vector2(Random.Range(xSpawnMin + (page * 6), xSpawnMax + (page * 6)),
                Random.Range(ySpawnMin, ySpawnMax));
            float speed = 10;

            // Values 0–50 out of 0–99 pass, so a move starts 51 times in a hundred; otherwise the
            // being stays put for the wait below.
            if (Random.Range(0, 100) <= 50)
            {
                animator.Play("BeingMove", 0, 0.25f);
                while (new Vector2(transform.position.x, transform.position.y) != targetPos)
                {
                    if (!dragging)
                    {
                        speed = Vector2.Distance(transform.position, targetPos) + 2;

                        transform.position =
                            Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
                        // z follows y: y 3 gives -0.2 and y -4.5 gives -0.95, so lower beings get
                        // a more negative z.
                        transform.position = new Vector3(transform.position.x, transform.position.y,
                            ((transform.position.y - 5) / 10));
                    }

                    yield return new WaitForEndOfFrame();
                }
            }
        
            yield return new WaitForSeconds(5);
        }
    }

    IEnumerator MoveAway()
    {
        targetPos = new Vector2(Random.Range(xSpawnMin + (page * 6), xSpawnMax + (page * 6)),
            Random.Range(ySpawnMin, ySpawnMax));
        while (new Vector2(transform.position.x, transform.position.y) != targetPos)
        {
            float speed = Vector2.Distance(transform.position, targetPos) + 2;
            transform.position = Vector2.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(Move());
        StartCoroutine(Produce());
    }

    void OnMouseDown()
    {
        dragging = true;
        ActuallyProduce();
        // These offsets between the being and the pointer keep the grab point under the cursor
        // while dragging.
        xDif = transform.position.x - camera.ScreenToWorldPoint(Input.mousePosition).x;
        yDif = transform.position.y - camera.ScreenToWorldPoint(Input.mousePosition).y;
    }

    void OnMouseDrag()
    {
        if (dragging == true)
        {
            transform.position = new Vector3(camera.ScreenToWorldPoint(Input.mousePosition).x + xDif,
                camera.ScreenToWorldPoint(Input.mousePosition).y + yDif,
                ((transform.position.y - 5) / 10));
            targetPos = transform.position;
            // Dragging to or past the page box ends the drag. All coroutines stop, and MoveAway
            // walks the being to a random point inside and restarts Move and Produce.
            if (targetPos.x <= xSpawnMin + (page * 6) || targetPos.x >= xSpawnMax + (page * 6) ||
                targetPos.y <= ySpawnMin || targetPos.y >= ySpawnMax)
            {
                dragging = false;
                StopAllCoroutines();
                StartCoroutine(MoveAway());
            }
        }
    }

    void OnMouseUp()
    {
        // Eight rays at 45-degree steps around the being; the first one to hit a being of the same
        // generation triggers the merge.
        Vector2[] directions =
            { new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(-1, 1), new Vector2(-1, 0), new Vector2(-1, -1), new Vector2(0, -1), new Vector2(1, -1) };
        dragging = false;

        for (int i = 0; i < 8; i++)
        {
            RaycastHit2D hit = CheckRaycast(directions[i]);
            // CheckRaycast leaves the layer at 8, so it is put back after every ray.
            gameObject.layer = GetGenLayer(generation);

            if (hit.collider)
            {
                otherBeing = hit.collider.GetComponent<Evolver>();
                Evolve();
                break;
            }
        }
    }

    RaycastHit2D CheckRaycast(Vector2 direction)
    {
        // The mask holds only this generation's layer. Moving this object to layer 8 first keeps
        // the ray from reporting its own collider.
        int mask = 1 << GetGenLayer(generation);
        gameObject.layer = 8;
        var hit = Physics2D.Raycast(
            transform.position,
            direction,
            castDistance, mask);

        return hit;
    }

    void Evolve()
    {
        // The sound is picked by the generation before the increment, so the 11-entry array covers
        // merges from 0 to 10.
        AudioSource.PlayClipAtPoint(genUpgradeAudio[generation], transform.position);
        Destroy(otherBeing.gameObject);

        generation++;

        // Reaching generation 11 ends the game: the save is deleted and the application quits.
        if (generation >= 11)
        {
            Debug.Log("GENERATION IS 11, DELETING FILE AND CLOSING GAME");
            gameStatus.Delete();
            Application.Quit();
        }
        else
        {
            gameStatus.UpdateBeingsInAllGens();
            gameObject.layer = GetGenLayer(generation);

            // A new record goes to Upgrade.UpgradeGeneration instead of SetBeing. newHighestGen
            // makes the next ChangePage that switches pages also advance the ChangeArea view.
            if (generation > gameStatus.getHighestGen())
            {
                upgrade.UpgradeGeneration(gameObject);

                newHighestGen = true;
                gameStatus.setHighestGen(generation);
            }
            else
            {
                SetBeing(generation);
            }
        }
    }

    void ChangePage()
    {
        // Generations map to pages: 0–3 to 0, 4–6 to 1, 7–9 to 2, and 10 and up to 3.
        if (generation <= 3)
        {
            page = 0;
            return;
        }
        else if (generation > 3 && generation <= 6)
        {
            // If the being is already on the right page, return so the running Move and Produce
            // are not restarted.
            if (page == 1)
            {
                return;
            }

            page = 1;
            changeArea.IncreaseMaxPage(page);
        }
        else if (generation > 6 && generation <= 9)
        {
            if (page == 2)
            {
                return;
            }

            page = 2;
            changeArea.IncreaseMaxPage(page);
        }
        else if (generation > 9)
        {
            if (page == 3)
            {
                return;
            }

            page = 3;
            changeArea.IncreaseMaxPage(page);
        }

        // Move and Produce stop for the trip. GoToPage restarts both once the being reaches the
        // page centre (x = page * 6, y = 0).
        StopAllCoroutines();
        StartCoroutine(GoToPage(page));

        if (newHighestGen == true)
        {
            changeArea.NextPage();
            newHighestGen = false;
        }
    }

    IEnumerator GoToPage(int p)
    {
        targetPos = new Vector2(p * 6, 0);
        while (new Vector2(transform.position.x, transform.position.y) != targetPos)
        {
            float speed = Vector2.Distance(transform.position, targetPos) + 2;
            transform.position = Vector2.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        StartCoroutine(Move());
        StartCoroutine(Produce());
    }

    private float getOtherGeneration()
    {
        return generation;
    }

    public void IncreaseStat(bool st, bool sp, bool l)
    {
        // Only the first true flag counts. After the change, all three stats are written back to
        // GameStatus for this generation.
        if (st)
        {
            stats[0]++;
            Debug.Log("Strength upgraded");
        }
        else if (sp)
        {
            stats[1]++;
        }
        else if (l)
        {
            stats[2]++;
        }

        for (int i = 0; i < 3; i++)
        {
            gameStatus.SetGenStat(generation, i, stats[i]);
        }

        spriteRenderer.sprite = generationSpritesArray[generation].sprites[gameStatus.getGenSpriteIndex(generation)];

        gameStatus.UpdateAllText();
        ApplyStats();
    }

    public void ApplyStats()
    {
        // Strength 2 gives power 4² = 16, speed 1 gives an interval of 4 / 4 = 1 s, and luck 1
        // gives chance 10 and multiplier 8. All stats at 0 give 1, 4 s, chance 5 and multiplier 1.
        producePower = Mathf.Pow(4, stats[0]);
        produceIntervalTime = 4 / Mathf.Pow(4, stats[1]);
        produceExtraChance = 5 + (stats[2] * 5);
        produceExtraMultiplier = Mathf.Pow(8, stats[2]);
        // Because ApplyStats calls ChangePage, any stat reload can move the being to another page.
        ChangePage();
        genInfoUI.SpawnPanel(generation);
    }

    public float GetProducePower()
    {
        return producePower;
    }

    public float GetProduceIntervalTime()
    {
        return produceIntervalTime;
    }

    public float GetProduceExtraChance()
    {
        return produceExtraChance;
    }

    public float GetProduceExtraMultiplier()
    {
        return produceExtraMultiplier;
    }

    public int GetGen()
    {
        return generation;
    }

    private int GetGenLayer(int g)
    {
        // Generations 0–10 use layers 9–19; CheckRaycast puts the caster on layer 8, outside this
        // range.
        return g + 9;
    }

    [System.Serializable]
    public class array
    {
        public Sprite[] sprites = new Sprite[7];
    }
}
