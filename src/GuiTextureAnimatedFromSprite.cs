/*
 * Plays a frame animation from a sprite sheet laid out as a grid, drawing one cell per GUI pass.
 * Each DrawGuiElement call advances the elapsed time, picks the frame, counts down an optional
 * lifetime and draws that cell into boundaries. When a play-once animation reaches its last frame,
 * or the lifetime runs out, Deactivate either removes the element from its window or freezes it by
 * setting duration to -1.
 */
using UnityEngine;

//Sprite must be created like each frame inside the sprite
public class GuiTextureAnimatedFromSprite : GuiElement
{
	Texture2D sprite;
	byte frames;
	byte columnsCnt;
	float duration;
	float deltaTime;
	
	float scaleWidth;
	float scaleHeight;
	float textureWidth;
	float textureHeight;
	
	byte currentFrameIndex;

	GuiWindow wndContainer;
	bool isPlayOnce;

	float timePlaying;
	float oldTime;

	bool removeAtEnd;

	float animationSpeed = 1;
	public GuiTextureAnimatedFromSprite(Texture2D tx,byte frameCnt,byte columns,byte rows,float time,GuiWindow window,bool playOnce, float speed = 1.0f, float timeAlive = -10f, bool removeAtEnd = true)
	{
		scaleWidth = 1f / columns;
		scaleHeight = 1f / rows;
		frames = frameCnt;
		duration = time;
		columnsCnt = columns;
		sprite = tx;
		currentFrameIndex = 0;
		deltaTime = 0;
		wndContainer = window;
		isPlayOnce = playOnce;

		timePlaying = timeAlive;
		oldTime = Time.time;
		animationSpeed = speed;
		this.removeAtEnd = removeAtEnd;
	}

	public override void DrawGuiElement()
	{
		// A duration of -1 stops the frame from advancing, so the last chosen frame keeps being
		// drawn.
		if(duration != -1)
		{
			deltaTime += Time.deltaTime;
			// Maps time, sped up by the speed, within one cycle to a frame: duration 2, 8 frames,
			// speed 1, 2.5 s elapsed gives (0.5 / 2) * 8 = frame 2.
			currentFrameIndex = (byte)((((deltaTime * animationSpeed) % duration) / duration) * frames);
		}

		// -10 means no lifetime; otherwise the time since the previous draw is subtracted.
		if(timePlaying != -10)
		{
			float currentTime = Time.time - oldTime;
			timePlaying -= currentTime;
			oldTime = Time.time;
		}

		float srcPosX = scaleWidth * (currentFrameIndex % columnsCnt);
		// Texture coordinates start at the bottom, so row 0 is at the top: with 4 rows, frame 0
		// sits at y 0.75.
		float srcPosY = 1 - scaleHeight - (scaleHeight * (currentFrameIndex / columnsCnt));

		if(duration != -1)
		{
			if(isPlayOnce && currentFrameIndex >= frames - 1)
			{
				Deactivate();
			}
			else if(timePlaying != -10 && timePlaying <= 0)
			{
				Deactivate();
			}
		}

		GUI.DrawTextureWithTexCoords (boundaries, sprite, new Rect (srcPosX, srcPosY, scaleWidth, scaleHeight));
	}

	void Deactivate()
	{
		if(wndContainer == null){Debug.Log ("Window container present but you are trying to remove the animated sprite");return;}
		if(removeAtEnd)wndContainer.RemoveGuiElement(this);
		else duration = -1;
	}
}
