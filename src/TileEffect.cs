using UnityEngine;

/// <summary>
/// The tile shrinks by 2 per second, so it vanishes and is destroyed after about 0.5 s.
/// </summary>
public class TileEffect : MonoBehaviour {
	
    private bool isEnabled;

    private float scale;

    private int frameCount;
    private Vector3 originalPosition;

    private float tileWidth, tileHeight;
	
    void Start(){
        isEnabled = true;
        gameObject.SetActive(true);
        scale = 1; // default
		
        // z is always forced to 1.
        originalPosition = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 1);
        gameObject.transform.position = originalPosition;
    }
	
    public void setTileDimensions(float width, float height){
        tileWidth = width;
        tileHeight = height;
    }
	
    void Update(){
		
		if (!isEnabled)
			return;
		
        frameCount++;
		
        scale -= Time.deltaTime * 2;
		
        gameObject.transform.localScale = new Vector3(scale, scale, 0);
        // At scale 0.5 the offset is a quarter of the width right and a quarter of the height
        // down. The offset is zero until setTileDimensions is called.
        gameObject.transform.position = originalPosition + 
			new Vector3( tileWidth * (1 - scale) / 2, - tileHeight * (1- scale) / 2, 0);
		
        if(scale < 0){
            isEnabled = false;
            Destroy(gameObject);
        }
    }
}
