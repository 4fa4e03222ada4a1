/*
 * Drives a train along rail parts. Each frame it moves toward a target point and turns to face it.
 * Once close enough, it asks the current part for its next point, and it searches the railway for
 * the closest part when that answer is Vector3.zero. Finding no part, or entering any trigger not
 * named "FinishLine", ends the game with an explosion and, a second later, a failure window.
 * Reaching the finish line raises the level id, saves it if it is higher than the stored one, and
 * shows the success window; gameOver then stops all movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrainController : MonoBehaviour
{
	public Transform railPositionSensor;
    public RailwayController railwayCntr;
	public Vector3 movementDirection = new Vector3(0, 0, 1);	

	public float movementSpeed = 0.5f;
	public float rotationSpeed = 1f;
    /// <summary>
    /// The sensor counts as arriving within this distance; at speed 0.5 and 60 frames per second
    /// one frame moves about 0.008.
    /// </summary>
    private float minDistToNextRailPst = 0.04f;
    private Vector3 pstToMove = Vector3.zero;
    private bool findNewRailPart = true;

    public List<Vector3> pstStack = new List<Vector3>();
    private ParticleSystem m_smoke;
    private Color m_originalColor;
    [SerializeField]
    private Color m_speedUpColor;

    public RailPartController railPart;
    private bool gameOver = false;
    public GameObject explosion;
    public LevelCompletedWindowController levelCompletedWinCntr;

	// Use this for initialization
	void Start ()
	{
        StartCoroutine(IAS.Instance.GetAdvert(MELRATEC.Enums.AdSize.Square));
        // Registers the starting part with all rails, then clears it so the first Update searches
        // for the closest part.
        RailwayController.allRails.Add(railPart);                
        railPart = null;
        m_smoke = transform.Find("CFXM_SmokeTrail").particleSystem;
        m_originalColor = m_smoke.startColor;
	}

    public void IncMovementSpeed(bool inc)
    {
        if (inc)
        {
            movementSpeed = 1.5f;
            rotationSpeed = 1.7f;
        }        
        else
        {
            movementSpeed = 0.5f;
            rotationSpeed = 1.0f;
        }
    }

	// Update is called once per frame
	void Update ()
	{
        if (gameOver)
            return;

        if (railPart == null || findNewRailPart)
        {
            railPart = railwayCntr.FindClosestRailPart(transform.position, railPart);
            if (railPart == null)
            {
                Debug.Log("GameOver");
                SetGameOver();
                return;
            }

            pstToMove = railPart.railPartRoots[railPart.minRootId].position;
            pstStack.Add(pstToMove);
            railPart.Reset(transform.position);
            findNewRailPart = false;
        }

        movementDirection = pstToMove - railPositionSensor.position;
        // Zeroing y keeps movement and turning in the horizontal plane.
        movementDirection.y = 0;

		transform.position += movementDirection.normalized * Time.deltaTime * movementSpeed;

        float dist = Vector3.Distance(railPositionSensor.position, pstToMove);
        if (dist < minDistToNextRailPst)
        {
            Vector3 nextPst = railPart.FindNextPstToMove();
            // A zero vector means the part has no further point, so the next frame looks for a new
            // part.
            if (nextPst != Vector3.zero)
            {
                pstToMove = nextPst;
                pstStack.Add(pstToMove);
            }
            else
            {
                findNewRailPart = true;
            }
        }

        //-------------------- Calculate rotation -----------------------
        // Atan2(x, z) gives yaw with 0 along +Z, Unity's forward.
        float newYAngle = Mathf.Atan2(movementDirection.x, movementDirection.z) * Mathf.Rad2Deg;
        // LerpAngle blends across the 360-degree wrap; at rotationSpeed 1 and 60 frames per second
        // each frame covers about a sixtieth of the remaining turn.
        transform.eulerAngles = new Vector3(0, Mathf.LerpAngle(transform.eulerAngles.y, newYAngle, Time.deltaTime * rotationSpeed), 0);
	}

    void SetGameOver()
    {
        pstStack.Clear();
        audio.Play();
        gameOver = true;
        explosion.SetActive(true);
        explosion.renderer.sortingOrder = 10;
        levelCompletedWinCntr.DeactivateHomeButton();
        StartCoroutine(WaitAndEnd());
    }

    IEnumerator WaitAndEnd()
    {
        yield return new WaitForSeconds(1f);
        levelCompletedWinCntr.ActivateFailureWindow();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "FinishLine")
        {
            pstStack.Clear();
            LevelGenerator.levelId++;

            // Only a higher level id overwrites the saved one, so replaying an earlier level never
            // lowers progress.
            if (PlayerPrefs.GetInt("levelId", 0) < LevelGenerator.levelId)
                PlayerPrefs.SetInt("levelId", LevelGenerator.levelId);
            
            levelCompletedWinCntr.DeactivateHomeButton();
            levelCompletedWinCntr.ActivateSuccessWindows();
            gameOver = true;
        }
        else
        {
            SetGameOver();
        }
    }
}
