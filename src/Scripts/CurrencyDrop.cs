/*
 * Animates a dropped currency token. Start plays the CurrencyDrop animation from a quarter of the
 * way through, then glides the object toward a random point up to half a unit sideways and up to
 * one unit below. It then waits one second and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CurrencyDrop : MonoBehaviour
{
    private Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        StartCoroutine(Die());
    }

    IEnumerator Die()
    {
        Vector2 targetPos = new Vector2(transform.position.x + Random.Range(-0.5f, 0.5f),
            transform.position.y + Random.Range(-0.0f, -1f));
        animator.Play("CurrencyDrop", 0,0.25f); 
        while (new Vector2(transform.position.x, transform.position.y) != targetPos)
        {
            // Speed is recomputed each frame as the distance plus 2, so the token slows near the
            // target but never drops below 2 units per second.
            float speed = Vector2.Distance(transform.position, targetPos)+2;
            transform.position = Vector2.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1);
        
        Destroy(gameObject);
    }
}
