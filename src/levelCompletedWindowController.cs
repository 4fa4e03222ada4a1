/*
 * Drives the end-of-level and pause screens. The failure and success methods show the matching
 * window over the hidden in-game menu. The success method picks a bonus message and reward slot
 * from LevelGenerator.levelId. The click handlers load scenes by name and reset Time.timeScale
 * where pausing could leave it at zero. OnClickPause toggles the timeScale, the menu objects and
 * the three tutorials together. Every screen enables the object tagged AdvertContainer.
 */
using UnityEngine;

public class LevelCompletedWindowController : MonoBehaviour
{
    /// <summary>
    /// Toggled only by OnClickPause, and scene loads reset it.
    /// </summary>
    bool paused = false;
    public UILabel bonusInfoLabel;
	public UISprite railSlot;
	public UISprite fireSlot;
    public UISprite dynamiteSlot;
    public UISprite railSpawnerSpeedSlot;

    public GameObject successWindow;
    public GameObject failureWindow;
    public GameObject successContainer;
    public GameObject successButtonPlay;
    public GameObject levelSuccessfullyCompleted;
	public GameObject inGameMenu;
	public GameObject loading;
	public GameObject homeButton;
	public GameObject levelsWindow;
	public GameObject speedUpButton;
	public GameObject menuTitle;
	public GameObject audioButton;

	public Tutorial m_basicTutorial;
	public Tutorial m_fireTutorial;
	public Tutorial m_dynamiteTutorial;

    public void ActivateFailureWindow()
    {
        gameObject.SetActive(true);
		inGameMenu.SetActive (false);
        successWindow.SetActive(false);
        failureWindow.SetActive(true);
	
		// The advert object is looked up by tag on every call and must exist, or the GetComponent
		// calls fail.
		GameObject advertContainer = GameObject.FindGameObjectWithTag ("AdvertContainer");
		advertContainer.GetComponent<UITexture> ().enabled = true;
		advertContainer.GetComponent<UIButton> ().enabled = true;
	}

	public void DeactivateHomeButton () {
		homeButton.SetActive (false);
		speedUpButton.SetActive (false);
	}

    public void ActivateSuccessWindows()
    {
        int levelId = LevelGenerator.levelId;

        gameObject.SetActive(true);
		inGameMenu.SetActive (false);
        failureWindow.SetActive(false);
        successWindow.SetActive(true);

		// Every slot and its first child are hidden first, so only the reward for this level
		// shows.
		railSlot.gameObject.SetActive (false);
		fireSlot.gameObject.SetActive (false);
		fireSlot.transform.GetChild (0).gameObject.SetActive (false);
        dynamiteSlot.gameObject.SetActive(false);
		dynamiteSlot.transform.GetChild (0).gameObject.SetActive (false);
        railSpawnerSpeedSlot.gameObject.SetActive(false);

        string bonusText = string.Empty;

        // Ids outside 1 to 20 leave the message empty and show no slot.
        switch (levelId)
        {
        case 1:
            bonusText = "You have unlocked the third rail slot!";
            // One railSlot object serves every rail reward, so each case sets its sprite before
            // showing it.
            railSlot.spriteName = "left-right-23";
			railSlot.gameObject.SetActive (true);
            break;

            case 2:
                bonusText = "You have unlocked the extra long rail piece!";
                railSlot.spriteName = "straight-15";
			railSlot.gameObject.SetActive (true);
                break;

            case 3:
                bonusText = "You have unlocked the rail seperation piece!";
                railSlot.spriteName = "combo-right-left-33";
			railSlot.gameObject.SetActive (true);
                break;

            case 4:
                bonusText = "You have discovered fire!\nYou can use this once to remove a tree.";		
			fireSlot.gameObject.SetActive (true);			
                break;

            case 5:
                bonusText = "You have unlocked the fourth rail slot!";
			railSlot.spriteName = "left-right-23";
			railSlot.gameObject.SetActive (true);
                break;

            case 6:
                bonusText = "You have unlocked the quarter rail piece!";
			railSlot.spriteName = "quarter-bottom-right";
			railSlot.gameObject.SetActive (true);
                break;

            case 7:
                bonusText = "Boom goes the dynamite!\nYou get 1 stick of dynamite to remove a rock.";
				dynamiteSlot.gameObject.SetActive(true);
                break;

            case 8:
                bonusText = "Rail pieces will respawn faster!";
                railSpawnerSpeedSlot.gameObject.SetActive(true);
                break;

            case 9:
                bonusText = "Let it burn!\nYou now get to light three fires!";
                fireSlot.gameObject.SetActive(true);
                break;

            case 10:
                bonusText = "BOOOOM!\nYou now get three sticks of Dynamite.";
                dynamiteSlot.gameObject.SetActive(true);
                break;

			case 11:
				bonusText = "Fire weapons generation speed increased.";
				fireSlot.gameObject.SetActive(true);    
				// The fire slot's first child is shown only for the speed rewards at ids 11 and
				// 16; the dynamite slot's is shown only at ids 12 and 17.
				fireSlot.transform.GetChild(0).gameObject.SetActive(true);    
				break;

			case 12:
				bonusText = "Dynamite respawn rate is now faster!";
				dynamiteSlot.gameObject.SetActive(true);    
				dynamiteSlot.transform.GetChild(0).gameObject.SetActive(true);    
				break;

			case 13:
				bonusText = "Rail pieces now respawn even faster than before!";
				railSpawnerSpeedSlot.gameObject.SetActive(true);    
				break;

			case 14:
				bonusText = "Burn it all down, you now can light 5 fires!";
				fireSlot.gameObject.SetActive(true);    				
				break;

			case 15:
				bonusText = "DY-NOOOOOO-MITE! You now get 5 sticks of it.";
				dynamiteSlot.gameObject.SetActive(true); 
				break;

			case 16:
				bonusText = "You can now light those matches faster!";
				fireSlot.gameObject.SetActive(true);    	
				fireSlot.transform.GetChild(0).gameObject.SetActive(true);    
				break;

			case 17:
				bonusText = "Dynamite regeneration rate has been increased!";
				dynamiteSlot.gameObject.SetActive(true);   
				dynamiteSlot.transform.GetChild(0).gameObject.SetActive(true);    
				break;
        
            case 18:
                bonusText = "UNLIMITED FIRE!";
                fireSlot.gameObject.SetActive(true);
                break;

            case 19:
                bonusText = "UNLIMITED DYNAMITE!";
                dynamiteSlot.gameObject.SetActive(true);
                break;

			case 20:
				// At id 20 there is no reward, so the success container and title are hidden and
				// only the closing text remains.
				successContainer.SetActive(false);
				levelSuccessfullyCompleted.SetActive(false);
                bonusText = "You have finished the game!\n\n If you want more then keep a look out for updates and new releases of Rail Pioneer!\n \nThank you!";
                break;
        }

        bonusInfoLabel.text = bonusText;
		
        gameObject.SetActive(true);
		
		GameObject advertContainer = GameObject.FindGameObjectWithTag ("AdvertContainer");
		advertContainer.GetComponent<UITexture> ().enabled = true;
		advertContainer.GetComponent<UIButton> ().enabled = true;
    }

