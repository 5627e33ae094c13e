/// <summary>
/// Groups an enabled flag, a game object, two positions and a progress value.
/// </summary>
public class MatchResources 
{
    public bool enabled;

    public UnityEngine.GameObject theGameObject;
    public UnityEngine.Vector3 startPos;
    public UnityEngine.Vector3 endPos;

    public float progress;
}
