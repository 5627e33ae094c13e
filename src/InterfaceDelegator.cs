/*
 * Lets UI events pass an integer that opens the matching VillagePanel, or close it.
 */
using UnityEngine;

public class InterfaceDelegator : MonoBehaviour
{
    public void OpenPanel(int i)
    {
        VillageInterfaceManager.OpenPanel((VillagePanel)i);
    }

    public void ClosePanel()
    {
        VillageInterfaceManager.ClosePanel();
    }
}
