using System.Linq;
using UnityEngine;

/// <summary>
/// The orb that shows a type's stored charges, one lit notch per charge; tapping it in a fight spends
/// them. The dino and mushroom orbs show only once those are unlocked.
/// </summary>
public class ChargeOrb : MonoBehaviour
{
    public TileType Type;
    public SpriteRenderer Icon;
    public SpriteRenderer[] Notches = new SpriteRenderer[ChargeManager.MaxCharges];
    public Color LitNotch = Color.white;
    public Color DarkNotch = new Color(1f, 1f, 1f, 0.2f);

    public int NumberOfCharges
    {
        get { return ChargeManager.ChargeCount(Type); }
    }

    public static ChargeOrb GetOrbByType(TileType type)
    {
        return FindObjectsOfType<ChargeOrb>().FirstOrDefault(o => o.Type == type);
    }

    public void Start()
    {
        ReUpdate();
    }

    public void Update()
    {
        for (int i = 0; i < Notches.Length; i++)
            Notches[i].color = i < NumberOfCharges ? LitNotch : DarkNotch;
    }

    /// <summary>
    /// A refused tap.
    /// </summary>
    public void NotNow()
    {
        GetComponent<Animator>().SetTrigger("NotNow");
    }

    /// <summary>
    /// A charge arriving or being spent.
    /// </summary>
    public void ChargeAnim()
    {
        GetComponent<Animator>().SetTrigger("Charge");
    }

    /// <summary>
    /// Shows or hides the orb as its type is unlocked or locked.
    /// </summary>
    public void ReUpdate()
    {
        bool available = Type == TileType.Dino ? StaticData.DinoUnlocked
            : Type == TileType.Mushroom ? StaticData.MushroomUnlocked : true;
        GetComponent<SpriteRenderer>().enabled = available;
        GetComponent<Collider2D>().enabled = available;
        Icon.enabled = available;
        foreach (var notch in Notches)
            notch.enabled = available;
    }
}
