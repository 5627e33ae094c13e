/*
 * Flies pooled particle trails from a start point to a target, tinted by tile type. Start fills
 * two pools of inactive objects. CreateTrail takes an object from a pool or instantiates one,
 * colors it, and runs MoveTrail, which aims it, moves it along SpeedCruve and fades any sprite.
 * MoveTrail then charges the target orb when one is given and returns the object to a pool.
 * CleanUpObject deactivates the object after its particles' lifetime. The animationTime field is
 * shared, so each call sets it for later trails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class TrailController : MonoBehaviour
{    
    public Queue<GameObject> UsedTrails = new Queue<GameObject>();
    public Queue<GameObject> UnusedSpellTrails = new Queue<GameObject>();
    public Queue<GameObject> UnusedTrails = new Queue<GameObject>();
    
    public GameObject Renderer;
    public GameObject SpellRenderer;
    public Color color;
    public float animationTime= 0.3f;
    public AnimationCurve SpeedCruve;

    /// <summary>
    /// Indexed by orb number: 0 attack, 1 spell, 2 dino, 3 shield, 4 mushroom, as mapped in the orb
    /// overload of CreateTrail.
    /// </summary>
    public GameObject[] Orbs = new GameObject[5];
    
    public float Darker = 0.75f;
    public float Lighter = 1.25f;
    
    public static bool isEnabled = true;
    
    public void CreateTrail(Vector3 StartPosition, Vector3 EndPosition, TileType type, float animationTime = 0.3f)
    {
        // Each trail reads this when it starts, so trails already in flight keep their speed.
        this.animationTime = animationTime;
        GameObject t;
        // A new trail is made when every pooled one of the kind is in flight.
        if (type == TileType.Spell)
            t = UnusedSpellTrails.Count > 0 ? UnusedSpellTrails.Dequeue() : Instantiate(SpellRenderer);
        else
            t = UnusedTrails.Count > 0 ? UnusedTrails.Dequeue() : Instantiate(Renderer);
        t.transform.position = new Vector3(StartPosition.x, StartPosition.y, -1);

        ChangeSystemColors(t, type);
        StartCoroutine(MoveTrail(t, EndPosition));
    }
    
    void Start()
    {
        CreatePools();
    }
    
    public void CreatePools()
    {
        // Sixteen of each kind are made at start; CreateTrail adds more when all are in flight.
        for (var i = 0; i < 16; i++)
        {
            var t = Instantiate(Renderer, new Vector3(0, 0, -1), Quaternion.identity);
            UnusedTrails.Enqueue(t);
            
            t = Instantiate(SpellRenderer, new Vector3(0, 0, -1), Quaternion.identity);
            UnusedSpellTrails.Enqueue(t);
        }
        
        foreach (var t in UnusedTrails)
        {
            t.gameObject.SetActive(false);
        }
        
        foreach (var t in UnusedSpellTrails)
        {
            t.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Always draws from the non-spell pool; a tile type outside the switch leaves the target at
    /// the world origin and still charges orb 0.
    /// </summary>
    public void CreateTrail(Vector3 StartPosition, TileType type, float animationTime = 0.3f)
    {
        this.animationTime = animationTime;
        GameObject t = UnusedTrails.Count > 0 ? UnusedTrails.Dequeue() : Instantiate(Renderer);
        t.transform.position = new Vector3(StartPosition.x, StartPosition.y, -1);
        
        Vector3 endPos = new Vector3(0,0,0);
        int orb = 0;
        
        switch (type)
        {
            case TileType.Attack:
            endPos = Orbs[0].transform.position;
            break;
            
            case TileType.Spell:
            endPos = Orbs[1].transform.position;
            orb = 1;
            break;
            
            case TileType.Dino:
            endPos = Orbs[2].transform.position;
            orb = 2;
            break;
            
            case TileType.Shield:
            endPos = Orbs[3].transform.position;
            orb = 3;
            break;
            
            case TileType.Mushroom:
            endPos = Orbs[4].transform.position;
            orb = 4;
            break;
        }

        ChangeSystemColors(t, type);

        StartCoroutine(MoveTrail(t, endPos, orb));
    }
    
    /// <summary>
    /// Children are recolored first, one depth level deeper each, so every particle system gets the
    /// tile color at alpha 0.4 times 1 + Lighter*depth*0.1; with Lighter 1.25 a grandchild at depth
    /// 2 is scaled by 1.25, alpha 0.5.
    /// </summary>
    public void ChangeSystemColors(GameObject go, TileType type, int number = 0)
    {
        for (var i = 0; i < go.transform.childCount; i++)
        {
            ChangeSystemColors(go.transform.GetChild(i).gameObject, type, number + 1);
        }

        var system = go.GetComponent<ParticleSystem>();
        if (system != null)
        {
            Color c = StaticData.DefaultColorsByTile[type];
            system.startColor = new Color(c.r, c.g, c.b, 0.4f)*(1 + Lighter*(number*0.1f));
        }
    }
    
    public IEnumerator MoveTrail(GameObject obj, Vector3 endpoint, int orb = -1)
    {
        float t = 0.0f;
        float duration = animationTime;
        obj.SetActive(true);
        obj.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
        
        // The angle is taken in screen space, so the trail's local x axis points at the target as
        // the main camera sees it.
        var endpointPos = Camera.main.WorldToScreenPoint(endpoint);
        var objectPos = Camera.main.WorldToScreenPoint(obj.transform.position);
        var wantedPos = new Vector3(endpointPos.x - objectPos.x, endpointPos.y - objectPos.y);
 
        float angle = Mathf.Atan2(wantedPos.y, wantedPos.x)*Mathf.Rad2Deg ;
        obj.transform.rotation = Quaternion.Euler(0f, 0f, angle);

        Vector3 startPosition = obj.transform.position;
        float currentTime = 0;
        
        SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
        while (t < 1.0f)
        {
            currentTime += Time.deltaTime;

            if (sprite != null)
            {
                // coef is four times the elapsed fraction: 1 at a quarter of the duration, at or
                // above 1 until three quarters, then mirrored as 4 - coef; at 90% it is 3.6,
                // giving alpha 0.4, and 0 at the end.
                var coef = currentTime/duration/.25f;
                if (coef > 3) coef = 4 - coef;
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, coef);
            }

            // The loop ends once elapsed time reaches the duration, so a duration of zero or less
            // ends it after the first frame.
            t = currentTime/duration;
            obj.transform.position = Vector3.Lerp(startPosition, endpoint, SpeedCruve.Evaluate(t));

            yield return new WaitForEndOfFrame();
        }
        
        if (orb >= 0)
        {
            Orbs[orb].GetComponent<ChargeOrb>().ChargeAnim();
        }
        
        // The pool is picked by whether the object has a SpriteRenderer, not by which pool it came
        // from.
        if (sprite != null)
           UnusedSpellTrails.Enqueue(obj);
        else
           UnusedTrails.Enqueue(obj);

        obj.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        
        // The trail goes back in the pool now but stays active until its last particles expire; a
        // trail reused within that window is left flying.
        StartCoroutine(CleanUpObject(obj));
    }

    public IEnumerator CleanUpObject(GameObject go)
    {
        yield return new WaitForSeconds(go.transform.GetChild(0).GetComponent<ParticleSystem>().startLifetime);
        // Skips deactivation if the object was dequeued for a new flight during the wait.
        if (UnusedTrails.Contains(go) || UnusedSpellTrails.Contains(go))
            go.SetActive(false);
    }

}
