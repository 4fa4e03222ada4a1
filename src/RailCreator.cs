/*
 * Lets the player place rail pieces on a ground grid. CreateRail instantiates a hidden prefab at
 * the mouse's ground point and stores it in currentRailCntr; mirrored variants reuse a base prefab
 * with a negative scale. Update then moves the held piece with the cursor and, on mouse release,
 * checks it against obstacles, placed rails and level bounds. It may shift the piece one cell to
 * join a nearby rail end. An accepted piece joins RailwayController.allRails and is parented under
 * the railway. RailPartController.OnMouseDrag also writes currentRailCntr, so a placed rail that
 * is picked up again goes through the same drop path.
 */
using UnityEngine;

public class RailCreator : MonoBehaviour 
{
	public enum railType
	{
		railStraight1x2,
		railStraight1x3,
		railRightLeft2x3,
		railRightLeft3x3,
		railLeftRight2x3,
		railLeftRight3x3,
		railStraight1x5,
		railComboRightLeft2x3,
		railComboRightLeft3x3,
		railComboLeftRight2x3,
		railComboLeftRight3x3,
		railComboRightLeft2x3_Inverted,
		railComboRightLeft3x3_Inverted,
		railComboLeftRight2x3_Inverted,
		railComboLeftRight3x3_Inverted,
		railQuarter2x2_BottomRight,
		railQuarter2x2_BottomLeft,
		railQuarter2x2_TopRight,
		railQuarter2x2_TopLeft,
		railComboQuarterBottomRight2x2,
		railComboQuarterBottomLeft2x2,
		railComboQuarterTopRight2x2,
		railComboQuarterTopLeft2x2
	}
	
	public GameObject railComboRightLeft2x3;
	public GameObject railComboRightLeft3x3;
	public GameObject railQuarter2x2_BottomRight;
	public GameObject railComboQuarterBottomRight2x2;
	public GameObject railRightLeft2x3;
	public GameObject railRightLeft3x3;
	public GameObject railStraight1x2;
	public GameObject railStraight1x3;
	public GameObject railStraight1x5;
	
	public RailwayController railwayCntr;
	public ObstaclesController obstacleCntr;
	public GameObject train;
	public Plane plane;
	public Camera myCam;
	
	public RailPartController currentRailCntr;
	public RailPartController lastRailCntr;
	
	public Camera nguiCam;
	
	private bool pstWasChanged = false;
	private bool checkIfPstChanged = false;
	
	// Neighbouring grid cells tried when snapping a dropped rail; the last fitting one wins.
	private static readonly Vector3[] snapOffsets = new Vector3[]
	{
		new Vector3(-1f, 0f, 0f),
		new Vector3(1f, 0f, 0f),
		new Vector3(0f, 0f, 1f),
		new Vector3(0f, 0f, -1f),
		new Vector3(-1f, 0f, 1f),
		new Vector3(1f, 0f, 1f),
		new Vector3(-1f, 0f, -1f),
		new Vector3(1f, 0f, -1f)
	};
	
	#region Start & Update
	
	void Start () 
	{
		// A horizontal plane through the origin; Update and CreateRail both raycast the mouse
		// against it.
		plane = new Plane(Vector3.up, Vector3.zero);
	}
	
