/*
 * Runs the in-game matching and charging tutorials as coroutines, guided by StaticData flags read
 * in Start. The matching tutorial pauses play, darkens the screen, raises five board tiles and
 * spotlights the fight. It then waits for the first match, reported through Jewed.OnMatch. When
 * both tutorials are on, the matching one starts the charging one at its end. The charging
 * tutorial waits for charges during a fight, pauses, shows the mascot text, and waits for charges
 * to be used before it enables the village tutorial. The coroutines share completion flags:
 * MatchingTutorialComplete also ends the hint loop in HighlightTiles.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

internal class GameTutorialController : MonoBehaviour
{
	
	/// <summary>
	/// The mascot image.
	/// </summary>
	public Image Mascott;

	
	/// <summary>
	/// The mascot text.
	/// </summary>
	public Text MascottText;

	/// <summary>
	/// The mascot animator.
	/// </summary>
	public Animator MascottAnimator;

	/// <summary>
	/// The matching tutorial parent.
	/// </summary>
	public GameObject MatchTutorialParent;

	/// <summary>
	/// The charge tutorial parent.
	/// </summary>
	public GameObject ChargeTutorialParent;

	/// <summary>
	/// The dovewings button.
	/// </summary>
	public GameObject DovewingsButton;

	/// <summary>
	/// The spotlight.
	/// </summary>
	public GameObject Spotlight;

	/// <summary>
	/// The board.
	/// </summary>
	public Bejewed Jewed;

	/// <summary>
	/// The tutorial text animator.
	/// </summary>
	public Animator TutorialTextAnimator;

	/// <summary>
	/// The orbs.
	/// </summary>
	public ChargeOrb[] Orbs;

	/// <summary>
	/// The spotlight curve.
	/// </summary>
	public AnimationCurve SpotlightCurve;

	/// <summary>
	/// The enemy target text mesh.
	/// </summary>
	public Text EnemyText;

	/// <summary>
	/// The enemy target animator.
	/// </summary>
	public Animator EnemyAnimator;

	/// <summary>
	/// The dark background.
	/// </summary>
	public Image DarkBackground;

	/// <summary>
	/// The finger pointer.
	/// </summary>
	public Image FingerPointer;

	/// <summary>
	/// The animator for the finger.
	/// </summary>
	public Animator FingerAnimator;

	/// <summary>
	/// The matching tutorial complete.
	/// </summary>
	public bool MatchingTutorialComplete = false;

	/// <summary>
	/// Set by the OnChargesUsed handler, only while the player is fighting; it ends the final wait
	/// in AnimateChargeTutorial.
	/// </summary>
	bool chargeTutorialComplete = false;
	/// <summary>
	/// Guards against ChargeManager.OnChargesAdded firing more than once, so only one charge
	/// tutorial coroutine starts.
	/// </summary>
	bool chargeTutorialStarted = false;
	/// <summary>
	/// Set once the player is fighting and holds at least one Attack, Spell or Shield charge.
	/// </summary>
	bool chargeTutorialReachEnemy = false;
	/// <summary>
	/// Cleared while the match area is pressed and set again on release, through the handlers added
	/// in Start.
	/// </summary>
	public bool ShowPointer = true;
	
	public string ChargeTutorialSecondText;
	
	public GameLogic GameLogic;
	public AdvancedButton MatchArea;

	public void Start()
	{
		// With neither tutorial enabled, the whole object is switched off and nothing is
		// subscribed.
		if(!StaticData.MatchTutorialEnabled && !StaticData.ChargeTutorialEnabled)
		{
			gameObject.SetActive(false);
			return;
		}
		
		if(StaticData.MatchTutorialEnabled)
		{
			MatchArea.PointerDownAction += data => ShowPointer = false;
			MatchArea.PointerUpAction += data => ShowPointer = true;
			MatchTutorialParent.SetActive(true);
			
			// Hints and matching stay off until AnimateMatchingTutorial turns matching back on
			// after the spotlight appears.
			Jewed.HintsEnabled = false;
			Bejewed.MatchingEnabled = false;

			BeginMatchTutorial();
			DovewingsButton.GetComponent<Button>().interactable = false;

		}

		if(StaticData.ChargeTutorialEnabled)
		{
			// When both tutorials are on, the charge parent stays hidden; AnimateMatchingTutorial
			// calls BeginChargeTutorial at its end.
			if(StaticData.MatchTutorialEnabled)
			{
				ChargeTutorialParent.SetActive(false);
			}
			else
			{
				ChargeTutorialParent.SetActive(true);
				BeginChargeTutorial();
			}
		}
	}

	public void BeginMatchTutorial()
	{
		StartCoroutine(AnimateMatchingTutorial());
	}

	/// <summary>
	/// Animates the matching tutorial
	/// </summary>
	/// <returns>The matching tutorial.</returns>
	public IEnumerator AnimateMatchingTutorial()
	{
		// Waits until the player has stopped moving before the tutorial pauses the game.
		while (GameLogic.currentState == (int)GameLogic.PlayerState.Moving)
			yield return new WaitForEndOfFrame();

		yield return new WaitForSeconds(1f);
		GameLogic.OnPauseTutorial = true;

		StartCoroutine(AnimateDarkener(0.8f, 0.5f));
		StartCoroutine(HighlightTiles(1));

		yield return new WaitForSeconds(0.5f);

		// Centres the spotlight halfway between the hero and a point built from the obstacle's XZ
		// subvector, lifted to the hero's y plus two thirds of the hero's renderer height. With
		// the hero at y 0 and 3 units tall, that point sits at y 2. The spotlight grows to scale 1
		// over 0.45 s.
		StartCoroutine(ScaleSpotlight(0.45f,
			Vector3.Lerp(
				(GameLogic.currentObstacle.theObstacle.transform.position.Subvector().XZ +
				 new Vector3(0, (GameLogic.TheHero.transform.position.y +
				                 (GameLogic.TheHero.GetComponent<Renderer>().bounds.size.y / 1.5f))
					, 0)),
				GameLogic.TheHero.transform.position, 0.5f), 1f));
		

		yield return new WaitForSeconds(0.5f);
		Bejewed.MatchingEnabled = true;		
		EnemyAnimator.SetTrigger("Start");

		// On the first match these handlers lift the tutorial pause, re-enable hints, hide the
		// tutorial and finger, and set the flag that ends both waiting loops.
		Jewed.OnMatch += () => GameLogic.OnPauseTutorial = false;
		Jewed.OnMatch += () => Jewed.HintsEnabled = true;
		Jewed.OnMatch += () => MatchTutorialParent.SetActive(false);
		Jewed.OnMatch += () => FingerAnimator.gameObject.SetActive(false);
		Jewed.OnMatch += () => MatchingTutorialComplete = true;
		
		// Hints repeat after 1 s during the tutorial; StopHand raises this to 3 s after 60 s.
		Jewed.HintTime = 1f;
		
		while(!MatchingTutorialComplete) 
			yield return new WaitForEndOfFrame();

		StaticMethods.LogTutorial("MatchingTutorial");
		
		EnemyAnimator.SetTrigger("End");

		// The flag is already set, so this only moves the five tiles back to order -1; its blink
		// loop does not run.
		StartCoroutine(HighlightTiles(-1));
		yield return new WaitForSeconds(EnemyAnimator.GetCurrentAnimatorStateInfo(0).length);
		StartCoroutine(AnimateDarkener(1f,0f));
		StartCoroutine(StopHand(60f));
		yield return new WaitForSeconds(1f);
		// Shrinks the spotlight to zero in place over 0.6 s.
		StartCoroutine(ScaleSpotlight(0.6f, Spotlight.transform.position, 0));
		// Cleared before the charge tutorial may start, so a later Start does not replay the
		// matching tutorial.
		StaticData.MatchTutorialEnabled = false;
		
		if(StaticData.ChargeTutorialEnabled)
			BeginChargeTutorial();
	}

	/// <summary>
	/// Moves tiles (0,3), (1,2), (1,3), (1,4) and (1,5) onto the UI sorting layer at the given
	/// order. Then, every 2.5 s until the match is made, it blinks (0,3) and (1,3) and points from
	/// the first to the second.
	/// </summary>
	public IEnumerator HighlightTiles(int layer)
	{
		Jewed.Tiles[0,3].gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
		Jewed.Tiles[0,3].gameObject.GetComponent<SpriteRenderer>().sortingOrder = layer;
		
		Jewed.Tiles[1,3].gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
		Jewed.Tiles[1,3].gameObject.GetComponent<SpriteRenderer>().sortingOrder = layer;
		
		Jewed.Tiles[1,4].gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
		Jewed.Tiles[1,4].gameObject.GetComponent<SpriteRenderer>().sortingOrder = layer;
		
		Jewed.Tiles[1,5].gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
		Jewed.Tiles[1,5].gameObject.GetComponent<SpriteRenderer>().sortingOrder = layer;
		
		Jewed.Tiles[1,2].gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
		Jewed.Tiles[1,2].gameObject.GetComponent<SpriteRenderer>().sortingOrder = layer;

		while(!MatchingTutorialComplete)
		{
			yield return new WaitForSeconds(2.5f);
			Jewed.AddBlinker(0, 3);
			Jewed.AddBlinker(1, 3);
			Jewed.PtrAssist.PointerFromTo(Jewed.Tiles[0,3].transform.position, Jewed.Tiles[1,3].transform.position);
		}
	}
	
	/// <summary>
	/// Animates the darkener screen
	/// </summary>
	/// <returns>The darkener.</returns>
	public IEnumerator AnimateDarkener(float animationTime, float finalAlpha)
	{
		// Fades only the alpha, from the current colour to finalAlpha. On the last frame t can
		// pass 1, which Color.Lerp clamps. An animationTime of zero or less leaves the colour
		// unchanged.
		float elapsed = 0;
		var startColor = DarkBackground.color;
		var endColor = new Color(DarkBackground.color.r, DarkBackground.color.g, DarkBackground.color.b, finalAlpha);
		while (elapsed < animationTime)
		{		    
			elapsed += Time.deltaTime;
			var t = elapsed / animationTime;
		    
			DarkBackground.color = Color.Lerp(startColor, endColor, t);
			yield return new WaitForEndOfFrame();
		}
	}

	public void BeginChargeTutorial()
	{
		// Each call adds another handler, but the started flag lets only the first charge event
		// start the coroutine.
		ChargeManager.OnChargesAdded += () =>
		{
			if (!chargeTutorialStarted)
			{
				chargeTutorialStarted = true;
				StartCoroutine(AnimateChargeTutorial());
			}
		};
	}

	public IEnumerator AnimateText(string input, float animationTime)
	{
		float elapsed = 0;
		while(true)
		{
			elapsed += Time.deltaTime;
			var t = elapsed / animationTime;
			
			if (t > 1f) break;
			
			// Typewriter effect: a 20-character text over 2 s shows 5 characters at 0.5 s (t =
			// 0.25). The loop stops as soon as t passes 1, before that frame is written.
			int substrLength = Mathf.RoundToInt(input.Length * t);
			MascottText.text = input.Substring(0,substrLength);
			yield return new WaitForEndOfFrame();
		}
	}
	
	public IEnumerator AnimateChargeTutorial()
	{
		// This subscription is added each time the coroutine runs; charges used outside a fight do
		// not complete the tutorial.
		ChargeManager.OnChargesUsed += () =>
		{
			if (GameLogic.currentState == (int)GameLogic.PlayerState.Fighting)
				chargeTutorialComplete = true;

		};
		
		while (!chargeTutorialReachEnemy)
		{
			yield return new WaitForEndOfFrame();
			if (GameLogic.currentState == (int)GameLogic.PlayerState.Fighting)
			{
				if (ChargeManager.ChargeCount(TileType.Attack) > 0 || ChargeManager.ChargeCount(TileType.Spell) > 0 ||
					ChargeManager.ChargeCount(TileType.Shield) > 0)
				{
					chargeTutorialReachEnemy = true;
				}
			}
		}

		// Uses OnPause, not the OnPauseTutorial flag the matching tutorial sets.
		GameLogic.OnPause = true;
		MascottAnimator.SetTrigger("Start");
		
		HighlightChargeOrbs();
		
		yield return new WaitForSeconds(0.3f);
		StartCoroutine(AnimateDarkener(0.8f, 0.62f));

		// Waits half the length of the mascot animator's current state before spotlighting.
		yield return new WaitForSeconds(MascottAnimator.GetCurrentAnimatorStateInfo(0).length / 2f);
		
		StartCoroutine(ScaleSpotlight(0.45f,
			Vector3.Lerp(
				(GameLogic.currentObstacle.theObstacle.transform.position.Subvector().XZ +
				 new Vector3(0, (GameLogic.TheHero.transform.position.y +
				                 (GameLogic.TheHero.GetComponent<Renderer>().bounds.size.y / 1.5f))
					, 0)),
				GameLogic.TheHero.transform.position, 0.5f), 1f));
		
		Jewed.RemoveBlinker();
		// Clears any leftover match hint so the board does not draw attention away from the charge
		// orbs.
		Jewed.ActiveTile.SetActive(false);
		float textTime = 2f;
		StartCoroutine(AnimateText(LanguageManager.Get("charge-tutorial-text"), textTime));
		yield return new WaitForSeconds(textTime);

		TutorialTextAnimator.SetTrigger("Start");
		
		while (!chargeTutorialComplete)
			yield return new WaitForEndOfFrame();

		StaticMethods.LogTutorial("ChargingTutorial");
		
		StartCoroutine(AnimateDarkener(0.5f, 0f));
		
		// The darkener is 0.3 s into its 0.5 s fade when play resumes.
		yield return new WaitForSeconds(0.3f);
		
		GameLogic.OnPause = false;
		MascottAnimator.SetTrigger("End");
		
		yield return new WaitForSeconds(MascottAnimator.GetCurrentAnimatorStateInfo(0).length / 2f);
		
		StartCoroutine(ScaleSpotlight(0.001f, Spotlight.transform.position, 0f));

		// Clearing this flag and setting the village one hands the player on to the next tutorial.
		StaticData.ChargeTutorialEnabled = false;
		StaticData.VillageTutorialEnabled = true;
		gameObject.SetActive(false, 0.5f);
	}


	/// <summary>
	/// Stops the hand if no input is given
	/// </summary>
	/// <returns>The hand.</returns>
	public IEnumerator StopHand(float timeout)
	{
		yield return new WaitForSeconds(timeout);
		// After the timeout, hints fall back to a 3 s delay.
		Jewed.HintTime = 3f;
	}

	/// <summary>
	/// Scales the spotlight.
	/// </summary>
	/// <returns>The spotlight.</returns>
	/// <param name="animationTime">Animation time.</param>
	/// <param name="position">Position.</param>
	public IEnumerator ScaleSpotlight (float animationTime, Vector3 position, float finalScale)
	{
		// Uses the length of the whole scale vector, not one axis, as the start value. Each frame
		// the scale is the fixed (1.3, 0.79, 1) shape times a blend of start and final values
		// weighted by SpotlightCurve(t). The position jumps at once; one last frame runs at t = 1
		// so the curve's end value is applied.
		var startScale = Spotlight.transform.localScale.magnitude;
		float elapsed = 0;
		Spotlight.transform.position = position;
		while (true)
		{
			elapsed += Time.deltaTime;
			var t = elapsed / animationTime;
			if (t > 1f) t = 1f;
		    
			Spotlight.transform.localScale = new Vector3(1.3f, 0.79f, 1f) * (startScale * (1-SpotlightCurve.Evaluate(t)) + finalScale * SpotlightCurve.Evaluate(t));
			yield return new WaitForEndOfFrame();
			if(t >= 1f) break;		
		}
	}

	public void HighlightChargeOrbs()
	{
		foreach (var orb in Orbs)
		{
			// Orb and notches go to order 1 and the icon to 2, so the icon draws above its orb.
			orb.GetComponent<SpriteRenderer>().sortingOrder = 1;
			orb.Icon.sortingOrder = 2;
			foreach (var notch in orb.Notches)
			{
				notch.sortingOrder = 1;
			}
		}
	}
}
