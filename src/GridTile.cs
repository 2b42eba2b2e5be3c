/*
 * Holds one square floor tile's state and colour, with its size set from the grid square size in
 * Awake. SetIndex marks outer-ring tiles as Bounds and tints them, and SetProtected starts a timed
 * protection that Update counts down before returning the tile to Empty.
 */
using UnityEngine;

public class GridTile : MonoBehaviour {

	public enum TileState
	{
		Empty = 0,
		CutLine = 1,
		Hole = 2,
		Bounds = 3,
		Protected = 4
	}

	public bool CutOutByTeamOne;
	public int TileIndex;

	private int index;
	private TileState state;
	private Vector3 location;

	private bool protectCounterStarted;
	private float protectCounter;
	private float protectCounterMax;

	void Awake () 
	{
		gameObject.transform.localScale = Vector3.right * GridHolder.GridSquareSize 
			+ Vector3.up * 0.5f +
				Vector3.forward * GridHolder.GridSquareSize;

		state = TileState.Empty;

		location = Vector3.zero;

		protectCounterStarted = false;
		protectCounterMax = 10;
		protectCounter = protectCounterMax;
	}

	void Update()
	{
		if (state == TileState.Protected)
		{
			// The first Protected frame only starts the timer, so no time is subtracted on that
			// frame.
			if (!protectCounterStarted)
			{
				protectCounterStarted = true;
			}
			else
			{
				protectCounter -= Time.deltaTime;
				if (protectCounter <= 0)
				{
					state = TileState.Empty;
					
					// Subtracting 0.9 of black lowers only alpha, so white becomes (1, 1, 1, 0.1).
					LeanTween.color(gameObject, Color.white - Color.black * 0.9f, 0.75f);
					protectCounterStarted = false;
					protectCounter = protectCounterMax;
				}
			}
		}
	}
	public void SetIndex(int newIndex)
	{
		index = newIndex;
		TileIndex = index;

		// Row is index / NumTilesAcross and column is index % NumTilesAcross, and both are checked
		// against NumTilesAcross; with 10 across, index 19 has column 9 and is Bounds.
		if (newIndex / GridHolder.NumTilesAcross == 0 ||
			newIndex / GridHolder.NumTilesAcross == GridHolder.NumTilesAcross - 1 ||
				newIndex % GridHolder.NumTilesAcross == 0 ||
					newIndex % GridHolder.NumTilesAcross == GridHolder.NumTilesAcross - 1)
		{
			SetState(TileState.Bounds);
			GetComponent<Renderer>().material.color = Color.red - Color.black * 0.9f;
		}
	}

	public void SetState(TileState newState)
	{
		state = newState;
	}

	public void SetProtected()
	{
		state = TileState.Protected;
		GetComponent<Renderer>().material.color = Color.red - Color.black * 0.7f;
	}

	public TileState State { get { return state; } }

	public int Index { get { return index; } }
	public Vector3 Location { get { return location; } 
		set { gameObject.transform.position = value; location = value; } }
}
