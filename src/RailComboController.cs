/*
 * Manages the two direction arrows of a switchable rail part. It decides whether the arrows appear
 * after the part is dropped, shows or hides them on hover, and when a choice is made tells
 * RailPartController which way to use and colors the chosen arrow green. Arrow state lives at two
 * levels: SetDropped sets the arrows' GameObjects active, while hover and EnableArrows toggle
 * their SpriteRenderers. Until a way is picked, notSet keeps them from being hidden.
 */
using UnityEngine;

public class RailComboController : MonoBehaviour {

	public SpriteRenderer arrow, arrowAlternative;
	RailPartController railPartController;
	bool arrowsActive = false;
	public bool notSet = true;

	// Use this for initialization
	void Start () {
		railPartController = GetComponent<RailPartController>();
		// Primary starts as the highlighted way before any choice.
		SetArrowActive(true);
	}

	public void SetDropped(bool dropped)
	{
		Vector3 currentTrainPosition = railPartController.railCreator.train.transform.position;
		// Compares the spans of root pairs 0–2 and 1–3, then checks whether the train lies
		// farthest from the start of the shorter pair. For example, distanceA 2 < distanceB 3,
		// with the train 5 from root 0 but 4 and 3 from roots 1 and 3, hides both arrows and
		// returns.
		float distanceA = Vector3.Distance(railPartController.railPartRoots[0].position, railPartController.railPartRoots[2].position);
		float distanceB = Vector3.Distance(railPartController.railPartRoots[1].position, railPartController.railPartRoots[3].position);
		float distanceA1 = Vector3.Distance(currentTrainPosition, railPartController.railPartRoots[0].position);
		float distanceB1 = Vector3.Distance(currentTrainPosition, railPartController.railPartRoots[1].position);
		float distanceA2 = Vector3.Distance(currentTrainPosition, railPartController.railPartRoots[2].position);
		float distanceB2 = Vector3.Distance(currentTrainPosition, railPartController.railPartRoots[3].position);
		if(distanceA<distanceB)
		{
			if (distanceA1 > distanceB1 && distanceA1 > distanceB2) 
			{
				arrow.gameObject.SetActive(false);
				arrowAlternative.gameObject.SetActive(false);
				return;
			}
		}
		else {
			if (distanceB1 > distanceA1 && distanceB1 > distanceA2) {
				arrow.gameObject.SetActive(false);
				arrowAlternative.gameObject.SetActive(false);
				return;
			}
		}
		arrow.gameObject.SetActive(true);
		arrowAlternative.gameObject.SetActive(true);

		EnableArrows(dropped);
	}

	/// <summary>
	/// Arrows respond only after the part is dropped and before the train uses it.
	/// </summary>
	public bool ArrowsActive()
	{
		if(railPartController.isDropped && !railPartController.railPartIsUsed)
			return true;
		else
			return false;
	}



	public void SetUsePrimaryCheckpoints(bool primary)
	{
		// Cleared once a choice is made, which from then on lets EnableArrows(false) and
		// OnMouseExit hide the arrows.
		notSet = false;
		railPartController.UsePrimaryWay(primary);
		SetArrowActive(primary);
	}

	public void SetArrowActive(bool primaryActive)
	{
		if(primaryActive)
		{
			arrow.color = Color.green;
			arrowAlternative.color = Color.grey;
		}
		else {
			arrow.color = Color.grey;
			arrowAlternative.color = Color.green;
		}
	}
	void OnMouseEnter()
	{
		// arrowsActive keeps repeated enter events from running this again.
		if(!railPartController.isDropped || arrowsActive || railPartController.railPartIsUsed)
			return;
		arrow.enabled = true;
		arrowAlternative.enabled = true;
		arrowsActive = true;
	}
	
	public void EnableArrows(bool enable)
	{
		// Hiding is refused while no way is chosen, so the arrows stay visible until the player
		// picks one; showing always goes through.
		if(!enable && notSet)
			return;
		arrow.enabled = enable;
		arrowAlternative.enabled = enable;
		arrowsActive = enable;
	}

	void OnMouseExit()
	{
		if(!railPartController.isDropped || notSet)
			return;
		arrow.enabled = false;
		arrowAlternative.enabled = false;
		arrowsActive = false;
	}
}
