using UnityEngine;
using System.Collections;

/// <summary>
/// Handles the intro transition into the main scene
/// </summary>
internal class IntroLogic : MonoBehaviour
{

    //Transition zoomer
    public StartZoomer Zoomer;

    //Animator for the start logo
    public Animator FunnyAnimator;

    //Loading animator
    public GameObject LoadingAnimator;

    // Use this for initialization
    public void Start()
    {
        // The main scene starts loading about 3 s after Start: 0.5 s, then 2 s for the logo, then
        // 0.5 s for the zoom. The zoom runs as its own coroutine and is not awaited.
        StartCoroutine(this.IntroWithDelay());
    }

    //To make sure the animations play properly we'll do some delay time
    private IEnumerator IntroWithDelay()
    {
        yield return new WaitForSeconds(0.5f);

        //Start the start logo animation
        this.FunnyAnimator.SetTrigger("Start");

        //Wait for the logo animation to play
        yield return new WaitForSeconds(2f);

        //Activate the loading
        this.LoadingAnimator.SetActive(true);

        //Zoom into the screen 
        StartCoroutine(this.Zoomer.Zoom(Vector2.one * 3, Vector2.zero, 0f));

        //Give time for the zooming
        yield return new WaitForSeconds(0.5f);

        //Load the main level
        Application.LoadLevelAsync("Main");
    }
}
