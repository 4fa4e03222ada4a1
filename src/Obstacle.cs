/*
 * Registers each obstacle in ObstaclesController's static list and removes it when a matching tool
 * clears it: dynamite clears stones and fire clears trees. DestroyObstacle takes the tool and a
 * position and uses the parent ObstaclesController for sound, tool counters and the shared
 * explosion. It then spawns the obstacle's own explosion at its first child and deactivates the
 * obstacle.
 */
using UnityEngine;
using System.Collections;

public class Obstacle : MonoBehaviour {
	public enum obstacleType{stone, tree, water, fence};
	public obstacleType myType;
	public ObstaclesController obstaclesCntr;
	public GameObject explosion;

	void Awake () {
		// Added in Awake, which runs before any Start, so the list is complete when other scripts
		// start.
		ObstaclesController.obstacles.Add(this);
	}
	
	void Start () 
	{
		// Requires the parent to carry an ObstaclesController; DestroyObstacle uses it for audio,
		// button counters and explosions.
		obstaclesCntr = transform.parent.GetComponent<ObstaclesController>();
	}
	
	/// <summary>
	/// Returns false with no side effects for any other tool and obstacle pair, e.g. fire on a
	/// stone.
	/// </summary>
	public bool DestroyObstacle(FireDynamiteController.buttonType type, Vector3 pst)
	{
		if(type == FireDynamiteController.buttonType.dynamite && myType == obstacleType.stone)
		{
			obstaclesCntr.gameObject.audio.Play();
			obstaclesCntr.dynamiteBtn.DecNumOfDynamites();
			obstaclesCntr.CreateExplosion(pst);
			GameObject timerExplosion = Instantiate(explosion, transform.GetChild(0).position, Quaternion.identity) as GameObject;
			// Sorting order 11 is applied to the root and to each direct child that has a
			// renderer; deeper descendants keep their own order.
			timerExplosion.renderer.sortingOrder = 11;
			for(int i = 0; i<timerExplosion.transform.childCount; i++)
			{
				if(timerExplosion.transform.GetChild(i).renderer)
				{
					timerExplosion.transform.GetChild(i).renderer.sortingOrder = 11;
				}
			}
			gameObject.SetActive(false);
			ObstaclesController.obstacles.Remove(this);
			return true;
		}
		else if(type == FireDynamiteController.buttonType.fire && myType == obstacleType.tree)
		{
			obstaclesCntr.gameObject.audio.Play();
			obstaclesCntr.fireBtn.DecNumOfFires();
			GameObject timerExplosion = Instantiate(explosion) as GameObject;
			timerExplosion.renderer.sortingOrder = 11;
			for(int i = 0; i<timerExplosion.transform.childCount; i++)
			{
				if(timerExplosion.transform.GetChild(i).renderer)
				{
					timerExplosion.transform.GetChild(i).renderer.sortingOrder = 11;
				}
			}
			timerExplosion.transform.position = transform.GetChild(0).position;
			// The fire effect is raised one unit above the first child's position; this branch
			// creates no shared explosion.
			timerExplosion.transform.position+=new Vector3(0, 1, 0);
			gameObject.SetActive(false);
			ObstaclesController.obstacles.Remove(this);
			return true;
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// Deactivates and unregisters after the given delay, reaching the same end state that
	/// DestroyObstacle reaches at once.
	/// </summary>
	IEnumerator WaitAndEnd(float time)
	{
		yield return new WaitForSeconds(time);
		gameObject.SetActive(false);
		ObstaclesController.obstacles.Remove(this);
	}
}
