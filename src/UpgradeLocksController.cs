/*
 * Shows or hides the GameObject at index i of Levels.
 */
using UnityEngine;

public class UpgradeLocksController : MonoBehaviour {

    public GameObject[] Levels;

    public void Deactivate(int i)
    {
        Levels[i].SetActive(false);
    }

    public void Activate(int i)
    {
        Levels[i].SetActive(true);
    }
}
