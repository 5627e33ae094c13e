/*
 * Moves a GUI element toward a destination by a fixed step on each UpdateItem call, expected once
 * per fixed timestep. The constructor derives that step so the distance is covered in the given
 * time, and disables an enabled button if asked. UpdateItem first waits out the delay, then moves
 * the element; on arrival or timeout it snaps to the destination, runs the callback and re-enables
 * the button before setting isFinished.
 */
using System;
using UnityEngine;

public class MovingItem
{
	public GuiElement element;
	private Vector2 destinationCoordinates;
	private float time;
	private Action callback;
	private float moveStep;
	private float delay;
	public bool isFinished = false;
	
	private bool removeAtEnd;
	private bool disableClickWhileMove;

	public MovingItem(Vector2 destination, GuiElement element, float time, float delay, Action callback, bool removeOnEnd, bool disableClickWhileMove)
	{
		this.destinationCoordinates = destination;
		this.element = element;
		this.time = time;
		this.callback = callback;
		this.delay = delay;
		// Step is distance × fixedDeltaTime / time: 100 units, 0.02 s ticks and 0.5 s give 4 units
		// per tick, arriving after 25 ticks.
		this.moveStep = Vector2.Distance(element.boundaries.position, destination) * Time.fixedDeltaTime / time;
		this.removeAtEnd = removeOnEnd;
		this.disableClickWhileMove = disableClickWhileMove;

		if (disableClickWhileMove && element is GuiButton)
		{
			GuiButton button = element as GuiButton;
			if(button.isEnabled) button.isEnabled = false;
			// A button that was already disabled stays disabled at the end of the move.
			else this.disableClickWhileMove = false;
		}
	}

	public void UpdateItem()
	{
		// Later calls do nothing, so the finishing work runs once.
		if (isFinished) return;

		if (delay > 0)
		{
			// The tick that runs the delay down to zero or below still does not move the element.
			delay-=Time.fixedDeltaTime;
			return;
		}
		// Elements with a scale effect, except these two special types, move initialBoundaries
		// instead of boundaries.
		if ((element.gui_EffectScaleDown || element.gui_EffectScaleUp) && !(element is GuiSpecialLabel) && !(element is GuiSpecialNumbers))
		{
			element.initialBoundaries.position = Vector2.MoveTowards(element.initialBoundaries.position, destinationCoordinates, moveStep);
		}
		else
		{
			element.boundaries.position = Vector2.MoveTowards(element.boundaries.position, destinationCoordinates, moveStep);
		}
		
		time-=Time.fixedDeltaTime;

		// Scaling elements move initialBoundaries instead, so the timer running out is what
		// finishes them; boundaries is then snapped to the destination.
		if (element.boundaries.position == destinationCoordinates || time <= 0)
		{
			element.boundaries.position = destinationCoordinates;
			if (removeAtEnd) element.removeDelay = -1;

			if (callback != null)
			{
				callback();
				callback = null;
			}
			if (disableClickWhileMove && element is GuiButton)
			{
				(element as GuiButton).isEnabled = true;
			}
			isFinished = true;
		}
	}
}
