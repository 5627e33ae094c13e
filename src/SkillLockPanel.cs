/*
 * Exposes one Text field for a panel shown over a locked skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillLockPanel : MonoBehaviour
{
    public Text UnlockAtLevelText;
}
