/*
 * Places the one shared fire or dynamite SpriteController at the point where the mouse ray meets
 * the ground plane y = 0. The static currentSprite is created once and then moved and reused. A
 * placement also advances a tagged Tutorial if one exists. Each frame the object turns to face the
 * camera.
 */
using UnityEngine;

public class FireDynamiteController : MonoBehaviour {
	public enum buttonType { fire, dynamite };

	public GameObject spritePrefab;
	public Camera cam;
	public static SpriteController currentSprite;
	
	public Sprite fireSprite;
	public Sprite dynamiteSprite;

	public RailCreator railCreator;

	public Plane plane;

	private Tutorial m_activeTutorial;

	// Use this for initialization
	void Start () {
		plane = new Plane (Vector3.up, Vector3.zero);

		GameObject tutorial = GameObject.FindGameObjectWithTag("Tutorial");

		if (tutorial != null) {
			m_activeTutorial = tutorial.GetComponent<Tutorial>();
		}
	}
	
	public void CreateSprite (buttonType type){
        // Nothing is placed while a sprite is already active or a rail piece is being placed.
        if ((currentSprite && currentSprite.active) || railCreator.currentRailCntr)
        {
            return;
        }

		float dist;
		Vector3 world = Vector3.zero;
		
		Ray ray = cam.ScreenPointToRay (Input.mousePosition);
		
		// If the ray misses the plane, for example when it points away from it, the sprite goes to
		// the origin.
		if (plane.Raycast (ray, out dist)) {
			world = ray.GetPoint (dist);
		}

        if (!currentSprite)
        {
            currentSprite = ((GameObject)Instantiate(spritePrefab, world, Quaternion.identity)).GetComponent<SpriteController>();
            // InstantiateValues runs only for a newly created sprite; a reused one keeps its
            // values.
            currentSprite.InstantiateValues(this);
        }
        else
        {
            currentSprite.transform.position = world;
        }

        currentSprite.SetTypeAndSpriteName(type);

        currentSprite.gameObject.SetActive (true);
		
		//Advance Tutorial because of Info Button
		if (m_activeTutorial != null) {
			m_activeTutorial.OnClick ();
		}
	}

    void Update()
    {
        transform.LookAt(cam.transform);
    }
}
