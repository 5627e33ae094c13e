/*
 * Loads the intro scene and checks its timing and its zoom: the logo gets only its Start trigger
 * and no scene is requested before three seconds, then Main is requested; a StartZoomer's Zoom
 * coroutine and a StartZoomer set to animate from start both finish at their target scales.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class IntroTests : Play
{
    [Fact]
    public void IntroFiresTheLogoThenAsksForTheVillageAtThreeSeconds()
    {
        Run.Load("Intro");
        var logo = Runner.Named("FunnyAnimator").GetComponent<Animator>();
        Run.Wait(2.9f);
        // At 2.9 s only Start has fired, the loading animator is shown and no scene has been
        // requested; by 3.1 s Main is requested.
        Assert.Equal(new[] { "Start" }, logo.Triggers);
        Assert.True(Runner.Named("LoadingAnimator").activeSelf);
        Assert.Empty(Engine.LoadRequests);
        Run.Wait(0.2f);
        Assert.Equal("Main", Engine.LoadRequests.First());
    }

    [Fact]
    public void ZoomEndsAtItsTargetScale()
    {
        Run.Load("Intro");
        var zoomer = Runner.Named("Zoomer").GetComponent<StartZoomer>();
        // Zoom is a coroutine, so it needs a MonoBehaviour to run it; Host is an empty one for
        // that.
        var host = new GameObject("host").AddComponent<Host>();
        host.StartCoroutine(zoomer.Zoom(Vector2.one * 2, new Vector2(0.5f, 0.25f)));
        var fromStart = new GameObject("fromStart").AddComponent<StartZoomer>();
        // This second zoomer animates itself from StartScale to EndScale, and its z must reach 2
        // within the same time.
        fromStart.AnimateFromStart = true;
        fromStart.StartScale = Vector3.one;
        fromStart.EndScale = new Vector3(2f, 2f, 2f);
        Run.Wait(zoomer.AnimationTime + 0.1f);
        Assert.Equal(2f, fromStart.transform.localScale.z, 4);
        // The driven zoomer ends at the requested (0.5, 0.25) scale and stays active.
        Assert.Equal(0.5f, zoomer.transform.localScale.x, 4);
        Assert.Equal(0.25f, zoomer.transform.localScale.y, 4);
        Assert.True(zoomer.gameObject.activeSelf);
    }

    private class Host : MonoBehaviour { }
}
