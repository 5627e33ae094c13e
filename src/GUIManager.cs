/*
 * Holds static UI helpers and inspector-assigned weapon sprites, three per building type.
 */
using UnityEngine;

class GUIManager : MonoBehaviour 
{
    public static bool IsGUIMatter
    {
        get
        {
            // False when there are no touches; otherwise true only when pointer id 0 is over a UI
            // object.
            return Input.touchCount > 0 && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0);
        }
    }

    public static Sprite InactiveBackplate
    {
        get
        {
            // Loads the sprite from Resources on every read, with no caching.
            return (Sprite)Resources.Load("GUI/VillageBuildings/disabled-backpane ", typeof(Sprite));
        }
    }

	public Sprite AttackWeapon1;
	public Sprite AttackWeapon2;
	public Sprite AttackWeapon3;

	public Sprite SpellWeapon1;
	public Sprite SpellWeapon2;
	public Sprite SpellWeapon3;

	public Sprite DinoWeapon1;
	public Sprite DinoWeapon2;
	public Sprite DinoWeapon3;

	public Sprite ShieldWeapon1;
	public Sprite ShieldWeapon2;
	public Sprite ShieldWeapon3;
}
