/*
 * Works as a rail slot: it shows a randomly chosen rail type, and pressing it asks RailCreator to
 * spawn that rail, blanks the slot and starts a timed refill. The static guiActive flag is shared
 * by all slots, so while one is held, a press on another is ignored. Wait uncovers the slot's
 * cover over railSpawnerSpeed seconds, then SetNewType picks the next rail and makes the slot
 * usable again; waitActive keeps only one Wait running. Press events that are not rejected also
 * reach any Tutorial found in the scene.
 */
using UnityEngine;
using System.Collections;

public class RailCreateButton : MonoBehaviour {
	public RailCreator railCreator;
	public RailCreator.railType type;
	/// <summary>
	/// Static, so every slot waits the same time to refill; the default is 3 seconds.
	/// </summary>
	public static float railSpawnerSpeed = 3f;
	/// <summary>
	/// Static count of rail types a slot may offer, taken from the start of the railType enum in
	/// declaration order.
	/// </summary>
	public static int availableRails;
	Tutorial m_activeTutorial;
	public static bool guiActive = false;
	bool waitActive = false;
	public RailGUISlotCover cover;
	bool canSwitch = true;
		
	private static T GetRandomEnum<T>() {
	    System.Array values = System.Enum.GetValues(typeof(T));
	    // Random.Range with ints excludes the upper bound, so the result is one of the first
	    // availableRails enum values; e.g. availableRails 3 picks index 0, 1 or 2.
	    return (T)values.GetValue(Random.Range(0,availableRails));
	}

	void Start()
	{
		SetNewType();

		GameObject tutorialObject = GameObject.FindGameObjectWithTag("Tutorial"); 

		if (tutorialObject != null)
		{
			m_activeTutorial = tutorialObject.GetComponent<Tutorial>();
		}
	}

	public void SetNewType()
	{
		type = GetRandomEnum<RailCreator.railType>();
		string typeName = string.Empty;
		// Sprite names are mapped one by one and do not follow the enum names, e.g.
		// railQuarter2x2_BottomRight shows quarter-bottom-left and the combos without _Inverted
		// show the -inv sprites; a type not listed here leaves an empty sprite name.
		switch (type) {
			case RailCreator.railType.railComboRightLeft2x3: 
				typeName = "combo-right-left-23-inv"; break;
			case RailCreator.railType.railComboRightLeft3x3: 
				typeName = "combo-right-left-33-inv"; break;
			case RailCreator.railType.railQuarter2x2_BottomRight: 
				typeName = "quarter-bottom-left"; break;
			case RailCreator.railType.railRightLeft2x3: 
				typeName = "right-left-23"; break;
			case RailCreator.railType.railRightLeft3x3: 
				typeName = "right-left-33"; break;
			case RailCreator.railType.railStraight1x2: 
				typeName = "straight-12"; break;
			case RailCreator.railType.railStraight1x3: 
				typeName = "straight-13"; break;
			case RailCreator.railType.railStraight1x5: 
				typeName = "straight-15"; break;
			case RailCreator.railType.railLeftRight2x3: 
				typeName = "left-right-23"; break;
			case RailCreator.railType.railLeftRight3x3: 
				typeName = "left-right-33"; break;
			case RailCreator.railType.railQuarter2x2_BottomLeft: 
				typeName = "quarter-top-left"; break;
			case RailCreator.railType.railQuarter2x2_TopRight: 
				typeName = "quarter-bottom-right"; break;
			case RailCreator.railType.railQuarter2x2_TopLeft: 
				typeName = "quarter-top-right"; break;
			case RailCreator.railType.railComboLeftRight2x3: 
				typeName = "combo-left-right-23-inv"; break;
			case RailCreator.railType.railComboLeftRight3x3: 
				typeName = "combo-left-right-33-inv"; break;
			case RailCreator.railType.railComboRightLeft2x3_Inverted: 
				typeName = "combo-right-left-23"; break;
			case RailCreator.railType.railComboRightLeft3x3_Inverted: 
				typeName = "combo-right-left-33"; break;
			case RailCreator.railType.railComboLeftRight2x3_Inverted: 
				typeName = "combo-left-right-23"; break;
			case RailCreator.railType.railComboLeftRight3x3_Inverted: 
				typeName = "combo-left-right-33"; break;
			case RailCreator.railType.railComboQuarterBottomRight2x2: 
				typeName = "combo-quarter-bottom-left"; break;
			case RailCreator.railType.railComboQuarterBottomLeft2x2:
				typeName = "combo-quarter-top-left"; break;
			case RailCreator.railType.railComboQuarterTopRight2x2:
				typeName = "combo-quarter-bottom-right"; break;
			case RailCreator.railType.railComboQuarterTopLeft2x2:
				typeName = "combo-quarter-top-right"; break;
		}
		GetComponent<UISprite> ().spriteName = typeName;
		GetComponent<UISprite> ().color = Color.white;
		// Resetting both flags here makes the slot pressable again, whether the refill comes from
		// Wait or from another caller.
		waitActive = false;
		canSwitch = true;		
	}

	void OnPress (bool isPressed)
	{
		if(isPressed && !guiActive)
		{
			// While RailCreator still holds a current rail, the press is dropped by returning,
			// which also skips updating guiActive and notifying the tutorial.
			if(railCreator.currentRailCntr)
				return;
			else 
			{
				// canSwitch lets a slot spawn at most one rail per refill; it turns true again
				// only in Wait or SetNewType.
				if(canSwitch)
				{
					railCreator.CreateRail(type);
					GetComponent<UISprite> ().spriteName = "white";
					GetComponent<UISprite>().color = new Color(229/255f, 202/255f, 133/255f, 255/255f);
					canSwitch = false;
				}
				if(!waitActive)
					StartCoroutine (Wait());
			}
		}
		// Also runs on release, so guiActive is cleared when a slot is released.
		guiActive = isPressed;

		if(m_activeTutorial != null)
		{
			m_activeTutorial.OnClick();
		}
	}

	void OnEnable()
	{
		if(GetComponent<UISprite>().spriteName=="white")
		{
			
		}
	}

	IEnumerator Wait () {
		cover.Uncover(railSpawnerSpeed, this);
		waitActive = true;
		yield return new WaitForSeconds (railSpawnerSpeed);
		canSwitch = true;
		SetNewType ();
		waitActive = false;
	}
}
