/*
 * Draws a string in a bitmap font by cutting each glyph out of a single 320-pixel font sheet,
 * using the static CharacterMap to find each character's rectangle. DrawGuiElement clips out each
 * glyph with a GUI group on every draw, while generateTexture copies the glyph pixels once into
 * finalTexture. scale sets both glyph size and spacing. The scale effects animate it:
 * StartScaleEffect records the starting scale and arms a flag, then DrawGuiElementEffects moves
 * scale toward or away from that value each frame.
 */
using UnityEngine;
using System.Collections.Generic;



public class GuiSpecialLabel : GuiElement {

	/// <summary>
	/// Keys are character codes, looked up with a char that converts to int. Values are x, y, width
	/// and height in pixels on the font sheet, with y measured from the top. Space has no entry and
	/// is handled separately, and any other missing character throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<int,Rect> CharacterMap = new Dictionary<int, Rect>{
		{ 33,   new Rect(4,0,13,36) },
		{ 34,   new Rect(18,0,16,36) },
		{ 35,   new Rect(35,0,23,36) },
		{ 36,   new Rect(59,0,20,36) },
		{ 37,   new Rect(80,0,32,36) },
		{ 38,   new Rect(113,0,26,36) },
		{ 39,   new Rect(140,0,11,36) },
		{ 40,   new Rect(152,0,14,36) },
		{ 41,   new Rect(167,0,14,36) },
		{ 42,   new Rect(184,0,16,36) },
		{ 43,   new Rect(204,0,21,36) },
		{ 44,   new Rect(226,0,13,36) },
		{ 45,   new Rect(240,0,12,36) },
		{ 46,   new Rect(253,0,13,36) },
		{ 47,   new Rect(266,0,20,36) },
		{ 48,   new Rect(286,0,23,36) },
		{ 49,   new Rect(6,40,15,36) },
		{ 50,   new Rect(26,40,22,36) },
		{ 51,   new Rect(49,40,21,36) },
		{ 52,   new Rect(71,40,23,36) },
		{ 53,   new Rect(95,40,21,36) },
		{ 54,   new Rect(117,40,23,36) },
		{ 55,   new Rect(140,40,23,36) },
		{ 56,   new Rect(163,40,21,36) },
		{ 57,   new Rect(185,40,23,36) },
		{ 58,   new Rect(208,40,13,36) },
		{ 59,   new Rect(221,40,14,36) },
		{ 60,   new Rect(236,40,19,36) },
		{ 61,   new Rect(256,40,22,36) },
		{ 62,   new Rect(278,40,20,36) },
		{ 63,   new Rect(3,80,20,36) },
		{ 64,   new Rect(23,80,27,36) },
		{ 65,   new Rect(50,80,26,36) },
		{ 66,   new Rect(76,80,22,36) },
		{ 67,   new Rect(99,80,22,36) },
		{ 68,   new Rect(122,80,25,36) },
		{ 69,   new Rect(148,80,18,36) },
		{ 70,   new Rect(167,80,18,36) },
		{ 71,   new Rect(186,80,28,36) },
		{ 72,   new Rect(215,80,24,36) },
		{ 73,   new Rect(242,80,12,36) },
		{ 74,   new Rect(255,80,18,36) },
		{ 75,   new Rect(275,80,25,36) },
		{ 76,   new Rect(4,120,18,36) },
		{ 77,   new Rect(22,120,32,36) },
		{ 78,   new Rect(55,120,26,36) },
		{ 79,   new Rect(83,120,29,36) },
		{ 80,   new Rect(113,120,22,36) },
		{ 81,   new Rect(135,120,29,36) },
		{ 82,   new Rect(165,120,23,36) },
		{ 83,   new Rect(188,120,21,36) },
		{ 84,   new Rect(209,120,20,36) },
		{ 85,   new Rect(230,120,24,36) },
		{ 86,   new Rect(255,120,26,36) },
		{ 87,   new Rect(281,120,36,36) },
		{ 88,   new Rect(2,160,27,36) },
		{ 89,   new Rect(29,160,24,36) },
		{ 90,   new Rect(53,160,24,36) },
		{ 91,   new Rect(78,160,13,36) },
		{ 92,   new Rect(92,160,20,36) },
		{ 93,   new Rect(112,160,14,36) },
		{ 94,   new Rect(127,160,18,36) },
		{ 95,   new Rect(146,160,20,36) },
		{ 96,   new Rect(167,160,14,36) },
		{ 97,   new Rect(185,160,23,36) },
		{ 98,   new Rect(209,160,23,36) },
		{ 99,   new Rect(232,160,18,36) },
		{ 100,  new Rect(250,160,23,36) },
		{ 101,  new Rect(273,160,21,36) },
		{ 102,  new Rect(295,160,16,36) },
		{ 103,  new Rect(3,200,22,36) },
		{ 104,  new Rect(27,200,21,36) },
		{ 105,  new Rect(48,200,13,36) },
		{ 106,  new Rect(62,200,13,36) },
		{ 107,  new Rect(75,200,23,36) },
		{ 108,  new Rect(98,200,12,36) },
		{ 109,  new Rect(111,200,30,36) },
		{ 110,  new Rect(142,200,21,36) },
		{ 111,  new Rect(164,200,23,36) },
		{ 112,  new Rect(188,200,22,36) },
		{ 113,  new Rect(211,200,22,36) },
		{ 114,  new Rect(235,200,16,36) },
		{ 115,  new Rect(252,200,17,36) },
		{ 116,  new Rect(269,200,16,36) },
		{ 117,  new Rect(285,200,21,36) },
		{ 118,  new Rect(2,240,22,36) },
		{ 119,  new Rect(25,240,31,36) },
		{ 120,  new Rect(57,240,23,36) },
		{ 121,  new Rect(81,240,23,36) },
		{ 122,  new Rect(104,240,21,36) },
		{ 123,  new Rect(126,240,15,36) },
		{ 124,  new Rect(146,240,10,36) },
		{ 125,  new Rect(161,240,15,36) },
		{ 126,  new Rect(179,240,21,36) }
		

	};
	/// <summary>
	/// Expected to be the 320 by 320 sheet the map rectangles refer to; drawing stretches it to 320
	/// times scale on each side.
	/// </summary>
	public Texture2D fontTexture;
	Texture2D finalTexture;
	public string text;
	public float scale = 1f;

	/// <summary>
	/// Recorded by StartScaleEffect; the effects set scale as a fraction of it.
	/// </summary>
	float initialScale = 0;

	public override void DrawGuiElement () {

		if (isHidden)
			return;

		float _x = boundaries.x;
		char[] chars = text.ToCharArray();
		Rect texR;
		for (int i = 0, n=chars.Length; i<n; i++) {

			if (chars[i] == ' '){
				_x += 12f * scale;
			}
			else{
				// Rect is a struct, so scaling this copy leaves the shared map unchanged. x and y
				// are scaled too because the whole sheet is drawn scaled.
				texR = CharacterMap[chars[i]];
				texR.x *= scale;
				texR.y *= scale;
				texR.width *= scale;
				texR.height *= scale;
				// The group clips drawing to one glyph-sized box, and drawing the sheet offset by
				// minus the glyph position leaves only that glyph visible. For 'A' (65, rect
				// 50,80,26,36) at scale 0.5 the box is 13 by 18 and the sheet is drawn 160 by 160
				// at (-25,-40).
				GUI.BeginGroup(new Rect(_x, 
				                        boundaries.y, 
				                        texR.width, 
				                        texR.height));
				
				GUI.DrawTexture(new Rect(0f - texR.x, 
				                         0f - texR.y, 
				                         320f * scale, 
				                         320f * scale), 
				                fontTexture);
				
				GUI.EndGroup();
				
				// Glyphs advance by their width less 2 scaled pixels, so neighbours overlap
				// slightly.
				_x += texR.width - 2f * scale;
			}

		}


	}

	public void generateTexture(){

		// Builds the text at unscaled size: glyphs sit on the bottom row and advance by width
		// minus 1, and a space advances 12.
		int x = 0;
		char[] chars = text.ToCharArray();
		int textLength = chars.Length;
		finalTexture = new Texture2D((int)boundaries.width, (int)boundaries.height);

		for(int row=0;row<boundaries.width;row++){
			for(int col=0;col<boundaries.height;col++){
				finalTexture.SetPixel(row, col, Color.clear);
			}
		}
		for (int i=0; i < textLength; i++){
			
			if (chars[i] == ' '){
				x += 12;
			}
			else{
				Rect pos = CharacterMap[chars[i]];
				// GetPixels counts rows from the bottom of the 320 px sheet, so the row is flipped
				// from the top-based map coordinate: 320 - 36 - y.
				Color[] pixels = fontTexture.GetPixels((int)pos.x, 284 - (int)pos.y, (int)pos.width, (int)pos.height);
				// A glyph that would run past the right edge is skipped, but later, narrower
				// glyphs can still be placed.
				if(x + (int)pos.width > boundaries.width)
					continue;
				finalTexture.SetPixels(x, 0, (int)pos.width, (int)pos.height, pixels);
				x += (int)pos.width - 1;
			}
		}
		// Apply uploads the SetPixel changes to the texture.
		finalTexture.Apply();

	}

	/// <summary>
	/// Type 1 arms scale-up and type 2 arms scale-down; any other value only records the scale.
	/// Calling this mid-effect records the partly animated scale as the new target.
	/// </summary>
	public override void StartScaleEffect (int effectType) {
		
		if (effectType == 1) {
			gui_EffectScaleUp = true;
		}
		else if(effectType == 2){
			gui_EffectScaleDown = true;
		}
		
		initialScale = scale;
	}
	
	public override void DrawGuiElementEffects () {
		
		if (skipGuiEffects)
			return;
		
		// The delay is waited out first, and the early return also pauses the scale-down branch.
		// Scale then grows linearly from 0: with an animation time of 0.5 s, 0.25 s in gives half
		// of initialScale, and at the end it snaps to initialScale exactly.
		if (gui_EffectScaleUp) {
			if (gui_EffectScaleDelay > 0) {
				gui_EffectScaleDelay -= Time.deltaTime;
				return;
			}
			gui_EffectTimeLeft += Time.deltaTime;
			
			float scaleLeft = (gui_EffectTimeLeft / gui_EffectScaleAnimationTime);
			
			
			if (scaleLeft >= 1) {
				scale = initialScale;
				gui_EffectScaleUp = false;
				gui_EffectTimeLeft = 0f;
			} else {
				scale = initialScale * scaleLeft;
			}
		}
		
		// Shrinks linearly from initialScale toward 0, then hides the element and leaves scale at
		// its last partial value.
		if (gui_EffectScaleDown) {
			if (gui_EffectScaleDelay > 0) {
				gui_EffectScaleDelay -= Time.deltaTime;
				return;
			}
			gui_EffectTimeLeft += Time.deltaTime;
			
			float scaleLeft = (1f - ((gui_EffectTimeLeft) / gui_EffectScaleAnimationTime));
	
			if (scaleLeft <= 0) {
				isHidden = true;
				gui_EffectScaleDown = false;
				gui_EffectTimeLeft = 0f;
			} else {
				scale = initialScale * scaleLeft;
			}
		}
		
		
	}
}
