/*
 * Holds the text and image references for one credits row.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsTemplate : MonoBehaviour 
{
	public Text Name;
	public Text TwitterHandle;
	public Image Icon;
}