    public void OnClickLevelSelect()
    {
		Application.LoadLevel ("MainMenu");
        // As with a retry, a level select from pause would otherwise leave the menu frozen.
        Time.timeScale = 1f;
    }

    public void OnClickRetry()
    {
		// The loading screen is shown before the scene load, which replaces this scene.
		loading.SetActive (true);
		Application.LoadLevel ("RandomlyGeneratedLevel");
        // A retry from pause would otherwise start the new level frozen at time scale zero.
        Time.timeScale = 1f;
		AdmobAd.Instance ().ShowInterstitialAd ();
    }

    public void OnClickNext()
    {
        // After the last level (id 19) the id is 20, which returns to the main menu instead of loading another level.
        if (LevelGenerator.levelId == 20)
        {
			Application.LoadLevel ("MainMenu");
            return;
        }

		// Next and retry load the same scene by name.
		Application.LoadLevel ("RandomlyGeneratedLevel");
		AdmobAd.Instance ().ShowInterstitialAd ();
    }

    public void OnClickPause()
	{
		paused = !paused;

		// Time scale zero stops everything driven by Time.deltaTime, such as the carriages, and
		// the WaitForSeconds cooldowns.
		Time.timeScale = (paused) ? 0 : 1;

		// The home button shows the action a press would take: play while paused, pause otherwise.
		homeButton.GetComponent<UISprite> ().spriteName = (paused) ? "button-play" : "pause";

		inGameMenu.SetActive (!paused);

		levelsWindow.SetActive (paused);
		speedUpButton.SetActive (!paused);
		// Each tutorial is toggled on every pause and resume, so the calls stay in step with
		// paused.
		m_basicTutorial.Toggle();
		m_fireTutorial.Toggle();
		m_dynamiteTutorial.Toggle();

		// menuTitle is optional and may be null.
		if (menuTitle != null) { 
			menuTitle.SetActive (paused);
		}

		audioButton.SetActive(paused);

		GameObject advertContainer = GameObject.FindGameObjectWithTag ("AdvertContainer");
		// The advert is shown only while paused.
		advertContainer.GetComponent<UITexture> ().enabled = paused;
		advertContainer.GetComponent<UIButton> ().enabled = paused;
	}
}
