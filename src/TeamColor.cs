using UnityEngine;

//Handles the logic for changing the color of an entity depending on team
public class TeamColor : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}

    //Changes the color of all material components attached to the object
    public void SetColors(Color teamColor)
    {
        // Children are searched again on every pass and for each access; .material gives each
        // renderer its own instance.
        for(int i = 0; i < GetComponentsInChildren<Renderer>().Length; i++)
        {
            GetComponentsInChildren<Renderer>()[i].material.color = teamColor;
        }
    }
}
