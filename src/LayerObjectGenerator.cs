/*
 * Spawns and scrolls sprites for one level layer as the player moves. PlayerMove adds travelled
 * distance, shifts the layer's parent left and may spawn with a chance that grows with distance
 * since the last spawn. Spawned objects sit in a queue. GenerateObject reuses the front object
 * once it has passed its die position, and otherwise creates a new one. BuffObjectGenerator
 * instead places healing pickups just past the next obstacle and destroys each one as the hero
 * passes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal class LevelLayerObject : MonoBehaviour
{
	public SpriteRenderer Sprite;
	public bool Available;

	public float LayerWeight;
	public System.Action OnObjectReached;
	public System.Action OnObjectDestroyed;

	public float diePosition;

	public void Awake()
	{
		Sprite = GetComponent<SpriteRenderer>();
		// ReplaceOldObject calls Awake again, which clears this flag and recomputes the die
		// position for the new sprite.
		Available = false;
		// The x position past which the object is off screen: the camera's half width plus half
		// the sprite width, scaled, mirrored to the left.
		diePosition = -(Camera.main.orthographicSize * Camera.main.aspect + Sprite.bounds.size.x / 2f * StaticData.ScaleWidth);
	}
}

class BuffObjectGenerator : LayerObjectGenerator
{
	public GameObject HealParticleSystem;
	private GameLogic theLogic;
	public override void PlayerMove(float delta)
	{
		base.PlayerMove(delta);
	}

	public override void MoveChildren(float delta)
	{
		// Handles one pickup per call: the front is dequeued and re-queued at the back unless the
		// hero has passed it, so the queue cycles.
		if (ActiveQueue.Any())
		{
			ParentObject.transform.Translate(-delta, 0, 0);

			var pickup = ActiveQueue.Dequeue();

			if(pickup.transform.position.x < GameObject.Find("Hero").transform.position.x)
			{
				// Runs every handler attached in GenerateNewObject, then destroys the pickup,
				// which leaves the queue for good.
				pickup.OnObjectReached();
				Object.Destroy(pickup.gameObject);
			}
			else
			{
				ActiveQueue.Enqueue(pickup);
			}

			// After Destroy, the pickup stays usable this frame, so this check still runs on a
			// pickup that was just reached.
			if(pickup.transform.position.x < pickup.diePosition)
			{
				if(pickup.OnObjectDestroyed != null)
					pickup.OnObjectDestroyed();
				pickup.gameObject.SetActive(false);
				pickup.Available = true;
			}
		}
	}

	public override void ReplaceOldObject(int rng)
	{
		// Pickups are destroyed rather than recycled, so a replacement is always a new object.
		GenerateNewObject(rng);
	}

	public override void GenerateNewObject(int rng)
	{
		var go = new GameObject(ObjectSprites[rng].name);
		go.transform.parent = ParentObject.transform;

		if (theLogic == null)
		{
			theLogic = GameObject.FindObjectOfType<GameLogic>();
		}

		// Without a next obstacle, the pickup is placed at x 1000.
		var xPos = 1000f;

		if(theLogic.nextObstacle != null)
			xPos = theLogic.nextObstacle.theObstacle.transform.position.x + ObjectSprites[rng].bounds.size.x * StaticData.ScaleWidth;


		var renderer = go.AddComponent<SpriteRenderer>();
		renderer.sortingOrder = (int) Layer;
		renderer.sprite = ObjectSprites[rng];
		renderer.sortingLayerName = SortingLayer;

		var newController = go.AddComponent<LevelBuffObject>();
		newController.LayerWeight = MovementSpeed;
		// Rank is the sprite index plus one. With a base of 10 and 5 per rank, sprite 2 gives Rank
		// 3 and heals 25 percent.
		newController.Rank = rng + 1;


		// The first handler heals, the second shows the particles; the sound plays only when
		// health is below maximum.
		newController.OnObjectReached += () =>
		{
			// The pickup sound plays only when health is below maximum; the heal is applied either
			// way.
			if(Camera.main.GetComponent<GameLogic>().SessionHP < Camera.main.GetComponent<GameLogic>().SessionMaxHP)
				GameSoundsManager.Instance.Play(GameSoundsManager.Instance.FoodPickup);
			Camera.main.GetComponent<GameLogic>().HealDumpyPercent(newController.PercentageHealed);
		};

		newController.OnObjectReached += () =>
		{
			GameObject healParticles = Object.Instantiate(HealParticleSystem, newController.transform.position, Quaternion.identity);
			healParticles.transform.parent = newController.transform.parent;
		};

		newController.Sprite = renderer;

		go.transform.localScale = new Vector3(1, 1, 1) * ScaleFactor;
		go.transform.position = new Vector3(xPos,
			RandomPosition.y - ParentObject.transform.position.y, RandomPosition.z);
		ActiveQueue.Enqueue(newController);
	}
}

class LayerObjectGenerator
{
	public Sprite[] ObjectSprites;
	public GameObject ParentObject;
	public LevelLayer Layer;

	public string SortingLayer;

	public float StartY;
	public float VariationY;

	public float MinHorizontalSpacing;
	public float MaxHorizontalSpacing;

	public float DistanceSinceLast = 0;
	public float MovementSpeed;
	public float Multiplier;

	/// <summary>
	/// Read once from the main camera when the class is initialised.
	/// </summary>
	public static float RootGenerationPosX = Camera.main.orthographicSize;

	public Queue<LevelLayerObject> ActiveQueue = new Queue<LevelLayerObject>();
	public float ScaleFactor;

	public float ChanceToSpawn
	{
		get
		{
			// Rises linearly from 0 at MinHorizontalSpacing to 1 at MaxHorizontalSpacing and keeps
			// growing beyond. With Min 2 and Max 6, a distance of 4 gives 0.5, 1 gives 0 and 8
			// gives 1.5.
			return ((DistanceSinceLast - MinHorizontalSpacing)/(
						   MaxHorizontalSpacing - MinHorizontalSpacing)) > 0
					 ? ((DistanceSinceLast - MinHorizontalSpacing)/
						(MaxHorizontalSpacing - MinHorizontalSpacing))
					 : 0;
		}
	}

	public Vector3 RandomPosition
	{
		get
		{
			// Each read draws new random values; only y varies. It falls between StartY and StartY
			// plus a random offset in plus or minus VariationY.
			return new Vector3(RootGenerationPosX,
				Random.Range(StartY, StartY + Random.Range(-VariationY, VariationY)), 0);
		}
	}

	public delegate void CharacterMovedDelegate(float delta);

	public virtual void PlayerMove(float delta)
	{
		DistanceSinceLast += delta * MovementSpeed;

		// The spawn chance is scaled by frame time, so the rate per second stays steady across
		// frame rates.
		var chance = ChanceToSpawn*Time.deltaTime*Multiplier;

		MoveChildren(delta*MovementSpeed);

		if (chance > Random.Range(0f, 1f))
		{
			GenerateObject();
		}
	}

	public virtual void MoveChildren(float delta)
	{
		if (ActiveQueue.Count > 0)
		{
			// Moving the parent carries all children; only the front of the queue is checked for
			// leaving the screen.
			ParentObject.transform.position -= new Vector3(delta, 0);
			var toCheck = ActiveQueue.Peek();

			if (toCheck.transform.position.x < toCheck.diePosition)
			{
				toCheck.gameObject.SetActive(false);
				toCheck.Available = true;
			}
		}
	}


	public virtual void ReplaceOldObject(int rng)
	{
		var obj = ActiveQueue.Dequeue();
		obj.gameObject.SetActive(true);
		obj.transform.parent = ParentObject.transform;
		// Placed one scaled sprite width past the spawn x; the y is made relative to the parent's
		// current offset.
		obj.transform.position = new Vector3(
			RandomPosition.x + ObjectSprites[rng].bounds.size.x * StaticData.ScaleWidth,
			RandomPosition.y - ParentObject.transform.position.y, RandomPosition.z);
		obj.transform.localScale = new Vector3(1, 1, 1) * ScaleFactor;
		obj.Sprite.sprite = ObjectSprites[rng];
		obj.Awake();
		ActiveQueue.Enqueue(obj);
	}

	public virtual void GenerateNewObject(int rng)
	{
		var go = new GameObject(ObjectSprites[rng].name);
		go.transform.parent = ParentObject.transform;
		// Offset by the scaled sprite width divided by 1.2 past the spawn x.
		go.transform.position = new Vector3(
			RandomPosition.x + ObjectSprites[rng].bounds.size.x /1.2f * StaticData.ScaleWidth,
			RandomPosition.y - ParentObject.transform.position.y, RandomPosition.z);
		go.transform.localScale = new Vector3(1, 1, 1) * ScaleFactor;

		var renderer = go.AddComponent<SpriteRenderer>();
		renderer.sortingOrder = (int) Layer;
		renderer.sprite = ObjectSprites[rng];
		renderer.sortingLayerName = SortingLayer;

		var newController = go.AddComponent<LevelLayerObject>();
		newController.LayerWeight = MovementSpeed;
		newController.Sprite = renderer;
		ActiveQueue.Enqueue(newController);
	}

	public void GenerateObject()
	{
		// Resets the spacing so the spawn chance starts again from zero.
		DistanceSinceLast = 0;
		var rng = Random.Range(0, ObjectSprites.Length);

		if (ActiveQueue.Any())
		{
			// Only the front object is checked; if it is still on screen, a new object is created
			// even when others behind it could be reused.
			if (ActiveQueue.Peek().Available)
				ReplaceOldObject(rng);
			else
				GenerateNewObject(rng);
		}
		else
		{
			GenerateNewObject(rng);
		}
	}
}

internal class LevelBuffObject : LevelLayerObject
{
	public bool Used;
	public int Rank;

	public int PercentageHealed
	{
		get
		{
			return StaticData.LevelPickupHealBase + StaticData.LevelPickupHealPerRank * Rank;
		}
	}
}
