using UnityEngine;

/// <summary>
/// Holds a ground type and the plant on this tile.
/// </summary>
public class Ground : MonoBehaviour {

    public PlantManager.GrType mType;
    public Plant mPlant;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
