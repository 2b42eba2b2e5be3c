using UnityEngine;

/// <summary>
/// Holds an index number for a cut-line particle.
/// </summary>
public class CutLineParticleID : MonoBehaviour {

    int m_index;

	// Use this for initialization
	void Start ()
    {

	}

	// Update is called once per frame
	void Update ()
    {
	
	}

    public int Index
    {
        get { return m_index; }
        set { m_index = value; }
    }
}
