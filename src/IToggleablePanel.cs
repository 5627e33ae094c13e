/// <summary>
/// A village panel that VillageInterfaceManager opens and closes.
/// </summary>
public interface IToggleablePanel
{
    void Open();
    void Close();
}
