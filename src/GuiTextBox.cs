/*
 * A single-line text field drawn over a three-part frame. Its text is wiped the first time it
 * gains focus, and its colour switches between orange and blue as focus changes. Edits go into
 * text and fire Validate, and pressing Enter fires Confirm.
 */
using UnityEngine;
using System;

public class GuiTextBox : GuiElement {

	private Texture2D _textFieldLeft;
	private Texture2D _textFieldCenter;
	private Texture2D _textFieldRight;
	private bool isTextureLoaded;
	private static Font font;
	public string text;
	public string control_name;
	GUIStyle style;
	public Action Validate;
	public Action Confirm;
	int confirmedFrame = -1;
	private bool isTextErased;
	private bool isControlOnFocus;
	private bool isActiveStateTextureLoaded;

	/// <summary>
	/// SetFrameTexture sets boundaries.height to the left texture's height, so the frame decides
	/// the height.
	/// </summary>
	public GuiTextBox(Texture2D tLeft, Texture2D tCenter, Texture2D tRight){

		Initialize(tLeft, tCenter, tRight);
		
		style = new GUIStyle();
		
		style.font = GuiLabel.FontMedium;
		style.fontSize = 10;
		style.normal.textColor = Color.white;

		text = string.Empty;
		isTextErased = false;
		isControlOnFocus = false;
		isActiveStateTextureLoaded = false;
	}

	void Initialize(Texture2D tLeft, Texture2D tCenter, Texture2D tRight)
	{
		SetFrameTexture(tLeft, tCenter, tRight);
	}
	
	public override void DrawGuiElement () {

		if (!isTextureLoaded) {
			throw new Exception("FFFFFUUUUC");
		}
		
		// draw the frame
		GUI.DrawTexture(new Rect(boundaries.x, boundaries.y, _textFieldLeft.width, _textFieldLeft.height), _textFieldLeft);
		GUI.DrawTexture(new Rect(boundaries.x + boundaries.width - _textFieldRight.width, boundaries.y, _textFieldRight.width, _textFieldRight.height), _textFieldRight);
		// The left and right caps keep their own size, and the centre is stretched to fill the
		// width between them.
		GUI.DrawTexture(new Rect(boundaries.x + _textFieldLeft.width, boundaries.y, boundaries.width - _textFieldLeft.width - _textFieldRight.width, _textFieldCenter.height), _textFieldCenter);
		
		// The name set here is what GetNameOfFocusedControl reports below, so each box needs its
		// own control_name.
		GUI.SetNextControlName(control_name);
		string t =   GUI.TextField(new Rect (boundaries.x + 10, boundaries.y + 8, boundaries.width - 20, boundaries.height - 15), text, style);


		if(GUI.GetNameOfFocusedControl() == control_name)
		{
			// Only the first focus wipes the text; Clear does not reset isTextErased, so later
			// focus keeps the text. The wipe passes through the change check below and so also
			// fires Validate.
			if(!isTextErased)
			{
				t = string.Empty;
				isTextErased = true;
			}
			isControlOnFocus = true;
		}
		else
		{
			isControlOnFocus = false;
		}

		// isActiveStateTextureLoaded remembers which colour was last applied, so the colour is set
		// only when focus changes.
		if(isControlOnFocus != isActiveStateTextureLoaded)
		{
			if(isControlOnFocus)
			{
				isActiveStateTextureLoaded = true; 
				TextColor = GuiNewStyleBar.orangeColor;
			}
			else
			{
				isActiveStateTextureLoaded = false;
				TextColor = GuiNewStyleBar.blueColor;
			}
		}

		if(t != text){
			text = t;
			if(Validate != null)
				Validate();
		}

		// Enter fires Confirm whether or not this field has focus, once a frame however often the
		// GUI is drawn in it.
		if((Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) && confirmedFrame != Time.frameCount)
		{
			confirmedFrame = Time.frameCount;
			if(Confirm != null)
				Confirm();
		}

	}

	public void SetFrameTexture(Texture2D tLeft, Texture2D tCenter, Texture2D tRight)
	{
		_textFieldLeft = tLeft;
		_textFieldCenter = tCenter;
		_textFieldRight = tRight;
		boundaries.height = _textFieldLeft.height;
		isTextureLoaded = true;
	}

	public void Clear()
	{
		text = string.Empty;
	}

	public string EnteredText {
		get {
			return text;
		}
	}
	public int FontSize {
		get {
			return style.fontSize;
		}

		set {
			style.fontSize = value;
		}
	}

	public TextAnchor Alignment {
		get {
			return style.alignment;
		}
		set {
			style.alignment = value;
		}
	}

	public Color TextColor {
		set {
			style.normal.textColor = value;
		}
	}
}
