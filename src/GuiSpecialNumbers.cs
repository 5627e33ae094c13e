/*
 * Draws a number from a strip font of ten digits plus a comma, taking glyph offsets and widths
 * from the large or the small table. The number is laid out left of, centred on or right of
 * boundaries.x according to Anchor. EffectCounting starts a count-up that DrawGuiElement advances
 * on each draw, showing a growing formatted value with a scale pulse and optional sounds.
 * PixelWidth measures with the same advance used for drawing, and the scale effects animate scale
 * as in the special label.
 */
using UnityEngine;



/// <summary>
/// GUI element for text. Text is display in pre-made texture font.
/// </summary>
public class GuiSpecialNumbers : GuiElement {


	public Texture2D fontTexture;
	Texture2D finalTexture;
	public string text;
	public bool largeFont = false;
	public TextAnchor Anchor = TextAnchor.MiddleLeft;
	public float scale = 1f;
	/// <summary>
	/// Each entry holds the glyph's x offset on the sheet and its width, indexed by digit value;
	/// index 10 is the comma.
	/// </summary>
	Vector2[] CharMap = new Vector2[] {
		new Vector2(0f, 23f),
		new Vector2(23f, 15f),
		new Vector2(38f, 22f),
		new Vector2(60f, 21f),
		new Vector2(82f, 22f),
		new Vector2(105f, 20f),
		new Vector2(125f, 23f),
		new Vector2(148f, 23f),
		new Vector2(171f, 21f),
		new Vector2(192f, 24f),
		new Vector2(216f, 14f)
	};
	Vector2[] CharMapSmall = new Vector2[] {
		new Vector2(0f, 15f),
		new Vector2(15f, 10f),
		new Vector2(25f, 13f),
		new Vector2(38f, 14f),
		new Vector2(52f, 15f),
		new Vector2(67f, 13f),
		new Vector2(79f, 15f),
		new Vector2(95f, 14f),
		new Vector2(108f, 14f),
		new Vector2(122f, 15f),
		new Vector2(137f, 9f)
	};
	
	
	bool EffectCountingEnabled = false;
	public float EffectCountingDuration = 1f;
	float EffectCountingProgress = 0f;
	int EffectCountingCountTo = 0;
	AudioSource numbersRolling;
	AudioSource numbersDone;

	/// <summary>
	/// Starting records the sounds and plays the rolling one. Stopping only halts the rolling sound
	/// and does not play the done sound. countTo / 7000 is integer division before clamping, so
	/// 20000 gives 2, clamped to 2.5 seconds, and 49000 gives 7, clamped to 6.
	/// </summary>
	public void EffectCounting(bool status, int countTo = 0, AudioSource soundRolling = null, AudioSource soundRollingDone = null){

		if(status)
		{
			EffectCountingEnabled = true;
			EffectCountingProgress = 0f;
			EffectCountingDuration = Mathf.Clamp(countTo / 7000, 2.5f, 6f);
			EffectCountingCountTo = countTo;
			if(soundRolling != null){
				numbersRolling = soundRolling;
				numbersRolling.Play();
			}
			if(soundRollingDone != null){
				numbersDone = soundRollingDone;
			}
			
		}
		else
		{
			EffectCountingEnabled = false;
			if(numbersRolling != null && numbersRolling.isPlaying)
				numbersRolling.Stop();
		}

		

	}

	float initialScale = 0;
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




