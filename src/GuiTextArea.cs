/*
 * A word-wrapping multi-line text field with a one-pixel border, which copies edits into text and
 * calls Validate only when the content changes.
 */
using UnityEngine;
using System;

public class GuiTextArea : GuiElement {

	private Texture2D _LeftLine;
	private Texture2D _BottomLine;
	private Texture2D _TopLine;
	private Texture2D _RightLine;
	private static Font font;
	public string text;
	GUIStyle style;
	private bool isTextureLoaded;
	public Action Validate;

	public GuiTextArea(){

		// FontSize, Alignment and TextColor all change this one style, which starts at size 10 in
		// white with word wrap.
		style = new GUIStyle();
		style.font = GuiLabel.FontMedium;
		style.fontSize = 10;
		style.normal.textColor = Color.white;
		style.wordWrap = true;
		text = string.Empty;
		
	}

	/// <summary>
	/// Makes one-pixel textures of a single colour that are stretched into border lines; runs on
	/// the first draw, not in the constructor.
	/// </summary>
	void Initialize()
	{
		Color c = new Color(95f/255f, 163f/255f, 209f/255f);
		_LeftLine = new Texture2D(1, 1);
		_LeftLine.SetPixel(0, 0, c);
		_LeftLine.Apply();
		_BottomLine = new Texture2D(1, 1);
		_BottomLine.SetPixel(0, 0, c);
		_BottomLine.Apply();
		_RightLine = new Texture2D(1, 1);
		_RightLine.SetPixel(0, 0, c);
		_RightLine.Apply();
		_TopLine = new Texture2D(1, 1);
		_TopLine.SetPixel(0, 0, c);		
		_TopLine.Apply();
		
		isTextureLoaded = true;
	}

	public override void DrawGuiElement () {

		if (!isTextureLoaded)
		{
			Initialize();
		}
		
		// draw the border
		GUI.DrawTexture(new Rect(boundaries.x, boundaries.y, 1, boundaries.height), _LeftLine);
		GUI.DrawTexture(new Rect(boundaries.xMax, boundaries.y, 1, boundaries.height), _RightLine);
		GUI.DrawTexture(new Rect(boundaries.x, boundaries.y, boundaries.width, 1), _TopLine);
		GUI.DrawTexture(new Rect(boundaries.x, boundaries.yMax, boundaries.width, 1), _TopLine);
		
		// The editable area is inset 5 pixels on each side, inside the border.
		string t =   GUI.TextArea(new Rect (boundaries.x + 5, boundaries.y + 5, boundaries.width - 10, boundaries.height - 10), text, style);
		if(t != text){
			text = t;
			if(Validate != null)
				Validate();
		}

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
