/*
 * Plays an intro comic page by page. Initialize either hides the comic and its wood background
 * when StaticData.BeginningIntroEnabled is false, or runs BeginAnimation, which starts the first
 * page and then launches EnableControls and ComicAnimation side by side. Once started is true,
 * Update polls taps and clicks through HandleInput, which refills forceProgress. ComicAnimation
 * spends that counter to reveal the current page's slides and, once they run out, to exit the page
 * and start the next. After the last page it clears the intro flag, hides the background and
 * deactivates Container.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ComicController : MonoBehaviour {

    [SerializeField]
    public List<ComicPage> Pages;
    public GameObject Container;
    public Image WoodBG;

    int CurrentPage;
    public bool started;
    /// <summary>
    /// Pending advances. Each tap sets it to 4, each revealed slide uses one, and a page exit
    /// resets it to 0 so leftover taps do not carry into the next page.
    /// </summary>
    int forceProgress;

    public void Initialize () 
    {
        if (!StaticData.BeginningIntroEnabled)
        {
            gameObject.SetActive(false);
            WoodBG.gameObject.SetActive(false);
        }
        else
        {
            WoodBG.gameObject.SetActive(true);
            StartCoroutine(BeginAnimation());
        }
	}

    public void Update()
    {
        if (started)
        {
            HandleInput();
        }
    }

    public IEnumerator BeginAnimation()
    {        
        Pages[CurrentPage].Animator.SetTrigger("Start");
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(EnableControls());
        StartCoroutine(ComicAnimation());
    }

    public IEnumerator EnableControls()
    {
        yield return new WaitForSeconds(.4f);
        started = true;
    }
    
    public IEnumerator ComicAnimation()
    {
        var deltaSinceLastProgress = 0f;
        var stepCount = 1;
        while (true)
        {
            deltaSinceLastProgress += Time.deltaTime;
            if (Pages[CurrentPage].Step < Pages[CurrentPage].Slides.Count)
            {

                // Example: a tap makes this 4. A page with 2 slides reveals both 0.4 s apart
                // (4→3→2), and the next pass exits the page. A page with 6 slides stops after four
                // reveals and needs a second tap.
                if (forceProgress > 0)
                {
                    yield return new WaitForSeconds(.4f);
                    forceProgress--;
                    Pages[CurrentPage].Slides[Pages[CurrentPage].Step].StartAnimation();
                    deltaSinceLastProgress = 0f;
                    Pages[CurrentPage].Step++;
                }
            }
            else
            {
                if (forceProgress > 0)
                {
                    Pages[CurrentPage].Animator.SetTrigger("Exit");
                    forceProgress = 0;
                    yield return new WaitForSeconds(1f);
                    StaticMethods.LogTutorial("Comic Story Tutorial Step " + stepCount++);
                    // Only the final page breaks the loop, which lets the code after it hide
                    // Container.
                    if (CurrentPage == Pages.Count - 1)
                    {
                        StaticData.BeginningIntroEnabled = false;
                        WoodBG.gameObject.SetActive(false);
                        break;
                    }
                    else
                    {
                        CurrentPage++;
                        Pages[CurrentPage].Animator.SetTrigger("Start");
                    }
                }
            } 

            yield return new WaitForEndOfFrame(); 
        }
        Container.SetActive(false);
    }

    public void HandleInput()
    {
        // A touch ending or a left-button release sets the counter to 4 rather than adding to it,
        // so repeated taps refill it.
        if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Ended)
        {
            forceProgress = 4;
        }

        if (Input.GetMouseButtonUp(0))
        {
            forceProgress = 4;
        }
    }
}
