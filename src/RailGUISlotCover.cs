/*
 * Empties a filled UI sprite over a given time, then tells whichever caller started it:
 * RailCreateButton.SetNewType if one was stored, otherwise FireAndDynamiteButton.ResetAfterEnable.
 */
using UnityEngine;

public class RailGUISlotCover : MonoBehaviour 
{
	UISprite sprite;
	bool uncover = false;
	float coverStartTime;
	float timeToCover;
	RailCreateButton caller;
	FireAndDynamiteButton fireDynamiteCaller;
	
	void Start () 
	{
		sprite = GetComponent<UISprite>();
	}
	
	public void Uncover(float time, RailCreateButton _caller)
	{
		Uncover(time);
		caller = _caller;
	}
	
	public void Uncover(float time, FireAndDynamiteButton _caller)
	{
		Uncover(time);
		fireDynamiteCaller = _caller;
	}
	
	public void Uncover(float time)
	{
		timeToCover = time;
		coverStartTime = Time.time;
		sprite.fillAmount = 1;
		uncover = true;
	}
	
	public void SetCovered(float fill)
	{
		sprite.fillAmount = fill;
	}
	
	void Update () 
	{
		if(uncover)
		{
			// The fill falls linearly; for example, with time 4 and 1 second elapsed it is 0.75.
			sprite.fillAmount = 1-(Time.time-coverStartTime)/timeToCover;
			if(sprite.fillAmount <= 0)
			{
				uncover = false;
				if(caller)
				{
					caller.SetNewType();
				}
				else
				{
					fireDynamiteCaller.ResetAfterEnable();
				}
			}
		}
	}
}
