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

        public WeaponV2 CurrentWeapon { get; private set; }
        public WeaponV2 CurrentShield { get; private set; }

        public void SwitchWeapon(WeaponV2 weapon)
        {
            CurrentWeapon = weapon;
            Weapon.sprite = StaticData.GetImage(weapon.WeaponIconPath);
        }

        public void SwitchShield(WeaponV2 shield)
        {
            CurrentShield = shield;
            Shield.sprite = StaticData.GetImage(shield.WeaponIconPath);
        }
    }
}
