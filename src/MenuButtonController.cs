/*
 * Drives a level-select button. On Start it reads its level number from its own object name,
 * unlocks it only up to the saved levelId and recolors its label. On click it either opens the
 * all-levels panel or stores the level in LevelGenerator.levelId and loads the generated level
 * scene.
 */
using UnityEngine;



public class MenuButtonController : MonoBehaviour 
{

    public GameObject loading;
	public GameObject allLevels;
    private int lvl;
	public bool b_allLevels = false;
   private UILabel levelLabel;
    string activeName = "button-play";
    string inactiveName = "play-inactive-button"; 

	void Start () 
	{
        if (transform.childCount > 0)
        {
            levelLabel = transform.GetChild(0).GetComponent<UILabel>();
        }
        int lastLevel = PlayerPrefs.GetInt("levelId", 0);
        // Drops the first three characters of the object name and parses the rest, e.g. a name
        // like abc12 gives 12; int.Parse throws if the remainder is not an integer.
        lvl = int.Parse(name.Remove(0, 3));
        if (levelLabel)
        {
            SetButtonActive(lvl <= lastLevel);
        }

        // Locked levels lose their collider, so they receive no clicks.
        if (lvl > lastLevel)
        {
            collider.enabled = false;
        }
	}
    public void OnClick()
    {
		// When b_allLevels is set and any progress is saved, the click only opens allLevels and
		// nothing is loaded; with no progress it falls through to starting lvl.
		if (b_allLevels) {
			if (PlayerPrefs.GetInt ("levelId", 0) > 0) {
					allLevels.SetActive (true);
					return;
			} 
				
		}
        loading.SetActive(true);
        audio.Play();
        // Set before LoadLevel so the new scene's DistanceMeter and Tutorial read this level;
        // timeScale is static and persists across loads, so it is set back to 1 here.
        LevelGenerator.levelId = lvl;
        Time.timeScale = 1;
        AdmobAd.Instance().ShowInterstitialAd();
        Application.LoadLevel("RandomlyGeneratedLevel");
    }

    void SetButtonActive(bool active)
    {
        if (active)
        {
			levelLabel.color = new Color(251 / 255.0f, 225 / 255.0f, 20 / 255.0f, 255 / 255.0f);
			levelLabel.gradientTop = new Color(254 / 255.0f, 229 / 255.0f, 134 / 255.0f);
			levelLabel.gradientBottom = new Color(254 / 255.0f, 130 / 255.0f, 2 / 255.0f);
        }
        else
        {

			levelLabel.color = Color.white; 
			levelLabel.gradientTop = new Color(178 / 255.0f, 178 / 255.0f, 178 / 255.0f); 
			levelLabel.gradientBottom = Color.white; 
        }
    }
	 
}
