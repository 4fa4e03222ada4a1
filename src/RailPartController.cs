/*
 * Describes one placeable rail piece. Its checkpoint transforms form a path, and combo pieces have
 * an alternative path. The first and last checkpoint of each path are its roots, which other code
 * measures connection distances against. FindClosestRoot records the nearest root in minRootId,
 * Reset sets the starting checkpoint index from it, and FindNextPstToMove then steps through the
 * checkpoints from that end. While held, the piece tints its info sprites red or green by overlap
 * and bounds. Dragging a dropped, unused piece hands it back to RailCreator.
 */
using UnityEngine;
using System.Collections.Generic;

public class RailPartController : MonoBehaviour 
{
	public Transform[] railPartCheckpoints;
	public Transform[] railPartCheckpointsAlternative;
	public Collider[] colliders;
	public SpriteRenderer[] infoSprites;
	public List<Transform> railPartRoots = new List<Transform>();
	
	public bool isCombo = false;
	RailComboController comboCntr;
	
	private Camera cam;
	public Plane plane;
	
	private bool usePrimary = true;
	
	public int minRootId;
	private int checkpointId;
	
	public bool railPartIsUsed = false;
	public bool isDropped = false;
	public RailCreator railCreator;
	public Vector3 dragStartPst = Vector3.zero;
	private bool wasDrag = false;
	
	public Camera nguiCam;
	
	public bool colorIsRed = true;
	private bool infoSpritesActive = false;
	
	#region Unity Callbacks
	
	void Awake () 
	{
		// The roots are kept in a fixed order: 0 primary start, 1 primary end, 2 alternative
		// start, 3 alternative end. Reset and FindNextPstToMove switch on these indices.
		railPartRoots.Add(railPartCheckpoints[0]);
		railPartRoots.Add(railPartCheckpoints[railPartCheckpoints.Length-1]);
		if(railPartCheckpointsAlternative.Length > 0)
		{
			isCombo = true;
			comboCntr = GetComponent<RailComboController>();
			railPartRoots.Add(railPartCheckpointsAlternative[0]);
			railPartRoots.Add(railPartCheckpointsAlternative[railPartCheckpointsAlternative.Length-1]);
		}
	}
	
	void Start () 
	{
		cam = Camera.main;
		plane = new Plane(Vector3.up, Vector3.zero);
		
		if(!isDropped)
		{
			ShowInfoSprites(true);
		}
	}
	
	
	
	#endregion
	
	#region API
	
	public float FindClosestRoot(Vector3 pst)
	{
		minRootId = 0;
		// Every probe clears the used flag, even on a rail that is not then chosen.
		railPartIsUsed = false;
		float minDist = Vector3.Distance(pst, railPartRoots[minRootId].position);
		for(int i = 1;i < railPartRoots.Count;i ++)
		{
			float tempDist = Vector3.Distance(pst, railPartRoots[i].position);
			if(tempDist < minDist)
			{
				minDist = tempDist;
				minRootId = i;
			}
		}
		return minDist;
	}
	
	/// <summary>
	/// Entering at a start root walks forward and entering at an end root walks backward.
	/// Vector3.zero is returned once the index leaves the array. For example, with 4 checkpoints
	/// and minRootId 1, Reset sets 3 and calls then return checkpoints 2, 1 and 0, then zero.
	/// </summary>
	public Vector3 FindNextPstToMove()
	{
		railPartIsUsed = true;
		switch (minRootId) 
		{
			case 0:
				checkpointId ++;
				if(railPartCheckpoints.Length > checkpointId)
				{
					return railPartCheckpoints[checkpointId].position;
				}
				else
				{
					return Vector3.zero;
				}
			case 1:
				checkpointId --;
				if(checkpointId >= 0)
				{
					return railPartCheckpoints[checkpointId].position;
				}
				else
				{
					return Vector3.zero;
				}
			case 2:
				checkpointId ++;
				if(railPartCheckpointsAlternative.Length > checkpointId)
				{
					return railPartCheckpointsAlternative[checkpointId].position;
				}
				else
				{
					return Vector3.zero;
				}
			case 3:
				checkpointId --;
				if(checkpointId >= 0)
				{
					return railPartCheckpointsAlternative[checkpointId].position;
				}
				else
				{
					return Vector3.zero;
				}
			default:
				return Vector3.zero;
		}
	}
	
