/*
 * Tracks the Facebook friends the player invited and those counted as joined, and grants amber for
 * each newly joined one. Invited ids are kept in friends.bin under the persistent data path, one
 * per line, read on first use and written back by Save. Joined ids are kept in numbered
 * PlayerPrefs keys. Open chooses between invite and connect from the FB login state and rebinds
 * the single button to match.
 */
using Facebook.MiniJSON;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class FacebookMenuController : MonoBehaviour, IToggleablePanel
{
    public Image[] InvitedFriendIcons;
	public Image Icon;
	public Sprite OpenIcon, ClosedIcon, UnjoinedFriend;
    public Text InviteFriendsOrConnectText;
    public Button InviteFriendsOrConnectButton;
    public Text ExplainationText;
    public GameObject[] UnjoinedRedundantObjects;
    
    private static List<string> invitedFriends;
	private static List<string> acceptedFriends;

	/// <summary>
	/// The file is read once per run. OpenOrCreate creates an empty file when none exists, an empty
	/// file gives an empty list, and blank lines are skipped.
	/// </summary>
	private static List<string> InvitedFriends
	{
		get
		{
			if (invitedFriends == null)
			{
				FileStream fileStream = new FileStream(Path.Combine(Application.persistentDataPath, "friends.bin"), FileMode.OpenOrCreate);
				if (fileStream.Length == 0)
                {
					fileStream.Close();
					invitedFriends = new List<string>();
					return invitedFriends;
				}
				StreamReader reader = new StreamReader(fileStream);
				invitedFriends = new List<string>();
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Length > 0)
						invitedFriends.Add(line);
				}
				reader.Close();
			}
			return invitedFriends;
		}
	}

    void Start()
	{
        RefreshFriends(); 
    }

	

	/// <summary>
	/// The friends in the filled slots, at most InvitedUsersLimit; an empty slot ends the list.
	/// </summary>
	public static List<string> AcceptedFriends
	{
		get
		{
			if (acceptedFriends == null)
            {
				acceptedFriends = new List<string>();
				// Loading stops at the first missing key, so if keys 0 and 2 exist only key 0 is
				// read.
				for (int i = 0; i < StaticData.InvitedUsersLimit && PlayerPrefs.HasKey("AcceptedPlayer" + i + "Id"); i++)
				{
					acceptedFriends.Add(PlayerPrefs.GetString("AcceptedPlayer" + i + "Id"));
				}
			}
			return acceptedFriends;
		}
	}

	public void InviteFriendsToGame()
	{
		Camera.main.GetComponent<WebCommunication>().SendInvites();
	}

	public void LikeFacebookPage()
    {
		Application.OpenURL(StaticData.FACEBOOK_PAGE);
    }

	public void Connect()
    {
		Camera.main.GetComponent<WebCommunication>().InitializeFacebook();
        VillageInterfaceManager.ClosePanel();
    }

	public void RefreshFriends()
	{
        foreach (string id in InvitedFriends)
        {
            // Each joined friend fills the next free slot, up to the limit, and grants amber once.
            if (!AcceptedFriends.Contains(id) && AcceptedFriends.Count < StaticData.InvitedUsersLimit)
            {
                // The key index is the current count, so with two friends already accepted the
                // next id goes to AcceptedPlayer2Id, the order in which AcceptedFriends reads them
                // back.
                PlayerPrefs.SetString("AcceptedPlayer" + AcceptedFriends.Count.ToString() + "Id", id);
                AcceptedFriends.Add(id);
                CurrencyManager.AddResources(new GameResources { Amber = StaticData.FacebookAmberRewardPerFriend });
            }
        }
    }

    /// <summary>
    /// Reading AcceptedFriends first ensures the backing field is loaded before it is indexed. A
    /// picture is set only for friends present in StaticData.FacebookFriends, and
    /// InvitedFriendIcons needs one slot per accepted friend.
    /// </summary>
    public void RefreshIcons()
    {
        for (int i = 0; i < AcceptedFriends.Count; i++)
        {
            if (StaticData.FacebookFriends.ContainsKey(acceptedFriends[i]))
            {
				InvitedFriendIcons[i].sprite = StaticData.FacebookFriends[acceptedFriends[i]].picture;
            }
        }
    }

	public static void Save()
	{
		FileMode fileMode;
		if (File.Exists(Path.Combine(Application.persistentDataPath, "friends.bin")))
		{
			// Truncate clears an existing file so that a shorter list leaves no old lines behind.
			fileMode = FileMode.Truncate;
		}
		else
		{
			fileMode = FileMode.OpenOrCreate;
		}
		FileStream fileStream = new FileStream(Path.Combine(Application.persistentDataPath, "friends.bin"), fileMode);
		StreamWriter writer = new StreamWriter(fileStream);
		if (invitedFriends != null)
		{
			foreach (string id in invitedFriends)
				writer.WriteLine(id);
		}
		writer.Flush();
		writer.Close();
	}

	/// <summary>
	/// Reads friends.bin first if it has not been read; an id already there is not added again.
	/// </summary>
	public static void AddInvitationalId(string id)
	{
		if (!InvitedFriends.Contains(id))
			InvitedFriends.Add(id);
	}

	/// <summary>
	/// Static, so it is shared by all instances. Close acts only while it is set.
	/// </summary>
	static bool isOpen = false;
	public void Open()
    {
		Debug.Log("Opening Facebook");
        foreach (var item in UnjoinedRedundantObjects)
        {
            item.SetActive(FB.IsInitialized && (FB.IsLoggedIn));
        }
        ExplainationText.text = (FB.IsInitialized && (FB.IsLoggedIn)) ? LanguageManager.Get("invite-friends-to-get-amber") : LanguageManager.Get("connect-to-invite-friends");
        InviteFriendsOrConnectText.text = (FB.IsInitialized && (FB.IsLoggedIn)) ? LanguageManager.Get("invite-friends") : "Connect";
        Debug.Log("Setting up texts Facebook");
        // Clearing the listeners first keeps repeated opens from stacking handlers on the button.
        InviteFriendsOrConnectButton.onClick.RemoveAllListeners();
        transform.GetComponent<Animator>().SetTrigger("Open");
        isOpen = true;
        if (Icon != null)
        {
            Icon.sprite = OpenIcon;
        }
        if (FB.IsInitialized && (FB.IsLoggedIn))
        {
            InviteFriendsOrConnectButton.onClick.AddListener(InviteFriendsToGame);
            RefreshFriends();
        }
        else
        {
            InviteFriendsOrConnectButton.onClick.AddListener(Connect);
        }
    }

	public void Close()
	{
		if (isOpen)
		{
			if (Icon != null)
			{
				Icon.sprite = ClosedIcon;
			}
			transform.GetComponent<Animator>().SetTrigger("Close");
			isOpen = false;
		}
	}
}
