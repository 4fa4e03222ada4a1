/*
 * Holds static lists, shared across scripts, of obstacles and of child colliders, and provides one
 * reusable explosion instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstaclesController : MonoBehaviour {
	public GameObject explosionPrefab;
	GameObject currentExplosion;
	public FireAndDynamiteButton fireBtn, dynamiteBtn;
	public static List<Obstacle> obstacles = new List<Obstacle>();
	public static List<Collider> enviromentObstacles = new List<Collider>();
	
	void Start () {
		for (int i = 0; i < transform.childCount; i++) {
			// Adds the collider of each direct child; a child without one adds null.
			enviromentObstacles.Add(transform.GetChild(i).transform.collider);
		}
	}
	
	public void CreateExplosion(Vector3 pst)
	{
		// Unity's bool conversion is also false for a destroyed object, so a new explosion is
		// spawned in that case. Otherwise the existing one is moved and toggled off and on, so its
		// OnDisable and OnEnable run again.
		if(!currentExplosion)
		{
			currentExplosion = Instantiate(explosionPrefab, pst, Quaternion.identity) as GameObject;
		}
		else {
			
			currentExplosion.transform.position = pst;
			currentExplosion.SetActive(false);
			currentExplosion.SetActive(true);
		}
	}
}
