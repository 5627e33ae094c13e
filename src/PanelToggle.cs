/*
 * Animates one menu with an options page and a credits page: ToggleMenu opens or closes it and
 * SwitchPanel flips between the two pages, each through Animator triggers. An isToggling lock,
 * cleared by WaitForToggle part-way through the animation, makes ToggleMenu and SwitchPanel ignore
 * input while a transition plays. The static ThereIsActiveMenu flag tells other code whether the
 * menu is open.
 */
using UnityEngine;
using System.Collections;

public class PanelToggle : MonoBehaviour, IToggleablePanel
{
    /// <summary>
    /// Set by Open and cleared by Close of any instance, so with several panels it reflects the
    /// last call.
    /// </summary>
    public static bool ThereIsActiveMenu = false;

    private bool isToggling;
    private bool menuIsOpen
    {
        get { return optionsIsOpen || creditsIsOpen; }
    }
    private bool optionsIsOpen;
    private bool creditsIsOpen;
    public UnityEngine.UI.Image Icon;
    public Sprite OpenIcon;
    public Sprite ClosedIcon;
    public CreditsController Credits;

    public void Open()
    {
        // Unity's overloaded null test, so a destroyed object returns before starting coroutines.
        if (gameObject == null) return;

        if (Icon != null) Icon.sprite = OpenIcon;
        if (Credits != null) Credits.Start();

        // The menu always opens on the options page; credits are reached only through SwitchPanel.
        optionsIsOpen = true;
        isToggling = true;
        StartCoroutine(WaitForToggle());
        ThereIsActiveMenu = true;
        transform.GetComponent<Animator>().SetTrigger("Open");
    }

    public void Close()
    {
        if (gameObject == null) return;

        if (Icon != null) Icon.sprite = ClosedIcon;

        optionsIsOpen = false;
        creditsIsOpen = false;
        isToggling = true;
        StartCoroutine(WaitForToggle());
        ThereIsActiveMenu = false;
        transform.GetComponent<Animator>().SetTrigger("Close");
    }

    public void ToggleMenu()
    {
        if (isToggling) return;

        if (!menuIsOpen)
        {
            this.Open();
            return;
        }

        this.Close();
    }

    IEnumerator WaitForToggle()
    {
        // Waits one frame so the trigger has applied, then polls layer 0 until the state reaches
        // 0.65 of its length, so input unlocks before the animation fully ends.
        yield return new WaitForEndOfFrame();
        while (transform.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.65f)
        {
            yield return new WaitForEndOfFrame();
        }

        isToggling = false;
    }

    public void SwitchPanel()
    {
        // The tab sound plays before the lock check, so it is heard even when the switch is
        // ignored; with neither page open nothing else happens.
        VillageSoundManager.Instance.Play(VillageSoundManager.Instance.ChangeTab);
        if (isToggling) return;

        if (optionsIsOpen)
        {
            isToggling = true;
            StartCoroutine(WaitForToggle());
            optionsIsOpen = false;
            creditsIsOpen = true;
            transform.GetComponent<Animator>().SetTrigger("SwitchToCredits");
            return;
        }

        if (creditsIsOpen)
        {
            isToggling = true;
            StartCoroutine(WaitForToggle());
            creditsIsOpen = false;
            optionsIsOpen = true;
            transform.GetComponent<Animator>().SetTrigger("SwitchToOptions");
        }
    }
}
