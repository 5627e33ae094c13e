using UnityEngine;

/// <summary>
/// Base of the immediate-mode GUI elements: the drawn rectangle, visibility and the state of the
/// scale-in and scale-out effect.
/// </summary>
public class GuiElement
{
	public Rect boundaries;
	public Rect initialBoundaries;
	public bool isHidden;
	public bool skipGuiEffects;
	public bool gui_EffectScaleUp;
	public bool gui_EffectScaleDown;
	public float gui_EffectScaleDelay;
	public float gui_EffectTimeLeft;
	public float gui_EffectScaleAnimationTime = 0.3f;
	/// <summary>
	/// -1 asks the owning window to remove the element.
	/// </summary>
	public float removeDelay;

	public GuiElement() {}

	/// <summary>
	/// GUI coordinates start at the top left; the mouse's at the bottom left.
	/// </summary>
	public bool IsMouseOver {
		get { return boundaries.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)); }
	}

	public virtual void DrawGuiElement() {}

	public virtual void DrawGuiElementEffects() {}

	public virtual void StartScaleEffect(int effectType) {}
}

public class GuiButton : GuiElement
{
	public bool isEnabled = true;
}

public class GuiWindow
{
	public System.Collections.Generic.List<GuiElement> Elements = new System.Collections.Generic.List<GuiElement>();

	public void RemoveGuiElement(GuiElement element)
	{
		Elements.Remove(element);
	}
}

public class GuiLabel : GuiElement
{
	public static Font FontMedium = (Font)Resources.Load("Fonts/FontMedium", typeof(Font));
}

public class GuiNewStyleBar : GuiElement
{
	public static Color orangeColor = StaticData.DefaultColorsNew[GameColor.Orange];
	public static Color blueColor = StaticData.DefaultColorsNew[GameColor.Blue];
}
