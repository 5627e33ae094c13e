/*
 * Runs the village equipment screen. It shows the player's current attack, shield, spell and dino,
 * lets the player switch among ranks already reached, and starts loading the Game scene. Open
 * starts AnimateMenu, a coroutine that plays the panel, cave, sign and dino animations in turn,
 * with waits between them, and stops early once Close has set exitTriggered. Each Select method
 * writes the new rank to StaticData, refreshes the cave sprites, selectors and stat texts through
 * UpdateAvailability and UpdateStats, and raises OnWeaponChanged. The dino moves in and out
 * through EnterDino, ExitDino and UpdateDino, which share the dinoIsMoving and dinoIsWaiting flags
 * so that a change made while the dino is moving is replayed once it stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Util;

public class EquipmentMenuController : MonoBehaviour, IToggleablePanel
{
	public Camera ParticleCamera;
	public GameObject DinoCamera;
	public GameObject DumpyCamera;
	public GameObject LoadingScreen;

	public StartZoomer Zoomer;

	public Animator SelectionPanelAnimator, TopSignAnimator, MainAnimator, CaveAnimator, DinoSign;
	public Animator[] SignAnimators;

	public GameObject LoadingAnimation, SkullObject, DinoParent;

	public ParticleSystem SpellColor;
	public Image Weapon, Shield;
	public RawImage ParticleImage;

	public AnimationCurve DinoIntro, DinoOutro;

	/// <summary>
	/// These are indices into the sprite, colour and displacement arrays. Start uses them at 0
	/// before RefreshItems loads the saved ranks, so index 0 must exist in each of those arrays.
	/// </summary>
	int selectedDino = 0, selectedWeapon = 0, selectedShield = 0, selectedSpell = 0;

	/// <summary>
	/// Buttons in the menu
	/// </summary>
	public UnityEngine.UI.Button[] SpellButtons, AttackButtons, ShieldButtons, DinoButtons;

	public GameObject SpellSelected, AttackSelected, ShieldSelected, DinoSelected;

	public Sprite[] LittleWeapons, LittleShields, LittleDinos, LittleSpells;
	public Image ActiveLittleWeapon, ActiveLittleShield, ActiveLittleSpell, ActiveLittleDino;

	public Animator SpellAnimator;
	public Sprite[] ShieldLevels, WeaponLevels;
	public Color[] SpellColors;
    public Text HealthText, SpellText, AttackText, ShieldText, DinoText;
	public SkeletonAnimation DinoSkeleton, DumpySkeleton;
	public GameObject[] DinoSkeletons;

	private AsyncOperation levelLoad;
	/// <summary>
	/// Captured once in Start. EnterDino restores the position and rescales from this base each
	/// time, so the size changes never compound.
	/// </summary>
	private Vector2 dinoSize;
	private Vector2 dinoStartPosition;
	private Image dinoImg;
	private RectTransform dinoRect;
	public GameObject AllParent;
	/// <summary>
	/// Holds a horizontal offset for each weapon rank. SelectWeapon takes off the old rank's offset
	/// before adding the new one, so the weapon image never drifts.
	/// </summary>
	public float[] WeaponDisplacementX;
	/// <summary>
	/// Raised on every Select call with whatever StaticData holds for that kind at that moment.
	/// </summary>
	public static event Action<WeaponV2> OnWeaponChanged;

	void Start()
	{
		// These flags are static, so they keep their values from an earlier scene. Resetting them
		// here allows selection and opening again.
		LoadIsStarting = false;
		IsOpen = false;

		//We need this for setting a dino to the right size.
		dinoRect = DinoParent.GetComponent<RectTransform>();
		dinoImg = DinoParent.GetComponent<Image>();
		dinoStartPosition = new Vector2(dinoRect.anchoredPosition.x, dinoRect.anchoredPosition.y);
		dinoSize = dinoRect.sizeDelta;
		
		SpellColor.startColor = SpellColors[selectedSpell];
		Shield.sprite = ShieldLevels[selectedShield];
		Weapon.sprite = WeaponLevels[selectedWeapon];

		// Applies the rank-0 offset, which SelectWeapon later subtracts when the weapon index
		// changes.
		Weapon.transform.Translate(new Vector2(WeaponDisplacementX[selectedWeapon], 0));

		// Signs count as not yet shown. AnimateMenu marks each one once its Start trigger has
		// fired, and only after that do the Select methods fire its Update trigger.
		for (var i = 0; i < signAnimatorsAvailable.Length; i++)
			signAnimatorsAvailable[i] = false;

		// Goes through the Select methods, so the saved ranks also produce their visuals, log
		// events and OnWeaponChanged calls at start.
		RefreshItems();
	}

	public static bool LoadIsStarting = false;
	/// <summary>
	/// This array has a fixed length of five. AnimateMenu indexes it by SignAnimators position, so
	/// SignAnimators can hold at most five entries.
	/// </summary>
	bool[] signAnimatorsAvailable = new bool[5];

	public void UpdateLittleIcons()
	{
		// Each Little array needs an entry for every rank that can be selected.
		ActiveLittleDino.sprite = LittleDinos[selectedDino];
		ActiveLittleSpell.sprite = LittleSpells[selectedSpell];
		ActiveLittleShield.sprite = LittleShields[selectedShield];
		ActiveLittleWeapon.sprite = LittleWeapons[selectedWeapon];
	}

	private void RefreshItems()
	{
		// Selecting through the Select methods keeps sprites, offsets and stats in step with
		// StaticData. The dino index is set directly, so its skeleton only changes when
		// SetActiveDino runs.
		SelectWeapon(StaticData.CurrentWeaponAttack().PositionInHierarchy);
		SelectShield(StaticData.CurrentWeaponShield().PositionInHierarchy);
		SelectSpell(StaticData.CurrentWeaponSpell().PositionInHierarchy);
		selectedDino = StaticData.CurrentWeaponDino().PositionInHierarchy; // Assumes you can never not use a dino
	}

	void Update()
	{
		// Open checks only IsOpen, so every release of J starts another AnimateMenu run.
		if (Input.GetKeyUp(KeyCode.J))
			Open();
	}

	#region EquipmentMenu
	/// <summary>
	/// Reloads the selections, then plays the opening in steps: panel, then 0.6 s later the main
	/// animator, then 0.5 s later the cave and Dumpy. After each wait it checks exitTriggered,
	/// because Close may have run in the meantime and the remaining Start triggers would reopen
	/// parts of a closing menu.
	/// </summary>
	public IEnumerator AnimateMenu()
	{
		RefreshItems();
		SetActiveDino();
		// Cleared here so that a run after an earlier Close can go ahead. Close sets it again.
		exitTriggered = false;
		MainAnimator.SetTrigger("Zero");
		StaticMethods.LogScreen("EquipmentMenu");

		UpdateAvailability();
		UpdateStats();

		SelectionPanelAnimator.SetTrigger("Start");
		yield return new WaitForSeconds(0.6f);
		if (exitTriggered) yield break;
		MainAnimator.SetTrigger("Start");
		yield return new WaitForSeconds(0.5f);
		if (exitTriggered) yield break;


		DumpyCamera.SetActive(true);
		CaveAnimator.SetTrigger("Start");
		DumpySkeleton.state.SetAnimation(0, "frontal_walk_weapon", true);
		// Waiting one fixed update lets the walk become the current track entry before its EndTime
		// is read to queue the idle animation.
		yield return new WaitForFixedUpdate();

		// Add idle animation...
		DumpySkeleton.state.AddAnimation(0, "idle_with_weapon", true, DumpySkeleton.state.GetCurrent(0).EndTime);

		yield return new WaitForSeconds(0.75f);
		if (exitTriggered) yield break;

		TopSignAnimator.SetTrigger("Start");
		// Waits until layer 0 of the cave animator is 60% through its state. normalizedTime keeps
		// counting up past 1 on loops, so a looping state also ends the wait.
		while (CaveAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.6f)
		{
			yield return new WaitForEndOfFrame();
		}

		if (exitTriggered) yield break;

		// Signs start 0.15 s apart, so four signs take about 0.6 s. UpdateStats after each one
		// fills in current values and plays the tab sound each time.
		for (var i = 0; i < SignAnimators.Length; i++)
		{
			SignAnimators[i].SetTrigger("Start");
			yield return new WaitForSeconds(0.15f);
			if (exitTriggered) yield break;
			UpdateStats();
			signAnimatorsAvailable[i] = true;
		}

		// The dino part runs only when the dino is unlocked. EnterDino takes 1.7 s and the dino
		// sign starts after that same wait.
		if (StaticData.DinoUnlocked)
		{
			DinoCamera.SetActive(true);
			StartCoroutine(EnterDino(1.7f));
			yield return new WaitForSeconds(1.7f);
			if (exitTriggered) yield break;
			DinoSign.SetTrigger("Start");
		}
		yield return new WaitForSeconds(0.3f);
		if(exitTriggered) yield break;
		RenderSkull(true);
	}



	/// <summary>
	/// Interpolates linearly over animTime. On the last frame t can pass 1, for example elapsed
	/// 0.25 over 0.2 gives 1.25, but Vector2.Lerp clamps t, so the selector ends exactly on
	/// finalPos.
	/// </summary>
	private IEnumerator MoveSelector(GameObject selector, Vector2 finalPos, float animTime = 0.2f)
	{
		Vector2 startPos = selector.GetComponent<RectTransform>().anchoredPosition;
		float elapsed = 0;
		while (elapsed < animTime)
		{
			elapsed += Time.deltaTime;
			float t = elapsed / animTime;
			selector.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPos, finalPos, t);
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Moves each selector to the button of its current rank, then sets every button's opacity and
	/// interactable state from the player's maximum rank.
	/// </summary>
	public void UpdateAvailability()
	{
        Dictionary<TileType, UnityEngine.UI.Button[]> buttonLevels = new Dictionary<TileType, UnityEngine.UI.Button[]>();
        buttonLevels[TileType.Spell] = SpellButtons;
		buttonLevels[TileType.Shield] = ShieldButtons;
		buttonLevels[TileType.Attack] = AttackButtons;
		buttonLevels[TileType.Dino] = DinoButtons;

        var possibleSelectors = new Dictionary<TileType, GameObject>();
		possibleSelectors[TileType.Spell] = SpellSelected;
		possibleSelectors[TileType.Shield] = ShieldSelected;
		possibleSelectors[TileType.Attack] = AttackSelected;
		possibleSelectors[TileType.Dino] = DinoSelected;

		foreach (var kvp in possibleSelectors)
		{
			// The button array for each kind needs at least pos + 1 entries.
			int pos = StaticData.CurrentWeapon(kvp.Key).PositionInHierarchy;
			StartCoroutine(MoveSelector(kvp.Value, buttonLevels[kvp.Key][pos].transform.GetComponent<RectTransform>().anchoredPosition));

			if (kvp.Key == TileType.Dino)
				if (!StaticData.DinoUnlocked)
					kvp.Value.transform.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
		}

		foreach (var kvp in buttonLevels)
		{
			var tileType = kvp.Key;
			var buttons = kvp.Value;

			int maxWeaponRank = StaticData.PlayerMaxWeaponRank(tileType);

			for (int i = 0; i < buttons.Length; i++)
			{

				// While the dino is locked, every dino button is dimmed and disabled whatever the
				// rank.
				if (!StaticData.DinoUnlocked && tileType == TileType.Dino)
				{
					buttons[i].transform.GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
					buttons[i].interactable = false;
					continue;
				}

				// Ranks are zero-based and inclusive: a maximum rank of 2 enables buttons 0, 1 and
				// 2 and dims the rest to 0.4 alpha.
				if (i <= maxWeaponRank)
				{
					buttons[i].transform.GetComponent<Image>().color = new Color(1, 1, 1, 1);
					buttons[i].interactable = true;
				}
				else
				{
					buttons[i].transform.GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
					buttons[i].interactable = false;
				}
			}
		}

		UpdateLittleIcons();
	}

	/// <summary>
	/// Plays the tab sound on every call. Sign indices map as 0 health, 1 attack, 2 spell and 3
	/// shield, and the dino uses DinoSign. A pulse is enabled while the matching booster is active.
	/// </summary>
	public void UpdateStats()
	{
		VillageSoundManager.Instance.Play(VillageSoundManager.Instance.ChangeTab);

		HealthText.text = StaticData.DumpyHealth.ToString();
		if (BoosterManager.BoosterIsActive(BoosterType.Health))
		{
			SignAnimators[0].GetComponent<StatLabelPulse>().Enable();
		}

		AttackText.text = StaticData.CurrentWeaponAttack().EffectiveDamage.ToString();
		if (BoosterManager.BoosterIsActive(BoosterType.Attack))
		{
			SignAnimators[1].GetComponent<StatLabelPulse>().Enable();
		}


		SpellText.text = StaticData.CurrentWeaponSpell().EffectiveDamage.ToString();
		if (BoosterManager.BoosterIsActive(BoosterType.Spell))
		{
			SignAnimators[2].GetComponent<StatLabelPulse>().Enable();
		}

		DinoText.text = StaticData.CurrentWeaponDino().EffectiveDamage.ToString();
		if (BoosterManager.BoosterIsActive(BoosterType.Dino))
		{
			DinoSign.GetComponent<StatLabelPulse>().Enable();
		}

		ShieldText.text = StaticData.CurrentWeaponShield().EffectiveDamage.ToString();
		if (BoosterManager.BoosterIsActive(BoosterType.Shield))
		{
			SignAnimators[3].GetComponent<StatLabelPulse>().Enable();
		}
	}

	/// <summary>
	/// The click sound plays only once a scene load has begun.
	/// </summary>
	public void ExitScreen()
	{
		if (LoadIsStarting) VillageSoundManager.Instance.Play(VillageSoundManager.Instance.BuildingClick);
		VillageInterfaceManager.ClosePanel();
	}



	/// <summary>
	/// Rank i is stored and logged only when it is within the player's maximum attack rank and no
	/// scene load has begun.
	/// </summary>
	public void SelectWeapon(int i)
	{
		var oldIndex = selectedWeapon;

		if (StaticData.PlayerMaxWeaponRank(TileType.Attack) >= i && !LoadIsStarting)
		{
			StaticData.SetWeaponRank(StaticData.BuildingId.Attack, i);
			selectedWeapon = i;

			var dimension = new Dictionary<CustomDimension, string>();
			dimension[CustomDimension.WeaponType] = StaticData.CurrentWeaponAttack().Name;

			StaticMethods.LogEvent("SelectWeapon",
				"Player",
				"Click",
				dimension);
		}
		// Runs whether or not the rank was stored, passing the attack item StaticData currently
		// holds.
		OnWeaponChangedHandler(StaticData.CurrentWeaponAttack());

		// Visual work happens only when the index changes, so clicking the selected button again
		// only raises the event.
		if (i != oldIndex)
		{
			CaveAnimator.SetTrigger("RenewWeapon");
			// With offsets [0, 12], going from rank 0 to rank 1 moves the image by -0 and then by
			// +12.
			Weapon.transform.Translate(new Vector2(-WeaponDisplacementX[oldIndex], 0));
			Weapon.sprite = WeaponLevels[i];
			Weapon.transform.Translate(new Vector2(WeaponDisplacementX[i], 0));
			if (signAnimatorsAvailable[1])
				SignAnimators[1].SetTrigger("Update");
			UpdateAvailability();
			UpdateStats();
		}
	}

	/// <summary>
	/// Only the skeleton at selectedDino stays active, and DinoSkeleton is pointed at it so the
	/// enter and exit coroutines animate the right one.
	/// </summary>
	public void SetActiveDino()
	{
		for (var i = 0; i < DinoSkeletons.Length; i++)
			DinoSkeletons[i].gameObject.SetActive(i == selectedDino);

		DinoSkeleton = DinoSkeletons[selectedDino].GetComponent<SkeletonAnimation>();
	}

	/// <summary>
	/// Follows the same rules as SelectWeapon. A change of index recolours the spell particles from
	/// SpellColors.
	/// </summary>
	public void SelectSpell(int i)
	{

		var oldIndex = selectedSpell;

		if (StaticData.PlayerMaxWeaponRank(TileType.Spell) >= i && !LoadIsStarting)
		{
			StaticData.SetWeaponRank(StaticData.BuildingId.Spell, i);
			selectedSpell = i;

			var dimension = new Dictionary<CustomDimension, string>();
			dimension[CustomDimension.SpellType] = StaticData.CurrentWeaponSpell().Name;

			StaticMethods.LogEvent("SelectWeapon",
				"Player",
				"Click",
				dimension);
		}
		OnWeaponChangedHandler(StaticData.CurrentWeaponSpell());

		if (i != oldIndex)
		{
			SpellColor.startColor = SpellColors[i];
			if (signAnimatorsAvailable[2])
				SignAnimators[2].SetTrigger("Update");
			UpdateAvailability();
			UpdateStats();
		}
	}

	/// <summary>
	/// Follows the same rules as SelectWeapon, with the shield sprite swapped on a change of index.
	/// </summary>
	public void SelectShield(int i)
	{
		var oldIndex = selectedShield;


		if (StaticData.PlayerMaxWeaponRank(TileType.Shield) >= i && !LoadIsStarting)
		{
			StaticData.SetWeaponRank(StaticData.BuildingId.Shield, i);
			selectedShield = i;

			var dimension = new Dictionary<CustomDimension, string>();
			dimension[CustomDimension.ShieldType] = StaticData.CurrentWeaponShield().Name;

			StaticMethods.LogEvent("SelectShield",
				"Player",
				"Click",
				dimension);
		}
		OnWeaponChangedHandler(StaticData.CurrentWeaponShield());
		if (i != oldIndex)
		{
			CaveAnimator.SetTrigger("RenewShield");
			Shield.sprite = ShieldLevels[i];
			if (signAnimatorsAvailable[3])	
				SignAnimators[3].SetTrigger("Update");
			UpdateAvailability();
			UpdateStats();
		}
	}

	/// <summary>
	/// The event runs before SetWeaponRank, so it carries the dino held before this call. The index
	/// comparison comes before the rank check.
	/// </summary>
	public void SelectDino(int i)
	{
		OnWeaponChangedHandler(StaticData.CurrentWeaponDino());
		if (i != selectedDino)
		{
			if (StaticData.PlayerMaxWeaponRank(TileType.Dino) >= i && !LoadIsStarting)
			{
				StaticData.SetWeaponRank(StaticData.BuildingId.Dino, i);
				selectedDino = i;

				var dimension = new Dictionary<CustomDimension, string>();
				dimension[CustomDimension.DinoType] = StaticData.CurrentWeaponDino().Name;

				StaticMethods.LogEvent("SelectDino",
					"Player",
					"Click",
					dimension);
			}

			// Replaces the dino through an exit and re-entry, or defers that while a move is in
			// progress.
			StartCoroutine(UpdateDino(1.7f));
			if (CanAnimateDinoSign)
				DinoSign.SetTrigger("Update");
			UpdateAvailability();
			UpdateStats();
		}
	}

	bool CanAnimateDinoSign = false;
	bool dinoAnimStarted = false;
	/// <summary>
	/// Set when ExitDino starts and cleared when EnterDino finishes. UpdateDino defers while it is
	/// set.
	/// </summary>
	bool dinoIsMoving = false;
	/// <summary>
	/// Holds one deferred swap, so several changes made during a move collapse into a single
	/// re-entry.
	/// </summary>
	bool dinoIsWaiting = false;
	bool exitTriggered = false;

	/// <summary>
	/// The resting point is the cave's x plus a fifth of the dino's width, the same point EnterDino
	/// ends on. The dino runs off only when it is within 0.1 units of that point, over half of
	/// animationTime, and its speed rises from 0.5 to 1. For example, 0.4 gives a 0.2 s run.
	/// </summary>
	public IEnumerator ExitDino(float animationTime = 0.35f)
	{
		dinoIsMoving = true;
		Vector3 start = dinoRect.anchoredPosition;
		Vector3 end = new Vector3(CaveAnimator.GetComponent<RectTransform>().anchoredPosition.x, dinoRect.anchoredPosition.y)
			+ new Vector3(dinoRect.rect.width / 5, 0);

		DinoSkeleton.state.SetAnimation(0, "Running", true);
		DinoSkeleton.timeScale = 0.5f;

		if (Math.Abs(start.x - end.x) < 0.1f)
		{
			float elapsed = 0;

			end += new Vector3(dinoRect.rect.width * 2, 0);
			DinoSkeleton.state.SetAnimation(0, "Running", true);

			while (elapsed < animationTime / 2)
			{
				elapsed += Time.deltaTime;
				float t = elapsed / (animationTime / 2);

				DinoSkeleton.timeScale = 0.5f + t / 2;
				dinoRect.anchoredPosition = Vector2.Lerp(start, end, DinoOutro.Evaluate(t));
				yield return new WaitForEndOfFrame();
			}

			// Swaps in the newly selected skeleton after the run, so the next EnterDino animates
			// it.
			SetActiveDino();
			if(Math.Abs(dinoRect.anchoredPosition.x - end.x) < 0.1f)
				DinoSkeleton.state.SetAnimation(0, "idle", true);

		}
	}

	/// <summary>
	/// Rotates one degree per frame, so the rotation speed depends on the frame rate.
	/// </summary>
	public IEnumerator AnimateSelectedEquipment()
	{
		//Rotates all the shine in the equipment grid, very slowly.
		while (true)
		{
			ShieldSelected.transform.Rotate(0, 0, -1);
			AttackSelected.transform.Rotate(0, 0, -1);
			SpellSelected.transform.Rotate(0, 0, -1);

			if (StaticData.DinoUnlocked)
				DinoSelected.transform.Rotate(0, 0, -1);
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Each call resets the position and sets the size to 10% larger per dino index, so index 2 is
	/// 1.2 times the base. The skeleton slows from full speed toward 0.01 as the dino arrives, and
	/// the loop ends early on exit.
	/// </summary>
	public IEnumerator EnterDino(float animationTime = 0.35f)
	{
		float elapsed = 0;
		Vector3 start, end;
		if (!dinoAnimStarted)
		{
			dinoAnimStarted = true;
		}

		dinoRect.anchoredPosition = dinoStartPosition;
		dinoRect.sizeDelta = dinoSize * (1 + (selectedDino * 0.1f));
		DinoSkeleton.state.SetAnimation(0, "Running", true);

		start = dinoRect.anchoredPosition;
		end = new Vector3(CaveAnimator.GetComponent<RectTransform>().anchoredPosition.x, dinoRect.anchoredPosition.y)
			+ new Vector3(dinoRect.rect.width / 5, 0);

		while (elapsed < animationTime && !exitTriggered)
		{
			elapsed += Time.deltaTime;
			float t = elapsed / animationTime;
			// The lower bound keeps the skeleton from freezing before the dino stops.
			DinoSkeleton.timeScale = Mathf.Clamp(1 - t, 0.01f, 1);
			dinoRect.anchoredPosition = Vector2.Lerp(start, end, DinoIntro.Evaluate(t));
			yield return new WaitForEndOfFrame();
		}

		DinoSkeleton.timeScale = 1;
		// Snapping to end covers a loop cut short by exitTriggered, or a last frame that fell
		// short.
		dinoRect.anchoredPosition = end;
		DinoSkeleton.state.SetAnimation(0, "idle", true);
		dinoIsMoving = false;

		// Replays one change that UpdateDino deferred while the dino was moving.
		if (dinoIsWaiting)
		{
			dinoIsWaiting = false;
			StartCoroutine(UpdateDino(animationTime));
		}
		if (exitTriggered)
			StartCoroutine(ExitDino(0.4f));
	}

	/// <summary>
	/// ExitDino sets dinoIsMoving before its first yield. With 1.7 s, the re-entry starts 0.85 s
	/// after the exit begins.
	/// </summary>
	IEnumerator UpdateDino(float animationTime = 0.7f)
	{

		if (!dinoIsMoving)
		{
			StartCoroutine(ExitDino(animationTime));
			yield return new WaitForSeconds(animationTime / 2);
			if (!exitTriggered)
				StartCoroutine(EnterDino(animationTime));
		}
		else
		{
			dinoIsWaiting = true;
		}
	}
	#endregion

	#region Particle

	/// <summary>
	/// Resets the image alpha to full on both paths. Hiding triggers the spell exit but leaves
	/// SkullObject active.
	/// </summary>
	public void RenderSkull(bool show)
	{
		ParticleCamera.gameObject.SetActive(show);
		ParticleImage.gameObject.SetActive(show);
		ParticleImage.color = new Color(1, 1, 1, 1);
		if (show)
		{
			SkullObject.SetActive(true);
			SpellAnimator.SetTrigger("Start");
		}
		else
			SpellAnimator.SetTrigger("Exit");
	}
	#endregion


	#region menu control
	/// <summary>
	/// The loading screen's parent is kept across the scene change. After 1 s the panel closes and
	/// this object is deactivated. The load then runs at low background priority and is polled each
	/// frame, and the loading animation stays up 2 s after it ends.
	/// </summary>
	public IEnumerator LoadLevel()
	{
		DontDestroyOnLoad(LoadingScreen.transform.parent);
		yield return new WaitForSeconds(1f);
		VillageInterfaceManager.ClosePanel();
		gameObject.SetActive(false);

		Application.backgroundLoadingPriority = ThreadPriority.Low;
		levelLoad = Application.LoadLevelAsync("Game");
		while (!levelLoad.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(2);
		
		LoadingAnimation.SetActive(false);
	}

	/// <summary>
	/// The LoadIsStarting guard lets repeated presses replay the sound and loading animation but
	/// start only one load.
	/// </summary>
	public void AllowSceneLoad()
	{
		VillageSoundManager.Instance.Play(VillageSoundManager.Instance.StartGame);
		IsOpen = false;
		ParticleCamera.gameObject.SetActive(false);
		LoadingAnimation.SetActive(true);

		if (!LoadIsStarting)
		{
			LoadIsStarting = true;

			StaticMethods.LogEvent("GoButtonPressed",
				"Player",
				"Click");

			// Runs on the coroutine host, which outlives this menu's deactivation and the scene change.
			Coroutiner.StartCoroutine(LoadLevel());
			
			LoadingScreen.SetActive(true);

			// Zoomer's offset and time are set before Zoom starts so that this zoom uses them.
			Zoomer.Offset = new Vector3(0, 2.75f, 10);
			Zoomer.AnimationTime = 1f;

			StartCoroutine(Zoomer.Zoom(new Vector2(5f, 5f), new Vector2(0f, 0f), 0f));

			// Kept through the scene change together with the loading screen.
			DontDestroyOnLoad(Zoomer.transform.parent);
			DontDestroyOnLoad(LoadingScreen);
		}
	}

	public static bool IsOpen = false;
	/// <summary>
	/// With the match tutorial enabled it goes straight to loading. Otherwise the selector rotation
	/// starts only when the menu is not already open, and the menu animation runs on every call.
	/// </summary>
	public void Open()
	{
		if (StaticData.MatchTutorialEnabled)
		{
			// AllowSceneLoad starts the one load.
			AllowSceneLoad();
		}
		else
		{
			if (!IsOpen)
				StartCoroutine(AnimateSelectedEquipment());
			IsOpen = true;
			StartCoroutine(AnimateMenu());
		}
	}

	/// <summary>
	/// Setting exitTriggered stops AnimateMenu and EnterDino at their next check. The cameras go
	/// off after 0.6 s so the exit animations remain visible.
	/// </summary>
	public void Close()
	{
		if (LoadIsStarting)
		{
			VillageSoundManager.Instance.Play(VillageSoundManager.Instance.BuildingClick);
		}
		MainAnimator.SetTrigger("Exit");
		SelectionPanelAnimator.SetTrigger("Exit");
		CaveAnimator.SetTrigger("Exit");
		TopSignAnimator.SetTrigger("Exit");
		DinoSign.SetTrigger("Exit");

		exitTriggered = true;
		StartCoroutine(ExitDino(0.4f));

		RenderSkull(false);
		Camera.main.GetComponent<HeroVilageMovement>().GoTo(8);
		StartCoroutine(Routines.DelayAction(() =>
		{
			DinoCamera.SetActive(false);
			DumpyCamera.SetActive(false);
		}, 0.6f));

		foreach (Animator animator in SignAnimators)
			animator.SetTrigger("Exit");
	}

	#endregion

	/// <summary>
	/// Copying the delegate first means a handler removed between the null check and the call
	/// cannot cause a null call.
	/// </summary>
	private static void OnWeaponChangedHandler(WeaponV2 obj)
	{
		var handler = OnWeaponChanged;
		if (handler != null) handler(obj);
	}
}
