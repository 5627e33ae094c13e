/*
 * Walks the village hero between buildings along chains of waypoints placed in the scene. Start
 * copies the marker positions into the path arrays and parks the idle sprite. GoTo is called when
 * a building is tapped and builds a list of legs. Usually that list is the way back along the
 * chain the hero last used, from FindWayHome, followed by the chain that leads out to the target.
 * A few pairs of neighbouring buildings use a direct chain instead. Update then interpolates one
 * leg at a time, and PreparePoint sets each leg's speed and facing sprite. When the legs run out,
 * PreparePoint records the arrival and WeAreThere opens the matching menu through MenuLogic.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroVilageMovement : MonoBehaviour{

	#region Path obstacles
	/// <summary>
	/// These marker objects are assigned in the inspector and read once, in order, by InitPaths.
	/// Element order is walking order: GoTo adds a chain as it stands to walk outward, and
	/// FindWayHome reverses it to walk back.
	/// </summary>
	public GameObject[] BaseToTrainerGameObjects;
	public GameObject[] BaseToBlacksmithGameObjects;
	public GameObject[] BlacksmithToTrainerGameObjects;
	public GameObject[] BaseToStaffGameObjects;
	public GameObject[] BaseToShieldGameObjects;
	public GameObject[] BaseToArmorGameObjects;
	public GameObject[] ArmorToShieldGameObjects;
	public GameObject[] BaseToJungleGameObjects;
	public GameObject[] BaseToAlchemistGameObjects;
	public GameObject[] StaffToAlchemistGameObjects;
	#endregion
	#region Path
	/// <summary>
	/// World positions copied from the marker arrays above, index for index, so moving a marker
	/// after Start has no effect on the walk.
	/// </summary>
	private Vector3[] BaseToTrainer;
	private Vector3[] BaseToBlacksmith;
	private Vector3[] BlacksmithToTrainer;
	private Vector3[] BaseToStaff;
	private Vector3[] BaseToShield;
	private Vector3[] BaseToArmor;
	private Vector3[] ArmorToShield;
	private Vector3[] BaseToJungle;
	private Vector3[] BaseToAlchemist;
	private Vector3[] StaffToAlchemist;
	#endregion
	#region Heroes
	/// <summary>
	/// One sprite object per facing. HideAllHeroes followed by ShowHero leaves exactly one of them
	/// active, and Update moves only the one that matches the current leg.
	/// </summary>
	private GameObject HeroForward;
	private GameObject HeroBackward;
	private GameObject HeroLeft;
	private GameObject HeroRight;
	private GameObject HeroIdle;
	#endregion

	/// <summary>
	/// Legs of the current trip. Each entry's moveTo is filled when the trip is built, and its
	/// speed and heroDirection are filled when PreparePoint reaches it.
	/// </summary>
	private List<MovementPoints> points;
	/// <summary>
	/// Walking pace in world units per second. PreparePoint divides it by each leg's length, so
	/// every leg is walked at the same pace. MenuLogic overwrites the inspector value with 4 times
	/// its width scale.
	/// </summary>
	public float AnimationSpeed = 1000;

	/// <summary>
	/// Start of the current leg. It is set to the hero's drawn position when a trip begins and to
	/// the reached waypoint after each leg.
	/// </summary>
	private Vector3 startPosition;
	private int currentPoint;
	/// <summary>
	/// Fraction of the current leg already walked, kept between 0 and 1.
	/// </summary>
	private float currentPointProgress;
	private Vector3 defaultPosition;

	/// <summary>
	/// Last drawn position, so a new trip begins where the hero stands, even partway along a leg.
	/// </summary>
	private Vector3 heroCurrentPosition;
	private bool heroIsMoving;
	/// <summary>
	/// Target of the running trip. heroAtBuilding below holds the last building reached and starts
	/// as Home; GoTo and FindWayHome choose routes from these two values.
	/// </summary>
	private int heroIsGoingTo;
	private int heroAtBuilding = (int)StaticData.BuildingId.Home;
	private MenuLogic theMenu;

	void Start () {
		// The MenuLogic on this same object is found through the camera component; WeAreThere
		// calls back into it.
		theMenu = (MenuLogic)GetComponent<Camera>().GetComponent("MenuLogic");
		HeroForward = GameObject.Find("Hero_Forward");
		HeroBackward = GameObject.Find("Hero_Backward");
		HeroLeft = GameObject.Find("Hero_Left");
		HeroRight = GameObject.Find("Hero_Right");
		HeroIdle = GameObject.Find("Hero_Idle");

		InitPaths();
		#region Default hero position
		// The hero starts at the fourth BaseToTrainer marker, so that array needs at least four
		// entries.
		defaultPosition = BaseToTrainer[3];
		HideAllHeroes();
		HeroIdle.SetActive(true);
		HeroIdle.transform.position = defaultPosition;
		heroCurrentPosition = defaultPosition;
		#endregion
	}
	void Update () {
		if(heroIsMoving){
			// While walking, the step sound is restarted whenever it has stopped, and it is
			// stopped once the hero is idle. Idle frames end here.
			if(!VillageSoundManager.Instance.Steps.isPlaying){
				VillageSoundManager.Instance.Play(VillageSoundManager.Instance.Steps);
			}
		}
		else{
			if (VillageSoundManager.Instance.Steps.isPlaying) {
				VillageSoundManager.Instance.Stop(VillageSoundManager.Instance.Steps);
			}
			return;
		}
		Debug.DrawRay(startPosition, points[currentPoint].moveTo - startPosition, Color.red);
		// Progress grows by deltaTime times the leg's speed. For example, a 2-unit leg at
		// AnimationSpeed 4 has speed 2 and is done after 0.5 seconds.
		currentPointProgress += Time.deltaTime * points[currentPoint].speed;
		// The clamp keeps the lerp from passing the waypoint and lets the exact equality test
		// below succeed.
		if(currentPointProgress >= 1 ){
			currentPointProgress = 1;
		}
		heroCurrentPosition = Vector3.Lerp (startPosition, points[currentPoint].moveTo, currentPointProgress);
		
		// SHOW HERO AT CURRENT POINT
		if(points[currentPoint].heroDirection == (byte)HeroDirection.Idle){
			HeroIdle.transform.position = heroCurrentPosition;
		}
		else if(points[currentPoint].heroDirection == (byte)HeroDirection.Forward){
			HeroForward.transform.position = heroCurrentPosition;
		}
		else if(points[currentPoint].heroDirection == (byte)HeroDirection.Backward){
			HeroBackward.transform.position = heroCurrentPosition;
		}
		else if(points[currentPoint].heroDirection == (byte)HeroDirection.Left){
			HeroLeft.transform.position = heroCurrentPosition;
		}
		else if(points[currentPoint].heroDirection == (byte)HeroDirection.Right){
			HeroRight.transform.position = heroCurrentPosition;
		}
		// At the end of a leg the next one starts exactly at the reached waypoint. PreparePoint
		// then either sets up that leg or, past the last index, ends the trip.
		if(currentPointProgress == 1){
			startPosition = points[currentPoint].moveTo;
			currentPoint ++;
			PreparePoint();
		}
	}

	/// <summary>
	/// Tapping the building already targeted is ignored, and tapping the building the hero stands
	/// at reopens its menu without moving. Otherwise a new path is built, starting from
	/// heroCurrentPosition, which may be mid-leg.
	/// </summary>
	public void GoTo(int buildingId){
		if(heroIsMoving && heroIsGoingTo == buildingId){
			return;
		}
		if(!heroIsMoving && heroAtBuilding == buildingId){
			WeAreThere();
			return;
		}
		#region Leaving building 8
		// FindWayHome has no route from 8 and leaves points untouched, so the finished trip's legs
		// are cleared here before new ones are appended.
		if(heroAtBuilding == 8){
			points.Clear();
		}
		#endregion
		#region GoTo selected building
		// Each branch either takes a direct chain, when heroAtBuilding is the neighbouring
		// building (checked even while walking), or walks back with FindWayHome and then appends
		// the target's outward chain.
		if(buildingId == (int)StaticData.BuildingId.Home){
			if(heroAtBuilding == (int)StaticData.BuildingId.Attack){
				points = new List<MovementPoints>();
				foreach( Vector3 point in BlacksmithToTrainer){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
			else{
				FindWayHome();
				foreach( Vector3 point in BaseToTrainer){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
		}
		else if(buildingId == (int)StaticData.BuildingId.Attack){
			if(heroAtBuilding == (int)StaticData.BuildingId.Home){
				points = new List<MovementPoints>();
				foreach( Vector3 point in BlacksmithToTrainer){
					points.Add(new MovementPoints{moveTo = point});
				}
				// Reversed because BlacksmithToTrainer in stored order leads from Attack to Home,
				// as the branch above uses it.
				points.Reverse();
			}
			else{
				FindWayHome();
				foreach( Vector3 point in BaseToBlacksmith){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
		}
		else if(buildingId == (int)StaticData.BuildingId.Spell){
			if(heroAtBuilding == (int)StaticData.BuildingId.Booster){
				points = new List<MovementPoints>();
				foreach( Vector3 point in StaffToAlchemist){
					points.Add(new MovementPoints{moveTo = point});
				}
				points.Reverse();
			}
			else{
				FindWayHome();
				foreach( Vector3 point in BaseToStaff){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
		}
		else if(buildingId == (int)StaticData.BuildingId.Shield){
			if(heroAtBuilding == (int)StaticData.BuildingId.Dino){
				points = new List<MovementPoints>();
				foreach( Vector3 point in ArmorToShield){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
			else{
				FindWayHome();
				foreach( Vector3 point in BaseToShield){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
		}
		else if(buildingId == (int)StaticData.BuildingId.Dino){
			if(heroAtBuilding == (int)StaticData.BuildingId.Shield){
				points = new List<MovementPoints>();
				foreach( Vector3 point in ArmorToShield){
					points.Add(new MovementPoints{moveTo = point});
				}
				points.Reverse();
			}
			else{
				FindWayHome();
				foreach( Vector3 point in BaseToArmor){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
		}
		else if(buildingId == (int)StaticData.BuildingId.Booster){
			if(heroAtBuilding == (int)StaticData.BuildingId.Spell){
				points = new List<MovementPoints>();
				foreach( Vector3 point in StaffToAlchemist){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
			else{
				FindWayHome();
				foreach( Vector3 point in BaseToAlchemist){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
		}
		else if(buildingId == 7){ // Inventory
			// Destination 7 has no direct link, so the hero always goes back first and then along
			// BaseToJungle.
			FindWayHome();
			foreach( Vector3 point in BaseToJungle){
				points.Add(new MovementPoints{moveTo = point});
			}
		}
		else if(buildingId == 8){
			// Destination 8 is only the way back. points can still be null before the first trip.
			// On arrival WeAreThere opens nothing for 8.
			if(points != null){
				points.Clear();
			}
			FindWayHome();
		}
		#endregion
		heroIsGoingTo = buildingId;
		heroIsMoving = true;
		// currentPoint is reset after FindWayHome has used and decremented it. An empty list makes
		// PreparePoint end the trip at once, opening the target's menu without any walking.
		currentPoint = 0;
		startPosition = heroCurrentPosition;
		PreparePoint();
	}
	private void InitPaths(){
		int index = 0;
		#region BaseToTrainer
		BaseToTrainer = new Vector3[BaseToTrainerGameObjects.Length];
		foreach(GameObject go in BaseToTrainerGameObjects){
			BaseToTrainer[index ++] = go.transform.position;
		}
		#endregion
		#region BaseToBlacksmith
		index = 0;
		BaseToBlacksmith = new Vector3[BaseToBlacksmithGameObjects.Length];
		foreach(GameObject go in BaseToBlacksmithGameObjects){
			BaseToBlacksmith[index ++] = go.transform.position;
		}
		#endregion
		#region BlacksmithToTrainer
		index = 0;
		BlacksmithToTrainer = new Vector3[BlacksmithToTrainerGameObjects.Length];
		foreach(GameObject go in BlacksmithToTrainerGameObjects){
			BlacksmithToTrainer[index ++] = go.transform.position;
		}
		#endregion
		#region BaseToStaff
		index = 0;
		BaseToStaff = new Vector3[BaseToStaffGameObjects.Length];
		foreach(GameObject go in BaseToStaffGameObjects){
			BaseToStaff[index ++] = go.transform.position;
		}
		#endregion
		#region BaseToShield
		index = 0;
		BaseToShield = new Vector3[BaseToShieldGameObjects.Length];
		foreach(GameObject go in BaseToShieldGameObjects){
			BaseToShield[index ++] = go.transform.position;
		}
		#endregion
		#region BaseToArmor
		index = 0;
		BaseToArmor = new Vector3[BaseToArmorGameObjects.Length];
		foreach(GameObject go in BaseToArmorGameObjects){
			BaseToArmor[index ++] = go.transform.position;
		}
		#endregion
		#region ArmorToShield
		index = 0;
		ArmorToShield = new Vector3[ArmorToShieldGameObjects.Length];
		foreach(GameObject go in ArmorToShieldGameObjects){
			ArmorToShield[index ++] = go.transform.position;
		}
		#endregion
		#region BaseToJungle
		index = 0;
		BaseToJungle = new Vector3[BaseToJungleGameObjects.Length];
		foreach(GameObject go in BaseToJungleGameObjects){
			BaseToJungle[index ++] = go.transform.position;
		}
		#endregion
		#region BaseToAlchemist
		index = 0;
		BaseToAlchemist = new Vector3[BaseToAlchemistGameObjects.Length];
		foreach(GameObject go in BaseToAlchemistGameObjects){
			BaseToAlchemist[index ++] = go.transform.position;
		}
		#endregion
		#region StaffToAlchemist
		index = 0;
		StaffToAlchemist = new Vector3[StaffToAlchemistGameObjects.Length];
		foreach(GameObject go in StaffToAlchemistGameObjects){
			StaffToAlchemist[index ++] = go.transform.position;
		}
		#endregion
	}
	/// <summary>
	/// Builds the reversed chain of the place being left: the running trip's target while walking,
	/// otherwise the last building. Standing still, it takes the whole chain. While walking, it
	/// first steps currentPoint back by one and keeps only entries with a lower index. For example,
	/// currentPoint 3 becomes 2 and keeps entries 0 and 1, walked as 1 then 0. From 0 the list is
	/// empty.
	/// </summary>
	private void FindWayHome(){
		int index = 0;
		int from;
		if(heroIsMoving){
			from = heroIsGoingTo;
			currentPoint--;
		}else{
			from = heroAtBuilding;
		}
		if(from == 0){ // From INIT TO HOME
			points = new List<MovementPoints>();
		}
		else if(from == (int)StaticData.BuildingId.Home){
			points = new List<MovementPoints>();
			foreach(Vector3 point in BaseToTrainer){
				if(index ++ < currentPoint || !heroIsMoving){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
			points.Reverse();
		}
		else if(from == (int)StaticData.BuildingId.Attack){
			points = new List<MovementPoints>();
			foreach(Vector3 point in BaseToBlacksmith){
				if(index ++ < currentPoint || !heroIsMoving){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
			points.Reverse();
		}
		else if(from == (int)StaticData.BuildingId.Spell){
			points = new List<MovementPoints>();
			foreach(Vector3 point in BaseToStaff){
				if(index ++ < currentPoint || !heroIsMoving){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
			points.Reverse();
		}
		else if(from == (int)StaticData.BuildingId.Shield){
			points = new List<MovementPoints>();
			foreach(Vector3 point in BaseToShield){
				if(index ++ < currentPoint || !heroIsMoving){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
			points.Reverse();
		}
		else if(from == (int)StaticData.BuildingId.Dino){
			points = new List<MovementPoints>();
			foreach(Vector3 point in BaseToArmor){
				if(index ++ < currentPoint || !heroIsMoving){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
			points.Reverse();
		}
		else if(from == (int)StaticData.BuildingId.Booster){
			points = new List<MovementPoints>();
			foreach(Vector3 point in BaseToAlchemist){
				if(index ++ < currentPoint || !heroIsMoving){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
			points.Reverse();
		}
		else if(from == 7){ // Inventory
			points = new List<MovementPoints>();
			foreach(Vector3 point in BaseToJungle){
				if(index ++ < currentPoint || !heroIsMoving){
					points.Add(new MovementPoints{moveTo = point});
				}
			}
			points.Reverse();
		}
	}
	/// <summary>
	/// Ids below 7 open the building screen through MenuLogic.OpenBuilding, 7 opens the equipment
	/// panel, and larger ids open nothing.
	/// </summary>
	private void WeAreThere(){
		if(heroAtBuilding < 7){
			theMenu.OpenBuilding(heroAtBuilding);
		}else if (heroAtBuilding == 7){
			VillageInterfaceManager.OpenPanel(VillagePanel.Equipment,false);
		}
	}
	/// <summary>
	/// An index outside the list, which includes an empty list, means arrival: the target becomes
	/// heroAtBuilding, walking stops, the menu opens and the idle sprite is shown.
	/// </summary>
	private void PreparePoint(){
		if(currentPoint < 0 || currentPoint >= points.Count){
			heroAtBuilding = heroIsGoingTo;
			heroIsMoving = false;
			WeAreThere();
			HideAllHeroes();
			ShowHero((byte)HeroDirection.Idle);
			return;
		}
		// Speed is the fraction of the leg covered per second, so each leg takes its length
		// divided by AnimationSpeed seconds. A zero-length leg gets infinite speed and finishes on
		// its first frame.
		points[currentPoint].speed = AnimationSpeed / Vector3.Distance (startPosition, points[currentPoint].moveTo);
		// This is the angle at the waypoint between the way back to the leg start and the +x
		// direction. From (0,0) to (0,2) it is 90 degrees, and Backward is chosen because the
		// start y is lower. From (0,0) to (3,1) it is about 162 degrees, so the horizontal branch
		// picks Right.
		float angle = ThreePointAngle(startPosition, points[currentPoint].moveTo, points[currentPoint].moveTo + new Vector3(1,0,0));

		//FORWARD + BACKWARD
		if(angle >= 45 && angle <= 135){
			if(startPosition.y < points[currentPoint].moveTo.y){
				points[currentPoint].heroDirection = (byte)HeroDirection.Backward;
			}else{
				points[currentPoint].heroDirection = (byte)HeroDirection.Forward;
			}
		}
		// RIGHT + LEFT
		else{
			if(startPosition.x < points[currentPoint].moveTo.x){
				points[currentPoint].heroDirection = (byte)HeroDirection.Right;
			}
			else{
				points[currentPoint].heroDirection = (byte)HeroDirection.Left;
			}
		}

		
		// Progress restarts, and only the chosen facing sprite is shown, at the current position.
		currentPointProgress = 0;
		HideAllHeroes();
		ShowHero(points[currentPoint].heroDirection);
	}
	/// <summary>
	/// Returns the angle at B in degrees, from 0 to 180, by the law of cosines. If A equals B the
	/// divisor is zero and the result is NaN. NaN fails the 45 to 135 test in PreparePoint, which
	/// then picks a horizontal facing.
	/// </summary>
	private float ThreePointAngle(Vector3 A, Vector3 B, Vector3 C){
		float AB = Vector3.Distance(A, B);
		float BC = Vector3.Distance(B, C);
		float AC = Vector3.Distance(A, C);
		float value = Mathf.Pow(AC, 2) - Mathf.Pow(AB, 2) - Mathf.Pow(BC, 2);
		value = value / (2 * AB * BC);
		return Mathf.Acos(value) * Mathf.Rad2Deg;
	}
	/// <summary>
	/// Places the sprite for the given facing at heroCurrentPosition before activating it. An id
	/// that matches no facing shows nothing.
	/// </summary>
	private void ShowHero(byte heroId){
		if(heroId == (byte)HeroDirection.Idle){
			HeroIdle.transform.position = heroCurrentPosition;
			HeroIdle.SetActive(true);
		}
		else if(heroId == (byte)HeroDirection.Forward){
			HeroForward.transform.position = heroCurrentPosition;
			HeroForward.SetActive(true);
		}
		else if(heroId == (byte)HeroDirection.Backward){
			HeroBackward.transform.position = heroCurrentPosition;
			HeroBackward.SetActive(true);
		}
		else if(heroId == (byte)HeroDirection.Left){
			HeroLeft.transform.position = heroCurrentPosition;
			HeroLeft.SetActive(true);
		}
		else if(heroId == (byte)HeroDirection.Right){
			HeroRight.transform.position = heroCurrentPosition;
			HeroRight.SetActive(true);
		}
	}
	private void HideAllHeroes(){
		HeroForward.SetActive(false);
		HeroBackward.SetActive(false);
		HeroLeft.SetActive(false);
		HeroRight.SetActive(false);
		HeroIdle.SetActive(false);
	}
	public EquipmentMenuController EquipmentMenu;
}
