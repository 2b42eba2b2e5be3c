using UnityEngine;

/// <summary>
/// Destroys a particle object after its start lifetime, doubled for plants.
/// </summary>
public class Delete : MonoBehaviour {
	
	public bool isPlant;
	
	// Use this for initialization
	void Start () {
        float extraTime = 1.0f;
        if (isPlant == true){
            extraTime *= 2.0f;
        }
		Invoke("OnDelete", GetComponent<ParticleSystem>().startLifetime * extraTime);
	}

    void OnDelete() {
		Destroy(transform.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
