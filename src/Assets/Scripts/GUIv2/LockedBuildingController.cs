/*
 * Declares an empty class with no members or behavior.
 */
namespace Assets.Scripts.GUIv2
{
    class LockedBuildingController
    {
    }
}
