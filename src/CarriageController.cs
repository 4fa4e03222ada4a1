/*
 * Moves a carriage along the points in train.pstStack, stepping its index trainStackId forward as
 * each point is reached. Each frame it compares the gap from its rail sensor to followPst with the
 * gap from its own origin to followPst's parent. It uses that to decide whether to hold position
 * and only turn, or to move. Movement speed and turn rate come from the shared TrainController, so
 * every carriage keeps pace with the train.
 */
using UnityEngine;

public class CarriageController : MonoBehaviour
{
    /// <summary>
    /// Distance to the current stack point at which it counts as reached and the index moves on.
    /// </summary>
    float minDistToNextRailPst = 0.08f;
    float distToTail;

    bool findNewRailPart = true;

    public Vector3 pstToMove = Vector3.zero;
    public Vector3 movementDirection = new Vector3(0, 0, 1);

    public RailPartController railPart = null;
    bool gameOver = false;

    public RailwayController railwayCntr;
    public Transform railPositionSensor;
    public TrainController train;
    int trainStackId;

    public Transform followPst; 
    public float currDist;

    public float currDist2;

    // Use this for initialization
    void Start()
    {
        // Sensor-to-followPst gap below which the carriage stops advancing, so it never runs into
        // what it follows.
        distToTail = 0.2f;
        railPart = null;
    }
    
    // Update is called once per frame
    void Update()
    {
        if (train.pstStack.Count == 0)
        {
            return;
        }

        currDist = Vector3.Distance(railPositionSensor.position, followPst.position);
        currDist2 = Vector3.Distance(transform.position, followPst.parent.transform.position);

        // Holds position while too close to followPst, or while the sensor is farther from
        // followPst than the carriage's own origin is from followPst's parent. In both cases it
        // only turns toward the current target.
        if (currDist < distToTail ||
            currDist > currDist2)
        {
            pstToMove = train.pstStack[trainStackId];
            movementDirection = pstToMove - railPositionSensor.position;
            movementDirection.y = 0;
                        
            // Atan2(x, z) gives the yaw in degrees measured from +Z, so a direction of (1, 0, 1)
            // gives 45.
            float mov = Mathf.Atan2(movementDirection.x, movementDirection.z) * Mathf.Rad2Deg;
                       
            transform.eulerAngles = new Vector3(0,
                                        Mathf.LerpAngle(transform.eulerAngles.y, mov, Time.deltaTime * train.rotationSpeed * 2),
                                        0);

            return;
        }

        float dist = Vector3.Distance(railPositionSensor.position, pstToMove);

        if (dist < minDistToNextRailPst)
        {
            // The index moves by at most one point per frame, even if several points are already
            // within reach.
            trainStackId++;            
        }

        pstToMove = train.pstStack[trainStackId];
        movementDirection = pstToMove - railPositionSensor.position;
        movementDirection.y = 0;
                
        // The direction is normalized so the step is movementSpeed per second, whatever the
        // distance to the target.
        transform.position += movementDirection.normalized * Time.deltaTime * train.movementSpeed;

        float mov2 = Mathf.Atan2(movementDirection.x, movementDirection.z) * Mathf.Rad2Deg;

        transform.eulerAngles = new Vector3(0,
                                    Mathf.LerpAngle(transform.eulerAngles.y, mov2, Time.deltaTime * train.rotationSpeed * 2),
                                   0);
        

    }
}
