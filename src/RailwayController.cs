/*
 * Keeps the static list of placed rail pieces and finds the rail with a root nearest a point.
 * Awake replaces the list, so a reloaded scene starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class RailwayController : MonoBehaviour 
{
	public static List<RailPartController> allRails = new List<RailPartController>();
	public static float minDistToCheckpoint = 0.5f;
	
	#region Start & Update
	
	void Awake () 
	{
		allRails = new List<RailPartController>();
	}
	
	#endregion
	
	/// <summary>
	/// Only a root nearer than minDistToCheckpoint counts, and null is returned when none is. Each
	/// probed rail's minRootId and used flag are overwritten along the way.
	/// </summary>
	public RailPartController FindClosestRailPart(Vector3 pst, RailPartController notThis)
	{
		RailPartController toReturn = null;
		float minDist = minDistToCheckpoint;
		for (int i = 0;i < allRails.Count;i ++) 
		{
			if(allRails[i] != notThis)
			{
				float tempDist = allRails[i].FindClosestRoot(pst);
				if(tempDist < minDist)
				{
					minDist = tempDist;
					toReturn = allRails[i];
				}
			}
		}
		return toReturn;
	}
	

}
