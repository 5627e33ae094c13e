/*
 * Draws the texCoords region of a texture into boundaries. SetTexture and SetTexture2D resize
 * boundaries to the texture's pixel size, while SetTextureKeepSize keeps the current size.
 */
using UnityEngine;

public class GuiTextureWithCoords : GuiElement
{
	protected Texture2D texture;
	public Rect texCoords; 

	public GuiTextureWithCoords (){}

	public void SetTexture(Texture2D t)
	{
		texture = t;
		if(t == null){Debug.LogError("NULL texture!");}
		boundaries.width = texture.width;
		boundaries.height = texture.height;
	}

	public void SetTextureKeepSize(Texture2D t)
	{
		texture = t;
		if(texture == null){Debug.LogError("NULL texture2!");}
	}

	public Texture2D GetTexture2D()
	{
		return texture;
	}

	public void SetTexture2D(Texture2D newTexture)
	{
		texture = newTexture;
		boundaries.width = texture.width;
		boundaries.height = texture.height;
	}

	public void SetSize(float w, float h)
	{
		boundaries.width = w;
		boundaries.height = h;
	}

	public override void DrawGuiElement()
	{
		// Nothing is drawn until a texture is set, or after ClearTexture.
		if(texture == null){return;}
		GUI.DrawTextureWithTexCoords(boundaries,texture,texCoords);
	}

	public void ClearTexture()
	{
		texture = null;
	}

}
