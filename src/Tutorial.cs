/*
 * Shows a tutorial overlay only on the matching level and holds the locomotive still until the
 * player clicks it away. Awake sets visibility from saved progress and LevelGenerator.levelId.
 * Update keeps the speed at zero each frame until then, and OnClick sets it to 0.5 and hides the
 * overlay for good; RailCreateButton calls OnClick on presses.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public enum TutorialType {None, Basic, Fire, Dynamite};
	[SerializeField]
	private TutorialType m_tutorialType;
	private bool m_understood;
	private bool m_wasActive;

	[SerializeField]
	private TrainController m_locomotive;

	void Awake () 
	{
		m_understood = false;

		if(m_tutorialType == TutorialType.Basic)
		{
			// Basic shows only while saved progress is 0; Fire and Dynamite need both saved
			// progress and the current level to be 4 or 7 respectively. None keeps the object's
			// scene state.
			gameObject.SetActive(PlayerPrefs.GetInt ("levelId", 0) == 0);
		}
		else if(m_tutorialType == TutorialType.Fire)
		{
			gameObject.SetActive(PlayerPrefs.GetInt ("levelId", 0) == 4 && LevelGenerator.levelId == 4);
		}
		else if(m_tutorialType == TutorialType.Dynamite)
		{
			gameObject.SetActive(PlayerPrefs.GetInt ("levelId", 0) == 7 && LevelGenerator.levelId == 7);
		}
		
		m_wasActive = gameObject.activeSelf;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!m_understood)
		{
			// Runs only while this object is active, since Update stops once it is deactivated.
			m_locomotive.movementSpeed = 0.0f;
		}
	}

	public void Toggle()
	{
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
		else
		{
			// Reopens only an overlay that started shown and was not dismissed by OnClick.
			if (m_wasActive)
			{
				gameObject.SetActive(true);
			}
		}
	}

	public void OnClick()
	{
		m_understood = true;
		m_locomotive.movementSpeed = 0.5f;
		gameObject.SetActive (false);
		m_wasActive = false;
	}
}
