/*
 * Button for placing fire or dynamite. On a press it asks cntr to create a sprite and shows the
 * remaining count on the amount label. The counts are static, so every button of a type shares one
 * count, and Awake resets them to 1. Decrementing a count starts a cooldown in which cover is
 * uncovered over timeToCover seconds and the button stays locked. The static guiActive flag,
 * together with RailCreateButton.guiActive, lets only one press through at a time.
 */
using UnityEngine;
using System.Collections;

public class FireAndDynamiteButton : MonoBehaviour {
    /// <summary>
    /// Cooldown durations in seconds; each button copies the one for its type into timeToCover in
    /// Start.
    /// </summary>
    public static int fireSpawnerSpeed = 10;
    public static int dynamiteSpawnerSpeed = 10;

	public FireDynamiteController.buttonType type;
	public FireDynamiteController cntr;
	private bool canSwitch = true;
	public UILabel amount;

	private string spriteName;
	private UISprite sprite;

	public static int numOfFires = 1;
	public static int numOfDynamites = 1;
    private float timeToCover;
	public RailGUISlotCover cover;
	private bool waitActive = false;

	public static bool guiActive;

    void Awake()
    {
        numOfFires = 1;
        numOfDynamites = 1;
    }

	// Use this for initialization
	void Start () {
		sprite = GetComponent<UISprite> ();
        spriteName = sprite.spriteName;
        
		switch (type) {
		case FireDynamiteController.buttonType.fire:
            timeToCover = fireSpawnerSpeed;
            // Counts of 11 or more show an empty label instead of "Nx".
            amount.text = (numOfFires < 11) ? numOfFires + "x" : "";
			break;

		case FireDynamiteController.buttonType.dynamite:
            timeToCover = dynamiteSpawnerSpeed;
            amount.text = (numOfDynamites < 11) ? numOfDynamites + "x" : "";
			    break;
		}

        Debug.Log("timeToCover: " + timeToCover);
	}
	
	public void DecNumOfFires(){
		// Only counts below 10 are decremented and start a cooldown; a count of 10 or more stays
		// unchanged.
		if (numOfFires < 10) {
			numOfFires--;
			amount.text = numOfFires + "x";
			
			canSwitch = false;
			StartCoroutine(Wait());
		}
		
		// The button hides itself once its count reaches zero.
		if (numOfFires <= 0) {
			gameObject.SetActive(false);
		}
	}
	
	public void DecNumOfDynamites(){
		if (numOfDynamites < 10) {
			numOfDynamites --;
			amount.text = numOfDynamites + "x";
			
			canSwitch = false;
			StartCoroutine(Wait());
		}
		
		if (numOfDynamites <= 0) {
			gameObject.SetActive(false);
		}
	}
	
	void OnPress(bool isPressed){
        switch (type) {
		    case FireDynamiteController.buttonType.fire:
			    // A press with nothing left hides the button and still records the press state
			    // before leaving.
			    if (numOfFires <= 0) {               
				    gameObject.SetActive(false);				
                        guiActive = isPressed;
				    return;
			    }
			    break;

		    case FireDynamiteController.buttonType.dynamite:
			    if (numOfDynamites <= 0) {
				    gameObject.SetActive(false);				
                        guiActive = isPressed;
				    return;
			    }
			    break;
		}

        // The press is ignored while another fire, dynamite or rail button is held, or during the
        // cooldown.
        if (isPressed && !guiActive && !RailCreateButton.guiActive && canSwitch) {

            cntr.CreateSprite(type);

			switch (type) {
			case FireDynamiteController.buttonType.fire:
				if (numOfFires < 10) {
					amount.text = numOfFires + "x";
				}
				break;
				
			case FireDynamiteController.buttonType.dynamite:
				if (numOfDynamites < 10) {
					amount.text = numOfDynamites + "x";
				}
				break;
			}
        }

        // The state is stored even for ignored presses, so a release always clears guiActive.
        guiActive = isPressed;
	}

	/// <summary>
	/// Runs the cover animation for the cooldown, then unlocks the button and restores its original
	/// sprite.
	/// </summary>
	IEnumerator Wait () {
		cover.Uncover (timeToCover, this);
		waitActive = true;
		yield return new WaitForSeconds (timeToCover);
		canSwitch = true;
		sprite.spriteName = spriteName;
		waitActive = false;
	}

	public void ResetAfterEnable () {
		canSwitch = true;
		sprite.spriteName = spriteName;
		waitActive = false;
	}

	/// <summary>
	/// OnEnable runs before Start on the first activation, when spriteName is still null. The reset
	/// also unlocks a button whose cooldown coroutine stopped because it was deactivated.
	/// </summary>
	void OnEnable () {
		if (spriteName != null) {
			ResetAfterEnable ();
		}
	}
}
