/*
 * Holds the Image that shows one friend's picture.
 */
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.UI;


public class FriendPortraitController : MonoBehaviour
{
	public Image Picture;
}
