/*
 * Runs the title screen: on a first launch Awake plays a 2 s zoom intro, and the play or connect
 * button starts a zoom-in, then after 1 s removes the raycaster, marks the game started and hands
 * control to MenuLogic. When StaticData.GameStarted is already set, the screen zooms through,
 * hides itself in Start and calls MenuLogic straight away. GameStarting keeps a second press from
 * starting this again.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class PlayScreenController : MonoBehaviour
{
    public GameObject resources;
    public GameObject BottomPanel;
    public GameObject LoadingAnimation;
    public GraphicRaycaster raycaster;

    public ComicController ComicTutIntro;

    public StartZoomer zoomer;

    public Camera EffectCamera;

    public bool GameStarting;

    /// <summary>
    /// Passed as the first argument to MenuLogic.OnPlayOptionClicked: 0 after PlayButtonPressed, 1
    /// after ConnectButtonPressed, and 0 by default on the Start path.
    /// </summary>
    private int fbOption;

    void Awake()
    {
        // On a first launch Awake zooms in; Start only turns the effect camera off.
        if (StaticData.GameStarted)
        {
            StartGame(1.7f, 0f);
        }
        else
        {
            zoomer.AnimationTime = 2.0f;
            StartCoroutine(zoomer.Zoom(Vector2.one, Vector2.zero));
        }
    }

    void Start()
    {
        EffectCamera.gameObject.SetActive(false);

        if (StaticData.GameStarted)
        {
            gameObject.SetActive(false);
            MenuLogic.instance.OnPlayOptionClicked(fbOption, TouchPhase.Ended, null);
        }
    }

    private void StartGame(float animTime, float delay)
    {
        zoomer.Offset = new Vector3(0, 0, 10);
        zoomer.AnimationTime = animTime;
        // Both coroutines run on zoomer rather than on this component, so OnTransitionOver
        // deactivating this object does not stop them unless zoomer shares it.
        zoomer.StartCoroutine(DestroyRaycaster(1f));
        zoomer.StartCoroutine(zoomer.Zoom(Vector2.zero, Vector2.one * 4, delay));
    }

    public IEnumerator DestroyRaycaster(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(raycaster);
    }

    public void PlayButtonPressed(GameObject buttonParent)
    {
        if (!GameStarting)
        {
            StartGame(1f, 0);

            StaticMethods.LogEvent("PlayClicked", "Player", "Click");
            StaticMethods.LogScreen("VillageScreen");
            fbOption = 0;
            ComicTutIntro.Initialize();

            GameStarting = true;

            zoomer.StartCoroutine(TimeoutStart(() => {
                InitializeGame(buttonParent);
            }, 1f));
        }
    }

    public IEnumerator TimeoutStart(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    public void InitializeGame(GameObject buttonparent)
    {
        StaticData.GameStarted = true;
        buttonparent.GetComponent<Animator>().Play("PlayScreenStart");
        MenuLogic.instance.OnPlayOptionClicked(fbOption, TouchPhase.Ended, null);
    }

    public void OnTransitionOver()
    {
        gameObject.SetActive(false);
    }

    public void ConnectButtonPressed(GameObject buttonParent)
    {
        // Facebook setup starts even when the game is already starting.
        Camera.main.GetComponent<WebCommunication>().InitializeFacebook();
        if (!GameStarting)
        {
            // The delayed init queued by PlayButtonPressed runs with fbOption by then at 1.
            PlayButtonPressed(buttonParent);
            fbOption = 1;
        }
    }
}
