/*
 * Forwards mouse input on one arrow to its RailComboController, only while the controller reports
 * the part dropped and unused: a click picks this arrow's way, enter shows both arrows and exit
 * asks to hide them.
 */
using UnityEngine;

public class RailComboArrow : MonoBehaviour 
{
	public RailComboController controller;
	public bool isPrimary = true;
	void OnMouseDown()
	{
		if(!controller.ArrowsActive())
			return;
		controller.SetUsePrimaryCheckpoints(isPrimary);
	}
	
	void OnMouseEnter()
	{
		if(!controller.ArrowsActive())
			return;
		controller.EnableArrows(true);
	}
	
	void OnMouseExit()
	{
		if(!controller.ArrowsActive())
			return;
		controller.EnableArrows(false);
	}
}
