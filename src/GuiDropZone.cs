/*
 * Holds a drop target's normal and hover textures, its position and its dropCallbackKey.
 */
using UnityEngine;

public class GuiDropZone
{
	public Texture2D texture;
	public Texture2D textureHover;
	public Vector2 position;
	public int dropCallbackKey;
}
