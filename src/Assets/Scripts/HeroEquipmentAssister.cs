using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Dresses the battle hero in the equipped weapon and shield.
    /// </summary>
    public class HeroEquipmentAssister : MonoBehaviour
    {
        public SpriteRenderer Weapon;
        public SpriteRenderer Shield;

        public void SwitchWeapon(WeaponV2 weapon)
        {
            Weapon.sprite = StaticData.GetImage(weapon.WeaponIconPath);
        }

        public void SwitchShield(WeaponV2 shield)
        {
            Shield.sprite = StaticData.GetImage(shield.WeaponIconPath);
        }
    }
}
