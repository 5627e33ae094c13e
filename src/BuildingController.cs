/*
 * Drives the building detail panel. OpenBuilding sends an unbuilt building (level 0) to the repair
 * panel and the booster building to its own panel. For other buildings it fills the three-slot
 * upgrade strip and the upgrade button, labels the tabs, then invokes the onClick of the tab
 * button for the building's current weapon. ChangeTab takes a 1-based tab, sets the static
 * currentWeapon, and shows either the lock panel or the weapon and skill cards. The purchase
 * handlers buy at once when resources suffice; otherwise a popup callback buys, reopens the panel
 * and replays the saved tab. ChangeTab and Close read currentBuilding, so OpenBuilding must run
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BuildingController : MonoBehaviour, IToggleablePanel
{
	public SkillController Weapon;
	public SkillController[] Skills;
	public Button CloseButton;
	public GameObject BuildingTitle;
	public GameObject DinoPanel;
	public Image DinoModel;
	public Sprite[] DinoLevels;
	public UpgradePanelController Upgrade;
	public GameObject TabsParent;
	public RepairBuildingMenu RepairController;
	public MenuLogic MenuLogic;
	public LockPanelController SkillsLockedParent;
	public BoosterController Boosters;
	public UpgradeLocksController Locks;

	/// <summary>
	/// Keyed by building id string. Index 0 is the backdrop for built levels and indices 1 to 3 are
	/// the level sprites, as read in OpenBuilding. It is static and rebuilt by every Init, so the
	/// arrays of the last initialised instance win.
	/// </summary>
	public static Dictionary<string, Sprite[]> SpritesByBuilding;
	public Sprite InactiveBackground;
	public Sprite[] AttackSprites;
	public Sprite[] SpellSprites;
	public Sprite[] DinoSprites;
	public Sprite[] ShieldSprites;
	public Sprite[] BoosterSprites;
	public Sprite[] HomeSprites;
	public Button[] ChangeTabButtons;
	public Text[] BuildingLockedTexts;
	public Sprite TickMark;
	public Sprite AvailableButtonSprite;
	public Sprite AvailableButtonSpriteShort;

	public Color ActiveTextColor = StaticData.ActiveBuyColor;

	/// <summary>
	/// Static, so every instance shares the selected building and weapon; popup callbacks read them
	/// when they run, not when they were created.
	/// </summary>
	private static VillageBuildingV2 currentBuilding;
	private static WeaponV2 currentWeapon;
	private int currentTab;
	/// <summary>
	/// The fixed counts assume three tabs, three weapons per building, three skills per weapon,
	/// three building levels and a top weapon level of 13.
	/// </summary>
	private int tabCount = 3;
	private int weaponCount = 3;
	private int skillCount = 3;
	private int buildingLevelCount = 3;
	private int weaponLevelCount = 13;
	private float pauseBetweenTabs = 0.25f;

	/// <summary>
	/// Lets OpenBuilding build the sprite map itself when it is called before Start has run.
	/// </summary>
	public bool isInit;
	
	public void Start()
	{
		ActiveTextColor = StaticData.ActiveBuyColor;
		Init();
	}

	private void Init()
	{
		isInit = true;
		SpritesByBuilding = new Dictionary<string, Sprite[]> 
		{ 
			{StaticData.BuildingId.Home.ToString(), HomeSprites},
			{StaticData.BuildingId.Attack.ToString(), AttackSprites},
			{StaticData.BuildingId.Spell.ToString(), SpellSprites},
			{StaticData.BuildingId.Dino.ToString(), DinoSprites},
			{StaticData.BuildingId.Shield.ToString(), ShieldSprites},
			{StaticData.BuildingId.Booster.ToString(), BoosterSprites},
		};
	}

	public void Open()
	{
		OpenBuilding(VillageInterfaceManager.SelectedBuilding);
	}

	/// <summary>
	/// Needs currentBuilding from an earlier OpenBuilding, since the logged event reads its Name.
	/// </summary>
	public void Close()
	{
		var parameters = new Dictionary<CustomDimension, string> { { CustomDimension.BuildingType, currentBuilding.Name } };
		StaticMethods.LogEvent("CloseBuilding", "Player", "Click", parameters, null);
		StaticMethods.LogScreen("VillageScreen");

		transform
		 	.GetComponent<Animator>()
		 	.SetTrigger("Close");
	}

	public void OpenBuilding(string buildingName)
	{
		if (!isInit)
		{
			Init();
		}

		// The dictionary indexer throws KeyNotFoundException for an unknown building name.
		currentBuilding = StaticData.VillageBuildings[buildingName];

		var parameters = new Dictionary<CustomDimension, string> { { CustomDimension.BuildingType, buildingName } };
		StaticMethods.LogEvent("OpenBuilding", "Player", "Click", parameters, null);

		// An unbuilt building goes straight to the repair panel, before the building screen is
		// logged.
		if (currentBuilding.Level == 0)
		{
			VillageInterfaceManager.OpenPanel(VillagePanel.Repairs, buildingName, false);
			return;
		}

		StaticMethods.LogScreen("BuildingScreen");

		if (currentBuilding.BuildingNumber == StaticData.BuildingId.Booster)
		{
			VillageInterfaceManager.OpenPanel(VillagePanel.Boosters, false);
			return;
		}

		gameObject.SetActive(true);
		GetComponent<Animator>().SetTrigger("Open");

		BuildingTitle.GetComponent<Text>().text = currentBuilding.Name.ToUpper();

		// First every slot is reset to locked with the inactive backplate, then the next loop
		// unlocks the built ones. For example, at Level 2 slots 0 and 1 get sprite 0 of the
		// building and slot 2 stays locked.
		for (int s = 0; s < buildingLevelCount; s++)
		{
			Locks.Activate(s);
			Upgrade.Backdrops[s].overrideSprite = GUIManager.InactiveBackplate;
		}

		for (int l = 0; l < currentBuilding.Level; l++)
		{
				Locks.Deactivate(l);
				Upgrade.Backdrops[l].overrideSprite = SpritesByBuilding[currentBuilding.Id][0];
		}

		// ResourceCost is indexed by the current level, so it holds the price of the next level;
		// the maxed branch below clears these texts.
		Upgrade.TarCost.text = currentBuilding.ResourceCost[currentBuilding.Level].Tar.ToString();
		Upgrade.RockCost.text = currentBuilding.ResourceCost[currentBuilding.Level].Rock.ToString();

		int currentLevel = currentBuilding.Level;

		for (int i = 0; i < BuildingLockedTexts.Length; i++)
		{
			BuildingLockedTexts[i].text = LanguageManager.Get("level") + " " + (i + 1);
		}
		
		for (int i = 0; i < buildingLevelCount; i++)
		{
			Upgrade.LevelSprites[i].sprite = SpritesByBuilding[currentBuilding.Id][i + 1];
		}

		if (currentLevel <= buildingLevelCount) 
		{
			for (int i = 0; i < buildingLevelCount; i++)
			{
				// Slots at or above the built level are dimmed. A slot also shows its lock when
				// the player level is below LvlNeededToBuild for that level (i+1). Slots below the
				// built level are drawn plain white.
				if (currentBuilding.Level <= i)
				{
					if (StaticData.CurrentPlayerLevel < StaticData.LvlNeededToBuild(currentBuilding.BuildingNumber, i+1))
					{
						Upgrade.LevelSprites[i].color = new Color32(25, 25, 25, 0);
						Upgrade.Backdrops[i].color = new Color32(28, 10, 3, 255);
						Upgrade.Locks[i].gameObject.SetActive(true);
					}
					else
					{
						Upgrade.LevelSprites[i].color = new Color32(113, 113, 113, 255);
						Upgrade.Backdrops[i].color = new Color32(100, 100, 100, 255);
						Upgrade.Locks[i].gameObject.SetActive(false);
					}
				}
				else
				{
					Upgrade.LevelSprites[i].color = new Color32(255, 255, 255, 255);
					Upgrade.Backdrops[i].color = new Color32(255, 255, 255, 255);
				}
			}
		}

		// Clearing listeners first stops repeated opens from stacking several UpgradeBuilding
		// handlers on the button.
		Upgrade.UpgradeButton.onClick.RemoveAllListeners();
		Upgrade.UpgradeButton.onClick.AddListener(UpgradeBuilding);

		// The button has three states: locked by player level, buyable, or maxed at level 3, which
		// shows a tick and hides the costs.
		if (currentBuilding.Level < buildingLevelCount && StaticData.CurrentPlayerLevel < StaticData.LvlNeededToBuild(currentBuilding.BuildingNumber, currentBuilding.Level + 1))
		{
			Upgrade.UpgradeText.text = LanguageManager.Get("locked");
			Upgrade.UpgradeText.color = new Color32(176, 176, 176, 255);
			Upgrade.ButtonTopPart.color = new Color32(0, 0, 0, 0);
			Upgrade.UpgradeButton.interactable = false;
		} 
		else if (currentBuilding.Level < buildingLevelCount)
		{
			Upgrade.ButtonTopPart.color = new Color32(255, 255, 255, 255);
			Upgrade.UpgradeText.color = new Color32(8, 43, 5, 255);
			Upgrade.UpgradeButton.interactable = true;
			Upgrade.UpgradeText.text = LanguageManager.Get("upgrade");
			Upgrade.ButtonTopPart.sprite = AvailableButtonSprite;
		}
		else
		{
			Upgrade.ButtonTopPart.color = new Color32(255, 255, 255, 255);
			Upgrade.UpgradeButton.interactable = false;
			Upgrade.UpgradeText.text = string.Empty;
			Upgrade.ButtonTopPart.sprite = TickMark;
			Upgrade.TarCost.text = string.Empty;
			Upgrade.RockCost.text = string.Empty;
		}

		for (int i = 0; i < tabCount; i++)
		{
			// Only the first tab's button is made non-interactable; the other two are
			// interactable.
			TabsParent.transform.GetChild(i).FindChild("btn").GetComponent<Button>().interactable = i != 0;
		}

		for (int i = 0; i < weaponCount; i++)
		{
			// Needs at least three entries in Weapons, one label per tab child named Tab1 to Tab3.
			TabsParent.transform.FindChild("Tab" + (i + 1)).FindChild("Text").GetComponent<Text>().text = currentBuilding.Weapons[i].Name.ToUpper();
		}
		
		// Home, and any id not listed, keeps the Attack default; the booster building has already
		// returned above.
		TileType type = TileType.Attack;

		switch (currentBuilding.BuildingNumber)
		{
			case StaticData.BuildingId.Attack:
				type = TileType.Attack;
				break;

			case StaticData.BuildingId.Spell:
				type = TileType.Spell;
				break;

			case StaticData.BuildingId.Dino:
				type = TileType.Dino;
				break;

			case StaticData.BuildingId.Shield:
				type = TileType.Shield;
				break;

			default:
				break;
		}

		// A PositionInHierarchy of 0 or below falls back to tab 1. For example, position 2 invokes
		// ChangeTabButtons[1].
		int tabIndex = StaticData.CurrentWeapon(type).PositionInHierarchy > 0 ? StaticData.CurrentWeapon(type).PositionInHierarchy : 1;
		ChangeTabButtons[tabIndex - 1].onClick.Invoke();
	}

	/// <summary>
	/// Animates the cards one after another after a short delay. Skill cards beyond the weapon's
	/// skill count are dropped. For example, with 2 skills RemoveRange(3, 1) removes Skills[2] and
	/// leaves Weapon, Skills[0] and Skills[1]. Locked skills get no animation.
	/// </summary>
	private IEnumerator ActivatePanels()
	{
		yield return new WaitForSeconds(pauseBetweenTabs);

		List<SkillController> cards = new List<SkillController> { Weapon, Skills[0], Skills[1], Skills[2] };
		cards.RemoveRange(1 + currentWeapon.Skills.Length, skillCount - currentWeapon.Skills.Length);

		for (int i = 0; i < cards.Count; i++)
		{
			if (i == 0)
			{
				cards[i].gameObject.GetComponent<Animator>().SetTrigger("FlyIn");
				yield return new WaitForSeconds(pauseBetweenTabs);
				continue;
			}

			if (currentWeapon.Skills[i - 1].HasBeenUnlocked)
			{
				cards[i].gameObject.GetComponent<Animator>().SetTrigger("FlyIn");
				yield return new WaitForSeconds(pauseBetweenTabs);
			}
			else if (!currentWeapon.Skills[i - 1].HasBeenUnlocked && currentWeapon.Skills[i - 1].IsUnlocked)
			{
				cards[i].Animator.SetTrigger("Unlock");
				currentWeapon.Skills[i - 1].SetUnlocked(true);
				yield return new WaitForSeconds(pauseBetweenTabs * 2);
			}
		}
	}

	public void UpdateSkill(int i)
	{
		// Plays the Learn animation on skill card i only; no data changes.
		Skills[i].transform.GetComponent<Animator>().SetTrigger("Learn");
	}

	/// <summary>
	/// tab is 1-based: tab 1 selects Weapons[0], and currentTab keeps it for replays after
	/// purchases.
	/// </summary>
	public void ChangeTab(int tab)
	{
		VillageSoundManager.Instance.Play(VillageSoundManager.Instance.ChangeTab);

		currentTab = tab;
		currentWeapon = currentBuilding.Weapons[tab - 1];

		DinoPanel.SetActive(false);

		var parameters = new Dictionary<CustomDimension, string> { { CustomDimension.WeaponType, currentWeapon.Name }, { CustomDimension.BuildingType, currentBuilding.Name } };
		StaticMethods.LogEvent("SwitchTab", "Player", "Click", parameters, null);

		// A weapon at level 0 or below shows only the lock panel, using the tab number as the
		// building level it needs.
		if (currentWeapon.Level <= 0)
		{
			DisplayLockPanel(tab);
			return;
		}

		DisplayLockPanel(false);

		// At the maximum weapon level there is no further cost to read, so the costs are hidden.
		if (currentWeapon.Level != weaponLevelCount)
		{
			Weapon.RockCost.text = currentWeapon.ResourceCost[currentWeapon.Level].Rock.ToString();
			Weapon.TarCost.text = currentWeapon.ResourceCost[currentWeapon.Level].Tar.ToString();
			Weapon.TarIcon.gameObject.SetActive(true);
			Weapon.RockIcon.gameObject.SetActive(true);
			Weapon.RockIcon.rectTransform.localScale = Vector3.one;
			Weapon.TarIcon.rectTransform.localScale = Vector3.one;
		}
		else
		{
			Weapon.RockIcon.rectTransform.localScale = Vector3.zero;
			Weapon.TarIcon.rectTransform.localScale = Vector3.zero;
			Weapon.RockCost.text = string.Empty;
			Weapon.TarCost.text = string.Empty;
		}

		Weapon.Name.text = currentWeapon.Name;
		Weapon.Icon.overrideSprite = StaticData.GetImage(currentWeapon.WeaponIconPath);
		Weapon.SetLevel(currentWeapon.Level);

		if (currentWeapon.Level == weaponLevelCount)
		{
			Weapon.Button.interactable = false;
			Weapon.ButtonText.text = string.Empty;
			Weapon.ButtonTopPart.sprite = TickMark;
		}
		else
		{
			Weapon.Button.interactable = true;
			Weapon.ButtonText.GetComponent<Text>().text = "+";
			Weapon.ButtonTopPart.sprite = AvailableButtonSpriteShort;
		}
		
		// Rebinding each time keeps exactly one UpgradeWeapon handler on the weapon button.
		Weapon.Button.onClick.RemoveAllListeners();
		Weapon.Button.onClick.AddListener(UpgradeWeapon);

		if (currentBuilding.BuildingNumber == StaticData.BuildingId.Dino) // dino things
		{
			// DisplaySkills starts the card coroutine before the skill columns are hidden, so on
			// the dino building only the weapon card and the model stay visible.
			DisplaySkills(true);	

			for (int i = 0; i < Skills.Length; i++)
			{
				Skills[i].transform.parent.gameObject.SetActive(false);
			}

			Weapon.gameObject.SetActive(true);

			DinoPanel.SetActive(true);
			DisplayLockPanel(false);
			// DinoLevels is indexed by the 1-based tab. The model scale grows with
			// PositionInHierarchy: position 2 gives 0.8 + 0.3 = 1.1.
			DinoModel.sprite = DinoLevels[tab];
			DinoModel.transform.localScale = Vector3.one * (0.8f + 0.15f * currentWeapon.PositionInHierarchy);
		}
		else // other buildings
		{
			DisplayLockPanel(false);
			DisplaySkills(true);

			// Reads three skills from the current weapon, one per card.
			for (int i = 0; i < skillCount; i++)
			{
				if (currentWeapon.Skills[i].IsLearned)
				{
					Skills[i].TarCost.text = string.Empty;
					Skills[i].RockCost.text = string.Empty;
					Skills[i].RockIcon.rectTransform.localScale = Vector3.zero;
					Skills[i].TarIcon.rectTransform.localScale = Vector3.zero;
					Skills[i].LockPanel.gameObject.SetActive(false);
				}
				else
				{
					// The lock overlay stays up only until the skill has been marked as unlocked.
					Skills[i].LockPanel.gameObject.SetActive(!currentWeapon.Skills[i].HasBeenUnlocked);
					Skills[i].LockPanel.UnlockAtLevelText.text = (LanguageManager.Get("reach-level") + " "
						+ StaticData.UnlockLevelsById[currentWeapon.Skills[i].Id] 
						+ LanguageManager.Get("to-unlock"));
					Skills[i].TarCost.text = currentWeapon.Skills[i].Cost.Tar.ToString();
					Skills[i].RockCost.text = currentWeapon.Skills[i].Cost.Rock.ToString();
					Skills[i].RockIcon.rectTransform.localScale = Vector3.one;
					Skills[i].TarIcon.rectTransform.localScale = Vector3.one;
				}

				Skills[i].Icon.overrideSprite = StaticData.GetImage(currentWeapon.Skills[i].SkillIconPath);
				Skills[i].Name.text = currentWeapon.Skills[i].Name;
				Skills[i].Description.text = currentWeapon.Skills[i].Description;

				// The loop variable is shared across iterations, so each listener captures its own
				// copy. Without it, every button would call LearnSkill(3).
				int skillNumber = i;

				Skills[i].Button.onClick.RemoveAllListeners();
				Skills[i].Button.onClick.AddListener(delegate { LearnSkill(skillNumber); });
				// Learned skills show no text and others show "buy". The next line then overrides
				// both with "locked" when the skill is not unlocked.
				Skills[i].ButtonText.text = currentWeapon.Skills[i].IsLearned ? string.Empty : LanguageManager.Get("buy");
				Skills[i].ButtonText.text = currentWeapon.Skills[i].IsUnlocked ? Skills[i].ButtonText.text : LanguageManager.Get("locked");
				Skills[i].ButtonTopPart.sprite = (currentWeapon.Skills[i].IsLearned ? TickMark : AvailableButtonSpriteShort);
			}

		}
	}

	/// <summary>
	/// Each call starts a new ActivatePanels coroutine, even when hiding.
	/// </summary>
	public void DisplaySkills(bool show)
	{
		Skills[0].transform.parent.gameObject.SetActive(show);
		Weapon.gameObject.SetActive(show);

		StartCoroutine(ActivatePanels());
	}

	public void DisplayLockPanel(bool toggle) 
	{
		SkillsLockedParent.gameObject.SetActive(toggle);
	}

	/// <summary>
	/// Picked for int arguments, while the public overload takes a bool. tabLevel is both the
	/// building level needed and the suffix of the weapon key Id + "-Weapon-" + tabLevel.
	/// </summary>
	private void DisplayLockPanel(int tabLevel)
	{
		DisplayLockPanel(true);
		SkillsLockedParent.Header.text = currentWeapon.Name.ToUpper();

		DisplaySkills(false);

		// There are three cases: the weapon can be bought, the building level is below the tab, or
		// the weapon is otherwise not unlocked, which shows the player level it needs.
		if (currentBuilding.Level >= tabLevel && currentWeapon.IsUnlocked) //unlockbutton
		{
			SkillsLockedParent.ErrorText.gameObject.SetActive(false);
			SkillsLockedParent.CostParent.gameObject.SetActive(true);
			SkillsLockedParent.Button.gameObject.SetActive(true);
			SkillsLockedParent.RockCost.text = currentWeapon.ResourceCost[currentWeapon.Level].Rock.ToString();
			SkillsLockedParent.TarCost.text = currentWeapon.ResourceCost[currentWeapon.Level].Tar.ToString();

			SkillsLockedParent.Button.onClick.RemoveAllListeners();
			SkillsLockedParent.Button.onClick.AddListener(UnlockWeapon);

			SkillsLockedParent.WeaponIcon.overrideSprite = StaticData
				.GetImage(StaticData.Weapons[currentBuilding.Id + "-Weapon-" + tabLevel].WeaponIconPath);
		}
		else if (currentBuilding.Level < tabLevel) //building too low level
		{
			SkillsLockedParent.Button.gameObject.SetActive(false);
			SkillsLockedParent.ErrorText.gameObject.SetActive(true);
			// Replace swaps every "1" in the translated text for the tab level.
			SkillsLockedParent.ErrorText.text = LanguageManager.Get("building-level-1-required").Replace("1", tabLevel.ToString()).ToUpper();
			SkillsLockedParent.CostParent.SetActive(false);

			SkillsLockedParent.WeaponIcon.overrideSprite = StaticData
				.GetImage(StaticData.Weapons[currentBuilding.Id + "-Weapon-" + tabLevel].WeaponIconPath);
		}
		else //character level too low level
		{
			SkillsLockedParent.Button.gameObject.SetActive(false);
			SkillsLockedParent.ErrorText.gameObject.SetActive(true);
			SkillsLockedParent.ErrorText.text = (LanguageManager.Get("reach-level") + " "
				+ StaticData.UnlockLevelsById[currentWeapon.Id] 
				+ LanguageManager.Get("to-unlock"));
			SkillsLockedParent.CostParent.SetActive(false);

			SkillsLockedParent.WeaponIcon.overrideSprite = StaticData
				.GetImage(StaticData.Weapons[currentBuilding.Id + "-Weapon-" + tabLevel].WeaponIconPath);
		}
	}

	/// <summary>
	/// Nothing happens but the log when the building is already at level 3, since neither branch
	/// matches.
	/// </summary>
	private void UpgradeBuilding()
	{
		var parameters = new Dictionary<CustomDimension, string> { { CustomDimension.BuildingType, currentBuilding.Name } };
		StaticMethods.LogEvent("UpgradeBuilding", "Player", "Click", parameters, null);
		
		if (currentBuilding.Level < buildingLevelCount 
			&& CurrencyManager.Resources.CanBuy(currentBuilding.ResourceCost[currentBuilding.Level])) 
		{
			LevelsManager.BuildBuilding(currentBuilding, false);
			// OpenBuilding runs after the build so the panel reflects the new level before it is
			// hidden and closed.
			OpenBuilding(currentBuilding.Id);
			
			MenuLogic.RepairBuilding((int)currentBuilding.BuildingNumber);

			gameObject.SetActive(false);
			VillageInterfaceManager.ClosePanel();
			
		}
		else if (currentBuilding.Level < buildingLevelCount 
			&& !CurrencyManager.Resources.CanBuy(currentBuilding.ResourceCost[currentBuilding.Level]))
		{
			// The tab is copied now because the popup callback runs later, after currentTab may
			// have changed.
			int tab = currentTab;

			VillageInterfaceManager.Popup(currentBuilding.ResourceCost[currentBuilding.Level], delegate(bool success) 
			{
				if (success) 
				{
					LevelsManager.BuildBuilding(currentBuilding, true);
					MenuLogic.RepairBuilding((int)currentBuilding.BuildingNumber);
				}
				
				VillageInterfaceManager.OpenPanel(VillagePanel.Buildings, currentBuilding.Id, true);
				ChangeTab(tab);
			});
		}
	}

	private void UnlockWeapon()
	{
		var parameters = new Dictionary<CustomDimension, string> { { CustomDimension.WeaponType, currentWeapon.Name } };
		StaticMethods.LogEvent("UnlockWeapon", "Player", "Click", parameters, null);

		// The weapon's level must not exceed the building's level; otherwise the handler only
		// logs.
		if (currentBuilding.Level >= currentWeapon.Level 
			&& CurrencyManager.Resources.CanBuy(currentWeapon.ResourceCost[currentWeapon.Level]))
		{
			VillageSoundManager.Instance.Play(VillageSoundManager.Instance.BuyWeaponSound);
			LevelsManager.LevelUpWeapon(currentWeapon, false);
			
			ChangeTab(currentTab);
		}
		else if (currentBuilding.Level >= currentWeapon.Level 
			&& !CurrencyManager.Resources.CanBuy(currentWeapon.ResourceCost[currentWeapon.Level]))
		{
			int tab = currentTab;

			VillageInterfaceManager.Popup(currentWeapon.ResourceCost[currentWeapon.Level], delegate(bool success) 
			{
				if (success)
				{
					VillageSoundManager.Instance.Play(VillageSoundManager.Instance.BuyWeaponSound);
					LevelsManager.LevelUpWeapon(currentWeapon, true);
				}
					
				VillageInterfaceManager.OpenPanel(VillagePanel.Buildings, currentBuilding.Id, true);
				ChangeTab(tab);
			});
		}
	}

	private void UpgradeWeapon()
	{
		// Returns before logging, so clicks on a weapon that is not unlocked leave no event.
		if (!currentWeapon.IsUnlocked) { return; }

		var parameters = new Dictionary<CustomDimension, string> { { CustomDimension.WeaponType, currentWeapon.Name } };
		StaticMethods.LogEvent("BuyWeapon", "Player", "Click", parameters, null);

		if (currentWeapon.Level < weaponLevelCount && 
			CurrencyManager.Resources.CanBuy(currentWeapon.ResourceCost[currentWeapon.Level])) 
		{
			// The sound index is Level - 1, so a level 1 weapon plays LevelUpSounds[0].
			VillageSoundManager.Instance.PlayFromArray(VillageSoundManager.Instance.BuildingClick, VillageSoundManager.Instance.LevelUpSounds, currentWeapon.Level - 1);
			Weapon.GetComponent<Animator>().SetTrigger("WeaponUp");
			LevelsManager.LevelUpWeapon(currentWeapon, false);
			ChangeTab(currentTab);
		}
		else if (currentWeapon.Level < weaponLevelCount && 
			!CurrencyManager.Resources.CanBuy(currentWeapon.ResourceCost[currentWeapon.Level]))
		{
			int tab = currentTab;

			VillageInterfaceManager.Popup(currentWeapon.ResourceCost[currentWeapon.Level], delegate(bool success) 
			{
				if (success)
				{
					Debug.Log(currentWeapon.Level);
					VillageSoundManager.Instance.PlayFromArray(VillageSoundManager.Instance.BuildingClick, VillageSoundManager.Instance.LevelUpSounds, currentWeapon.Level - 1);
					LevelsManager.LevelUpWeapon(currentWeapon, true);
				}
					
				VillageInterfaceManager.OpenPanel(VillagePanel.Buildings, currentBuilding.Id, true);
				ChangeTab(tab);
			});

		}
	}

	private void LearnSkill(int i) 
	{
		// Skills that are not unlocked, and skills already learned, fall through every branch and
		// do nothing else.
		if (!currentWeapon.Skills[i].IsUnlocked) { return; }

		var parameters = new Dictionary<CustomDimension, string> { { CustomDimension.SkillType, currentWeapon.Skills[i].Name } };
		StaticMethods.LogEvent("BuySkill", "Player", "Click", parameters, null);

		if (CurrencyManager.Resources.CanBuy(currentWeapon.Skills[i].Cost) && !currentWeapon.Skills[i].IsLearned)
		{
			Skills[i].gameObject.GetComponent<Animator>().SetTrigger("Learn");
			VillageSoundManager.Instance.Play(VillageSoundManager.Instance.BuyWeaponSound);

			LevelsManager.LearnSkill(currentWeapon.Skills[i], false);
			ChangeTab(currentTab);
		}
		else if (!currentWeapon.Skills[i].IsLearned 
			&& !CurrencyManager.Resources.CanBuy(currentWeapon.Skills[i].Cost))
		{
			int tab = currentTab;

			// The lambda captures the parameter i, which stays fixed for this call.
			VillageInterfaceManager.Popup(currentWeapon.Skills[i].Cost, delegate(bool success) 
			{ 
				if (success)
				{
					VillageSoundManager.Instance.Play(VillageSoundManager.Instance.BuyWeaponSound);
					LevelsManager.LearnSkill(currentWeapon.Skills[i], true);
				}
				
				VillageInterfaceManager.OpenPanel(VillagePanel.Buildings, currentBuilding.Id, true);
				ChangeTab(tab);
			});
		}
	}
}