	public override void DrawGuiElement () {

		if (isHidden)
			return;
		string t = text;
		float _x = boundaries.x;
		float _scale = scale;
		if(EffectCountingEnabled)
		{
			// Progress advances on each draw call. Once it passes the duration, the counted value
			// is no longer shown and the element's own text is drawn, so text should already hold
			// the final number.
			EffectCountingProgress += Time.deltaTime;
			if(EffectCountingProgress > EffectCountingDuration)
			{
				EffectCountingEnabled = false;
				if(numbersRolling != null && numbersRolling.isPlaying)
					numbersRolling.Stop();
				if(numbersDone != null)
					numbersDone.Play();
			}
			else
			{
				float cd = EffectCountingProgress / EffectCountingDuration;
				// Shows the fraction of the target reached, with comma group separators in any
				// culture; for example, cd 0.5 of 21000 gives "10,500".
				t = (cd * EffectCountingCountTo).ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
				// Scale pulses up to 1.5 times at the midpoint and back; cd 0.25 adds an eighth of
				// scale. Pitch falls from 3 to 2 over the run.
				if(cd > 0.5f)
					_scale += scale * 0.5f * (1 - cd);
				else
					_scale += scale * 0.5f * cd;
				
				if(numbersRolling != null)
					numbersRolling.pitch = 2f + (1 - cd);
			}
		}
		
		char[] chars = t.ToCharArray();
		int len = chars.Length;
		Vector2 nextChar;
		// Right anchors treat boundaries.x as the right edge and draw from the last character
		// backwards.
		if(Anchor == TextAnchor.LowerRight || Anchor == TextAnchor.MiddleRight || Anchor == TextAnchor.UpperRight){
			// _x moves left before each glyph is drawn, so the last character ends at the original
			// boundaries.x.
			while(len > 0){
				len--;
				
				if(chars[len] == ','){
					nextChar = CharacterMap(10);
				}
				else{
					// Subtracting 48 turns a digit character into its table index; any other
					// character gives an index outside the table and throws.
					nextChar = CharacterMap(chars[len]-48);
				}
				
				_x -= (nextChar.y - 2) * _scale;
				
				// The group is one glyph wide and 40 scaled pixels tall, and the sheet is shifted
				// left by the glyph offset so only that glyph shows.
				GUI.BeginGroup(new Rect(_x, boundaries.y, nextChar.y * _scale, 40f * _scale));
				
				GUI.DrawTexture(new Rect(0 - nextChar.x * _scale, 0f, fontTexture.width * _scale, fontTexture.height * _scale), fontTexture);
				
				GUI.EndGroup();
			}
		}
		else{

			if(Anchor == TextAnchor.LowerCenter || Anchor == TextAnchor.MiddleCenter || Anchor == TextAnchor.UpperCenter){
				// Center anchors start half the measured width left of boundaries.x. Left anchors
				// start at boundaries.x itself.
				float pw = PixelWidth(t, _scale);
				_x -= pw/2;
			}
			for(int i = 0; i < len; i++){
				
				if(chars[i] == ','){
					nextChar = CharacterMap(10);
				}
				else{
					nextChar = CharacterMap(chars[i]-48);
				}
				
				GUI.BeginGroup(new Rect(_x, boundaries.y, nextChar.y * _scale, 40f * _scale));
				
				GUI.DrawTexture(new Rect(0 - nextChar.x * _scale, 0f, fontTexture.width * _scale, fontTexture.height * _scale), fontTexture);
				
				GUI.EndGroup();
				_x += (nextChar.y - 2) * _scale;
			}
		}
		


	}

	Vector2 CharacterMap(int charIndex){
		if(largeFont)
			return CharMap[charIndex];
		else
			return CharMapSmall[charIndex];

	}


	/// <summary>
	/// An empty textToMeasure falls back to text, and a customScale of 0 falls back to scale. Each
	/// character adds its width minus 2 scaled pixels, as drawing does, so a large-font "1,0" at
	/// scale 1 measures 13 + 12 + 21 = 46.
	/// </summary>
	public float PixelWidth(string textToMeasure = "", float customScale = 0){

		float val = 0f;
		float _scale = scale;

		char[] chars = text.ToCharArray();

		if(textToMeasure != string.Empty)
			chars = textToMeasure.ToCharArray();

		if(customScale != 0)
			_scale = customScale;

		Vector2 nextChar;
		int textLen = chars.Length;
		for(int i = 0; i < textLen; i++){
			
			if(chars[i] == ','){
				nextChar = CharacterMap(10);
			}
			else{
				nextChar = CharacterMap(chars[i]-48);
			}
			
			val += (nextChar.y - 2) * _scale;
		}

		return val;
	}

}
