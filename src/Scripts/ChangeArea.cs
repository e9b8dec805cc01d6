/*
 * Slides this object sideways between pages that are six world units apart. It keeps the next and
 * previous buttons interactable only when the current page is inside minPage and maxPage. NextPage
 * and PreviousPage change the page, recompute both buttons, set the target x to page * 6 and start
 * the ChangePage coroutine, which plays the attached AudioSource and moves toward the target.
 * IncreaseMaxPage only ever raises the upper bound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeArea : MonoBehaviour
{
    /// <summary>
    /// page, minPage and maxPage all start at 0, so Start disables both buttons until
    /// IncreaseMaxPage raises maxPage.
    /// </summary>
    private int page;
    
    private int maxPage;
    private int minPage;

    [SerializeField] private Button nextButton;
    [SerializeField] private Button prevButton;

    private Vector2 targetPos;
    private AudioSource audio;
    // Start is called before the first frame update
    void Start()
    {
        audio = GetComponent<AudioSource>();
        
        if (page >= maxPage)
        {
            nextButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            nextButton.GetComponent<Button>().interactable = true;
        }

        if (page <= minPage)
        {
            prevButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            prevButton.GetComponent<Button>().interactable = true;
        }
        StartCoroutine(ChangePage());
    }

    IEnumerator ChangePage()
    {
        audio.Play();

        // Speed is fixed for the whole slide as the squared starting distance plus 0.1. One page
        // away (6 units) gives 36.1 units per second, so longer jumps go much faster.
        float speed = Mathf.Pow(Vector2.Distance(transform.position, targetPos),2)+0.1f;
        // MoveTowards lands exactly on the target once the remaining distance fits inside one
        // step, which ends the loop.
        while (new Vector2(transform.position.x, transform.position.y) != targetPos)
        {
            transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void NextPage()
    {
        page++;

        if (page >= maxPage)
        {
            nextButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            Debug.Log("Interactable");
            nextButton.GetComponent<Button>().interactable = true;
        }

        if (page <= minPage)
        {
            prevButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            prevButton.GetComponent<Button>().interactable = true;
        }

        // Six units per page matches the x offset Evolver uses for its page areas.
        targetPos = new Vector2(page * 6, 0);
        StartCoroutine(ChangePage());
    } 
    public void PreviousPage()
    {
        page--;
        
        if (page >= maxPage)
        {
            nextButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            nextButton.GetComponent<Button>().interactable = true;
        }

        if (page <= minPage)
        {
            prevButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            prevButton.GetComponent<Button>().interactable = true;
        }
        
        targetPos = new Vector2(page * 6, 0);
        StartCoroutine(ChangePage());
    }

    public void IncreaseMaxPage(int p)
    {
        if (p > maxPage)
        {
            maxPage = p;
        }
        
        if (page >= maxPage)
        {
            nextButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            nextButton.GetComponent<Button>().interactable = true;
        }
        
        if (page <= minPage)
        {
            prevButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            prevButton.GetComponent<Button>().interactable = true;
        }   
    }

    public int GetPage()
    {
        return page;
    }
}
