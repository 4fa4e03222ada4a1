/*
 * Toggles all game audio on click by pausing AudioListener and swapping the sprite; Start shows
 * the static on/off state.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour 
{
	private string activeName = "sound_on";
	private string inactiveName = "sound_off";
	public static bool soundIsOn = true;
	
	void Start () 
	{
 		GetComponent<UISprite>().spriteName = soundIsOn ? activeName : inactiveName;
	}
	
	private void OnClick()
	{
		soundIsOn = !soundIsOn;
		GetComponent<UISprite>().spriteName = soundIsOn ? activeName : inactiveName;
		AudioListener.pause = !soundIsOn;
	}
}