	public void Reset(Vector3 trainPst)
	{
		// If the chosen path of a combo piece differs from the entered root, the piece switches to
		// the matching root of the chosen path when trainPst is within minDistToCheckpoint of it.
		// For example, root 0 with the alternative path and the train 0.3 from root 2 gives
		// minRootId 2.
		switch (minRootId) 
		{
			case 0:
				if(!usePrimary)
				{
					float dist = Vector3.Distance(trainPst, railPartRoots[2].position);
					if(dist < RailwayController.minDistToCheckpoint)
					{
						minRootId = 2;
					}
				}
				checkpointId = 0;
				break;
			case 1:
				checkpointId = railPartCheckpoints.Length-1;
				if(!usePrimary)
				{
					float dist = Vector3.Distance(trainPst, railPartRoots[3].position);
					if(dist < RailwayController.minDistToCheckpoint)
					{
						checkpointId = railPartCheckpointsAlternative.Length-1;
						minRootId = 3;
					}
				}
				break;
			case 2:
				if(usePrimary)
				{
					float dist = Vector3.Distance(trainPst, railPartRoots[0].position);
					if(dist < RailwayController.minDistToCheckpoint)
					{
						minRootId = 0;
					}
				}
				checkpointId = 0;
				break;
			case 3:
				checkpointId = railPartCheckpointsAlternative.Length-1;
				if(usePrimary)
				{
					float dist = Vector3.Distance(trainPst, railPartRoots[1].position);
					if(dist < RailwayController.minDistToCheckpoint)
					{
						checkpointId = railPartCheckpoints.Length-1;
						minRootId = 1;
					}
				}
				break;
			default:
				break;
		}
		if(isCombo)
		{
			// Once a path is being entered, both combo arrows are hidden.
			comboCntr.arrow.gameObject.SetActive(false);
			comboCntr.arrowAlternative.gameObject.SetActive(false);
		}
	}
	
	public void SetDropped()
	{
		ShowInfoSprites(false);
		audio.Play();
		isDropped = true;
		if(isCombo)
		{
			comboCntr.SetDropped(true);
		}
	}
	
	public void UsePrimaryWay(bool primary)
	{
		usePrimary = primary;
	}
	
	#endregion
	
	#region Unity Callbacks
	
	/// <summary>
	/// Picks a placed piece back up. The guards stop it while a GUI is active, while another piece
	/// is held, while the rail is used or not yet dropped, and while a fire or dynamite sprite is
	/// active.
	/// </summary>
	private void OnMouseDrag()
	{
		if(RailCreateButton.guiActive || FireAndDynamiteButton.guiActive)
		{
			return;
		}
		if(railCreator.currentRailCntr != null && railCreator.currentRailCntr != this)
		{
			return;
		}
		if(railPartIsUsed || !isDropped || (FireDynamiteController.currentSprite && FireDynamiteController.currentSprite.active))
		{
			return;
		}
		if(!infoSpritesActive)
		{
			ShowInfoSprites(true);
		}
		railCreator.currentRailCntr = this;
		dragStartPst = transform.position;
		wasDrag = true;
		// Clearing isDropped makes later drag frames return early, so the pick-up runs once.
		isDropped = false;
		if(isCombo)
		{
			comboCntr.SetDropped(false);
		}
		// Leaving allRails keeps the piece's own colliders and roots out of RailCreator's checks.
		RailwayController.allRails.Remove(this);
	}
	
	void Update()
	{
		if(infoSpritesActive)
		{
			// Uses the same x and z limits as RailCreator.IsOutOfBounds, without the upper z
			// limit.
			if(transform.position.x > 9f || transform.position.x < -11f || transform.position.z < -27f)
			{
				SetInfoSpritesColor(Color.red);
				colorIsRed = true;
			}
			else
			{
				foreach (Collider colThis in colliders) 
				{
					foreach (Obstacle otherObstacle in ObstaclesController.obstacles) 
					{
						if(!otherObstacle || !otherObstacle.collider)
							continue;
						if(colThis.bounds.Intersects(otherObstacle.collider.bounds))
						{
							// colorIsRed keeps the sprites from being recoloured on every frame of
							// an overlap.
							if(!colorIsRed)
							{
								SetInfoSpritesColor(Color.red);
								colorIsRed = true;
							}
							return;
						}
					}
					for(int i = 0;i < RailwayController.allRails.Count;i ++)
					{
						// Skips itself so its own colliders never count as a hit.
						if(this == RailwayController.allRails[i])
						{
							continue;
						}
						foreach (Collider colOther in RailwayController.allRails[i].colliders) 
						{
							if(colThis.bounds.Intersects(colOther.bounds))
							{
								if(!colorIsRed)
								{
									SetInfoSpritesColor(Color.red);
									colorIsRed = true;
								}
								return;
							}
						}
					}
					
					foreach (Collider colEnv in ObstaclesController.enviromentObstacles) 
					{
						if(!colEnv)
							continue;
						
						if(colThis.bounds.Intersects(colEnv.bounds))
						{
							if(!colorIsRed)
							{
								SetInfoSpritesColor(Color.red);
								colorIsRed = true;
							}
							return;
						}
					}
				}
				if(colorIsRed)
				{
					SetInfoSpritesColor(Color.green);
					colorIsRed = false;
				}
			}
		}
	}
	#endregion
	
	public void ShowInfoSprites(bool ifTrue)
	{
		infoSpritesActive = ifTrue;
		foreach (SpriteRenderer spr in infoSprites)
		{
			spr.enabled = ifTrue;
		}
	}
	
	private void SetInfoSpritesColor(Color color)
	{
		// Red is drawn at alpha 120/255 and every other colour at 50/255.
		if(color == Color.red)
		{
			color.a = 120/255f;
		}
		else
		{
			color.a = 50/255f;
		}
		foreach (SpriteRenderer spr in infoSprites)
		{
			spr.color = color;
		}
	}
	

}
