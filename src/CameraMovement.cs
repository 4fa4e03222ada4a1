using UnityEngine;

/// <summary>
/// Follows the train at its starting offset, with x held between 17 and 26.
/// </summary>
public class CameraMovement : MonoBehaviour {
    public Transform train;

    Vector3 startPst;

	// Use this for initialization
	void Start () {
        startPst = transform.position - train.position;        
	}
	
	// Update is called once per frame
    void Update()
    {
        Vector3 newPst = train.position + startPst;

        if (newPst.x > 26)
        {
            newPst.x = 26;
        }

        if (newPst.x < 17)
        {
            newPst.x = 17;
        }

        transform.position = newPst;
    }

}
