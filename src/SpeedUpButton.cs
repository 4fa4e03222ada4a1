/*
 * Speeds the train up only while the button is held, passing the pressed state to
 * IncMovementSpeed; Start resets the static flag each time it runs.
 */
using UnityEngine;

public class SpeedUpButton : MonoBehaviour 
{
	public TrainController trainCntr;
	
	private string activeName = "fast_forward_press";
	private string inactiveName = "fast_forward";
	public static bool speedupIsOn = false;
	
	void Start () 
	{
		speedupIsOn = false;
 		GetComponent<UISprite>().spriteName = speedupIsOn ? activeName : inactiveName;
		trainCntr.IncMovementSpeed(speedupIsOn);
	}
	
	private void OnPress(bool isDown)
	{
		speedupIsOn = isDown;
		GetComponent<UISprite>().spriteName = speedupIsOn ? activeName : inactiveName;
		trainCntr.IncMovementSpeed(speedupIsOn);
	}
}
