using UnityEngine;

/// <summary>
/// A flag of the language carousel and the language it stands for.
/// </summary>
public class LanguageFlag : MonoBehaviour
{
    public LanguageType Type;
}
