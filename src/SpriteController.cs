/*
 * Drives a fire or dynamite cursor sprite. While active, it faces the camera and follows the mouse
 * over the plane taken from FireDynamiteController. On release above the bottom fifth of the
 * screen, it tries the obstacles its collider overlaps, then the nearest suitable obstacle, and
 * deactivates. InstantiateValues must run first, because Update and SetTypeAndSpriteName use the
 * camera, plane and controller it stores.
 */
using UnityEngine;

public class SpriteController : MonoBehaviour 
{
	private SpriteRenderer spriteRend;
	private FireDynamiteController fireDynamiteCntr;
	
	private Plane plane;
	private int layerPickup;
	private Camera cam;
	
	private FireDynamiteController.buttonType myType;
	
	#region Start & Update
	
	void Awake()
	{
		spriteRend = transform.GetChild(0).GetComponent<SpriteRenderer>();
		layerPickup = LayerMask.NameToLayer("Obstacles");
	}
	
	public void InstantiateValues(FireDynamiteController cntr)
	{
		fireDynamiteCntr = cntr;
		plane = fireDynamiteCntr.plane;
		cam = cntr.cam;
	}
	 
	void Update () 
	{
		if(!active)
			return;
		 
		if(cam)
		{
			transform.LookAt(cam.transform);
		}
		
		float rayDistance;
		Ray rayObj = cam.ScreenPointToRay (Input.mousePosition);
		// A release in the bottom fifth of the screen is ignored, and the sprite keeps following
		// the mouse.
		if(Input.GetMouseButtonUp(0))
		{
			if(Input.mousePosition.y/Screen.height > 0.2f)
			{
				Collider myCollider = collider;
				foreach (Obstacle otherObstacle in ObstaclesController.obstacles)
				{
					if(!otherObstacle || !otherObstacle.collider)
						continue;
				 	if(myCollider.bounds.Intersects(otherObstacle.collider.bounds))
					{
						// The first overlapped obstacle that DestroyObstacle reports as destroyed
						// ends the action; obstacles that refuse fall through to the
						// nearest-obstacle search.
						if(otherObstacle.DestroyObstacle(myType, transform.position))
						{
							gameObject.SetActive(false);
							return;
						}
					}
				}
				FindClosestObstacleAndDestroy();
				return;
			}
		}
		if (plane.Raycast (rayObj, out rayDistance)) 
		{
			Vector3 pst = rayObj.GetPoint (rayDistance);
			pst.x += 0.5f;
			transform.position = pst;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Water is never targeted, fire skips fences and dynamite skips trees. Only obstacles under 3
	/// units away count, so closestIndex is used only after minDist has dropped below 3. The sprite
	/// deactivates whether or not anything was hit.
	/// </summary>
	void FindClosestObstacleAndDestroy()
	{
		float minDist = 3.0f;
		int closestIndex = 0;
		for(int i = 0;i < ObstaclesController.obstacles.Count;i ++)
		{
			if(ObstaclesController.obstacles[i].myType == Obstacle.obstacleType.water)
			{
				continue;
			}
			if(ObstaclesController.obstacles[i].myType == Obstacle.obstacleType.fence && myType == FireDynamiteController.buttonType.fire)
			{
				continue;
			}
			if(ObstaclesController.obstacles[i].myType == Obstacle.obstacleType.tree && myType == FireDynamiteController.buttonType.dynamite)
			{
				continue;
			}
			if(!ObstaclesController.obstacles[i])
				continue;
			
			float dist = Vector3.Distance(ObstaclesController.obstacles[i].transform.position, transform.position);
			if(dist < minDist)
			{
				minDist = dist;
				closestIndex = i;
			}
		}
		if(minDist < 3.0f)
		{
			ObstaclesController.obstacles[closestIndex].DestroyObstacle(myType, transform.position);
		}
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Types other than fire and dynamite keep the current sprite but still set myType.
	/// </summary>
	public void SetTypeAndSpriteName(FireDynamiteController.buttonType type)
	{
		myType = type;
		switch (type) 
		{
		case FireDynamiteController.buttonType.fire:
			spriteRend.sprite = fireDynamiteCntr.fireSprite;
			break;
		case FireDynamiteController.buttonType.dynamite:
			spriteRend.sprite = fireDynamiteCntr.dynamiteSprite;
			break;
		default:
			break;
		}
	}
}