	void Update () 
	{
		// With no held piece, both the per-frame placement logic and the drop logic are skipped.
		if(currentRailCntr == null)
		{
			return;
		}
		// In the bottom fifth of the screen the piece is neither shown, moved nor dropped; for
		// example y=100 on a 600-pixel screen gives 0.17.
		if(Input.mousePosition.y/Screen.height > 0.2f)
		{
			currentRailCntr.gameObject.SetActive(true);
			
			float rayDistance;
			Ray rayObj = myCam.ScreenPointToRay(Input.mousePosition);
			Vector3 pst = Vector3.zero;
			if(plane.Raycast(rayObj, out rayDistance))
			{
				pst = rayObj.GetPoint(rayDistance);
				// The int casts truncate toward zero, so 2.7 becomes 2 and -2.7 becomes -2,
				// keeping the piece on whole-unit positions.
				pst = new Vector3((int)pst.x, (int)pst.y, (int)pst.z);
				// Movement is only tracked after a release that was ignored below, so the next
				// release counts once the piece has moved.
				if(checkIfPstChanged && pst != currentRailCntr.transform.position)
				{
					pstWasChanged = true;
				}
				currentRailCntr.transform.position = pst;
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				// A release at the drag start position is ignored and the piece stays held, unless
				// it has moved since the ignored release.
				if(pst == currentRailCntr.dragStartPst && !pstWasChanged)
				{
					checkIfPstChanged = true;
					return;
				}
				checkIfPstChanged = false;
				pstWasChanged = false;
				
				bool collides = CheckIfCurrRailCollides();
				Vector3 railPst = currentRailCntr.transform.position;
				bool outOfBounds = IsOutOfBounds(railPst);
				// Smallest distance from any end of the held piece to any end of a placed rail; it
				// stays 20 when no rails are placed.
				float minRootDist = FindMinDistBetweenRoots();
				
				// A clear, in-bounds piece within 0.5 of a placed rail end drops where it is.
				// Otherwise, if some end is under 2 away, the eight neighbouring cells are tried.
				// A clear piece whose nearest end is 2 or more away also drops unconnected, as
				// with the first rail.
				if(collides || outOfBounds || minRootDist >= 0.5f)
				{
					if(minRootDist < 2f)
					{
						Vector3 startPst = currentRailCntr.transform.position;
						Vector3 snapOffset = Vector3.zero;
						foreach (Vector3 offset in snapOffsets) 
						{
							currentRailCntr.transform.position = startPst + offset;
							// A neighbour fits only if it is clear, in bounds and brings some end
							// within 0.5 of a placed rail end.
							if(!CheckIfCurrRailCollides() && FindMinDistBetweenRoots() < 0.5f && !IsOutOfBounds(startPst + offset))
							{
								snapOffset = offset;
							}
						}
						// No offset is zero, so a zero snapOffset means no neighbour fit; a
						// blocked piece then goes back and stays held, while a clear one drops at
						// its release spot.
						if((collides || outOfBounds) && snapOffset == Vector3.zero)
						{
							currentRailCntr.transform.position = startPst;
							return;
						}
						currentRailCntr.transform.position = startPst + snapOffset;
					}
					else if(collides || outOfBounds)
					{
						return;
					}
				}
				
				// The piece is registered before currentRailCntr is cleared; clearing it last lets
				// CreateRail spawn the next piece.
				RailwayController.allRails.Add(currentRailCntr);
				currentRailCntr.SetDropped();
				currentRailCntr.nguiCam = nguiCam;
				currentRailCntr.transform.parent = railwayCntr.transform;
				lastRailCntr = currentRailCntr;
				SetNewRootEnd();
				currentRailCntr = null;
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// Compares axis-aligned bounds of every collider on the held piece with obstacles, placed
	/// rails and environment colliders, returning true at the first overlap. The held piece is not
	/// in allRails, either because it was never added or because OnMouseDrag removed it, so it
	/// cannot hit itself.
	/// </summary>
	private bool CheckIfCurrRailCollides()
	{
		foreach (Collider colThis in currentRailCntr.colliders) 
		{
			foreach (Obstacle otherObstacle in ObstaclesController.obstacles) 
			{
				// Destroyed obstacles and obstacles without a collider are skipped.
				if(!otherObstacle || !otherObstacle.collider)
					continue;
				if(colThis.bounds.Intersects(otherObstacle.collider.bounds))
				{
					return true;
				}
			}
			for(int i = 0;i < RailwayController.allRails.Count;i ++)
			{
				foreach (Collider colOther in RailwayController.allRails[i].colliders) 
				{
					if(colThis.bounds.Intersects(colOther.bounds))
					{
						return true;
					}
				}
			}
			foreach (Collider colEnv in ObstaclesController.enviromentObstacles) 
			{
				if(!colEnv)
					continue;
				if(colThis.bounds.Intersects(colEnv.bounds))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	private bool IsOutOfBounds(Vector3 railPst)
	{
		// The allowed area is x from -11 to 9 and z from -27 to LevelGenerator.maxZ + 5, with the
		// limits inside; for example x=9 passes and x=10 fails.
		return railPst.x > 9f || railPst.x < -11f || railPst.z < -27f || railPst.z > LevelGenerator.maxZ + 5f;
	}
	
	private void SetNewRootEnd()
	{
	}
	
	/// <summary>
	/// Compares every root of every placed rail with every root of the held piece and returns the
	/// shortest distance, with 20 as the starting value.
	/// </summary>
	private float FindMinDistBetweenRoots()
	{
		float minDist = 20f;
		for(int i = 0;i < RailwayController.allRails.Count;i ++)
		{
			foreach (Transform otherRoot in RailwayController.allRails[i].railPartRoots) 
			{
				foreach (Transform thisRoot in currentRailCntr.railPartRoots) 
				{
					float dist = Vector3.Distance(otherRoot.position, thisRoot.position);
					if(dist < minDist)
					{
						minDist = dist;
					}
				}
			}
		}
		return minDist;
	}
	
	public void CreateRail(railType type)
	{
		// Only one piece can be held at a time, so a request while one is held does nothing.
		if(currentRailCntr != null)
		{
			return;
		}
		
		Vector3 pst = Vector3.zero;
		float rayDistance;
		Ray rayObj = myCam.ScreenPointToRay(Input.mousePosition);
		// If the ray misses the plane, the piece spawns at the origin; Update snaps it to the grid
		// later.
		if(plane.Raycast(rayObj, out rayDistance))
		{
			pst = rayObj.GetPoint(rayDistance);
		}
		
		GameObject prefab = null;
		Vector3 scale = Vector3.zero;
		switch (type) 
		{
		case railType.railComboRightLeft2x3:
			prefab = railComboRightLeft2x3;
			break;
		case railType.railComboRightLeft3x3:
			prefab = railComboRightLeft3x3;
			break;
		case railType.railQuarter2x2_BottomRight:
			prefab = railQuarter2x2_BottomRight;
			break;
		case railType.railRightLeft2x3:
			prefab = railRightLeft2x3;
			break;
		case railType.railRightLeft3x3:
			prefab = railRightLeft3x3;
			break;
		case railType.railStraight1x2:
			prefab = railStraight1x2;
			break;
		case railType.railStraight1x3:
			prefab = railStraight1x3;
			break;
		case railType.railStraight1x5:
			prefab = railStraight1x5;
			break;
		// A -1 on x mirrors left and right, a -1 on z mirrors top and bottom, and both together do
		// both, so one prefab covers up to four types.
		case railType.railLeftRight2x3:
			prefab = railRightLeft2x3;
			scale = new Vector3(-1f, 1f, 1f);
			break;
		case railType.railLeftRight3x3:
			prefab = railRightLeft3x3;
			scale = new Vector3(-1f, 1f, 1f);
			break;
		case railType.railQuarter2x2_BottomLeft:
			prefab = railQuarter2x2_BottomRight;
			scale = new Vector3(-1f, 1f, 1f);
			break;
		case railType.railQuarter2x2_TopRight:
			prefab = railQuarter2x2_BottomRight;
			scale = new Vector3(1f, 1f, -1f);
			break;
		case railType.railQuarter2x2_TopLeft:
			prefab = railQuarter2x2_BottomRight;
			scale = new Vector3(-1f, 1f, -1f);
			break;
		case railType.railComboLeftRight2x3:
			prefab = railComboRightLeft2x3;
			scale = new Vector3(-1f, 1f, 1f);
			break;
		case railType.railComboLeftRight3x3:
			prefab = railComboRightLeft3x3;
			scale = new Vector3(-1f, 1f, 1f);
			break;
		case railType.railComboRightLeft2x3_Inverted:
			prefab = railComboRightLeft2x3;
			scale = new Vector3(-1f, 1f, -1f);
			break;
		case railType.railComboRightLeft3x3_Inverted:
			prefab = railComboRightLeft3x3;
			scale = new Vector3(-1f, 1f, -1f);
			break;
		case railType.railComboLeftRight2x3_Inverted:
			prefab = railComboRightLeft2x3;
			scale = new Vector3(1f, 1f, -1f);
			break;
		case railType.railComboLeftRight3x3_Inverted:
			prefab = railComboRightLeft3x3;
			scale = new Vector3(1f, 1f, -1f);
			break;
		case railType.railComboQuarterBottomRight2x2:
			prefab = railComboQuarterBottomRight2x2;
			break;
		case railType.railComboQuarterBottomLeft2x2:
			prefab = railComboQuarterBottomRight2x2;
			scale = new Vector3(-1f, 1f, 1f);
			break;
		case railType.railComboQuarterTopRight2x2:
			prefab = railComboQuarterBottomRight2x2;
			scale = new Vector3(1f, 1f, -1f);
			break;
		case railType.railComboQuarterTopLeft2x2:
			prefab = railComboQuarterBottomRight2x2;
			scale = new Vector3(-1f, 1f, -1f);
			break;
		}
		
		// The piece starts inactive and is shown by Update only once the cursor is above the
		// bottom fifth of the screen.
		currentRailCntr = (Instantiate(prefab, pst, Quaternion.identity) as GameObject).GetComponent<RailPartController>();
		currentRailCntr.gameObject.SetActive(false);
		currentRailCntr.railCreator = this;
		// A zero scale means no mirroring was chosen, so the prefab keeps its own scale.
		if(scale != Vector3.zero)
		{
			currentRailCntr.transform.localScale = scale;
		}
	}
}
