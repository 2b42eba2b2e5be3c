/*
 * Lays a square grid of tiles over this object's renderer bounds, turns each drawn line into a run
 * of cut-line tiles, and cuts out every region those tiles enclose. AddLine raycasts between two
 * tile centres so IntermediateCheck and CheckAllGridCases can mark the crossed tiles into
 * currIntermediates, then CheckTiles flood-fills from their open neighbours with queueFloodFill. A
 * fill that never reaches a Bounds tile turns its tiles and bordering cut-line tiles into holes,
 * clears their pixels in a ground texture copy, and queues corner points in TheCutQueue and
 * indices in TheIndexQueue, raising ShouldCut. FixedUpdate drops one random powerup at a time and
 * reports claims through powerupCollectedEvent, while Update grows added cut shapes upward. Awake
 * must run first, then Initialize to build the containers, then createGrid; Reset restores tiles
 * and texture between rounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

//grid class to hold grid of points and functions to affect grid
public class GridHolder : MonoBehaviour 
{
	/// <summary>
	/// Invoked from FixedUpdate when the first powerup is destroyed after being claimed outside a
	/// finished round, with the claiming side (true for team one) and the powerup type; Awake
	/// creates one if none is assigned.
	/// </summary>
	public PowerupCollectedEvent powerupCollectedEvent;

	public List<GameObject> wildPlants;
	public List<GameObject> lines;
	public List<GameObject> cutShapes;
	public List<GameObject> powerups;
	public List<GameObject> particles;
	/// <summary>
	/// createGrid appends one cut-point object per tile, alongside each new entry in Tiles.
	/// </summary>
	public List<GameObject> cutGrid;
	/// <summary>
	/// One GridTileInfo per tile, initialised with its index and the tiles per side.
	/// </summary>
	public List<GridTileInfo> gridTiles;
	/// <summary>
	/// Centre of each tile, in the same order as Tiles; PossiblePowerupLocs returns this same list
	/// object.
	/// </summary>
	public List<Vector3> GridTileCenters;
	/// <summary>
	/// Tile index = column * NumTilesAcross + row, so a step of ±1 moves along world z and a step
	/// of ±NumTilesAcross moves along world x.
	/// </summary>
	public List<GameObject> Tiles;

	/// <summary>
	/// AddLine zeroes this and queueFloodFill adds the number of tiles it turns into holes, so it
	/// counts the latest line only.
	/// </summary>
	public int NumTilesCut;
	/// <summary>
	/// Static, so every GridHolder shares one value; createGrid sets it to one less than the points
	/// per side.
	/// </summary>
	public static int NumTilesAcross;
	public static float GridSquareSize;

	/// <summary>
	/// queueFloodFill adds four corner points per strip of holed tiles.
	/// </summary>
	public Queue<Vector3> TheCutQueue;
	/// <summary>
	/// Each tile index made a hole, in the order queueFloodFill cut it.
	/// </summary>
	public Queue<int> TheIndexQueue;
	/// <summary>
	/// Source texture; Awake and Reset copy it so pixel clears go to groundTexInstance instead.
	/// </summary>
	public Texture2D groundTex;

	/// <summary>
	/// Raised by queueFloodFill after every successful cut; nothing in this class lowers it.
	/// </summary>
	public bool ShouldCut;



	private int gridDimensionSize;
	/// <summary>
	/// Initialize fills this with NumTilesAcross lists, each holding 0 to NumTilesAcross - 1.
	/// </summary>
	private List<List<int>> tileArray2d;
	/// <summary>
	/// Tiles marked CutLine by the line being handled; IntermediateCheck and CheckAllGridCases fill
	/// it, CheckTiles reads it and clears it.
	/// </summary>
	private List<int> currIntermediates;
	private Color defaultColor, cutLineColor;

	private int gridSize;
	private float gridSquareWidth;

	private GameObject wildPlantContainer;
	private GameObject lineContainer;
	private GameObject shapeContainer;
	private GameObject gridContainer;
	private GameObject powerupContainer;
	private GameObject tileContainer;
	private GameObject particleContainer;

	private Vector3 lineVect;
	private bool powerupIsActive;

	private AudioSource bgMusic;
	private AudioSource powerupGetAudio;
	private AudioSource cutSound;
	private AudioSource powerUpLandSound;
	private AudioSource cutCompleteSound;
	private bool breakOutOfFloodFill;
	private bool[] prevFloodDirs;
	/// <summary>
	/// Set by IntermediateCheck when the ray meets a Protected tile; AddLine lowers it before each
	/// line.
	/// </summary>
	private bool lineIsProtected;

	/// <summary>
	/// Runs parallel to cutShapes: entry i is the scale Update applies to cutShapes[i].
	/// </summary>
	private List<Vector3> lerps;
	private GameObject ground;
	private Texture2D groundTexInstance;

	/// <summary>
	/// Awake sets 25; createGrid overwrites it with the points per side.
	/// </summary>
	public int GridSize
	{
		get
		{
			return gridSize;
		}
		set
		{
			gridSize = value;
		}
	}
	public float GridSquareWidth
	{
		get
		{
			return gridSquareWidth;
		}
	}
	public List<Vector3> PossiblePowerupLocs
	{
		get
		{
			return GridTileCenters;
		}
	}
	public List<GridTileInfo> GridTiles
	{
		get
		{
			return gridTiles;
		}
	}

	public void playMusic()
	{
		bgMusic.Play();
	}

	public void stopMusic()
	{
		bgMusic.Stop();
	}

	// Use this for initialization
	void Awake () {
		// ground is the parent of the PlantManager found in the scene; its "Quad" child later
		// shows groundTexInstance.
		ground = FindObjectOfType<PlantManager>().transform.parent.gameObject;
		groundTexInstance = Instantiate(groundTex);
		wildPlants = new List<GameObject>();
		gridSize = 25;
		gridTiles = new List<GridTileInfo>();
		lineVect= new Vector3();
		lines = new List<GameObject>();
		cutShapes = new List<GameObject>();
		particles = new List<GameObject>();
		powerups = new List<GameObject>();
		GridTileCenters = new List<Vector3>();
		Tiles = new List<GameObject>();
		powerupIsActive = false;
		breakOutOfFloodFill = false;
		prevFloodDirs = new bool[3];
		lineIsProtected = false;
		// Needs at least five AudioSources on this object, read by component order as music,
		// pickup, cut, landing and cut-complete; fewer throw IndexOutOfRangeException.
		bgMusic = GetComponents<AudioSource>()[0];
		powerupGetAudio = GetComponents<AudioSource>()[1];
		cutSound = GetComponents<AudioSource>()[2];
		powerUpLandSound = GetComponents<AudioSource>()[3];
		cutCompleteSound = GetComponents<AudioSource>()[4];
		TheCutQueue = new Queue<Vector3>();
		TheIndexQueue = new Queue<int>();
		ShouldCut = false;
		// defaultColor is fully transparent white, applied by Reset; cutLineColor keeps alpha 0.9
		// so marked tiles stay visible.
		defaultColor = Color.white;
		defaultColor.a = 0.0f;
		cutLineColor = Color.white;
		cutLineColor.a = 0.9f;
		currIntermediates = new List<int>();
		lerps = new List<Vector3>();
	
		NumTilesCut = 0;
		if (powerupCollectedEvent == null)
		{
			powerupCollectedEvent = new PowerupCollectedEvent();
		}


	}

	public void Initialize()
	{
		// createGrid and ToggleVisibility parent to or toggle these containers, so this must run
		// before them.
		wildPlantContainer = Instantiate(Resources.Load("Prefabs/ObjectContainer") as GameObject);
		wildPlantContainer.name = "Wild Plant Container";
		lineContainer = Instantiate(Resources.Load("Prefabs/ObjectContainer") as GameObject);
		lineContainer.name = "Line Container";
		shapeContainer = Instantiate(Resources.Load("Prefabs/ObjectContainer") as GameObject);
		shapeContainer.name = "Shape Container";
		gridContainer = Instantiate(Resources.Load("Prefabs/ObjectContainer") as GameObject);
		gridContainer.name = "Grid Container";
		powerupContainer = Instantiate(Resources.Load("Prefabs/ObjectContainer") as GameObject);
		powerupContainer.name = "Powerup Container";
		tileContainer = Instantiate(Resources.Load("Prefabs/ObjectContainer") as GameObject);
		tileContainer.name = "Tile Container";
		particleContainer = Instantiate(Resources.Load("Prefabs/ObjectContainer") as GameObject);
		particleContainer.name = "ParticleContainer";
		Bounds baseBounds = GetComponent<Renderer>().bounds;
		addInitialEdges(baseBounds);
		// Sized from NumTilesAcross as it stands when called, which createGrid is what sets.
		tileArray2d = new List<List<int>>();
		for (int i = 0; i < NumTilesAcross; i++)
		{
			tileArray2d.Add(new List<int>());
			for (int j = 0; j < NumTilesAcross; j++)
			{
				tileArray2d[i].Add(j);
			}
		}

		bgMusic.volume = 0.09f;

		bgMusic.mute = false;
	}

	public void ToggleVisibility(bool isVisible)
	{
		// The wild plant and particle containers are left as they are.
		lineContainer.SetActive(isVisible);
		shapeContainer.SetActive(isVisible);
		gridContainer.SetActive(isVisible);
		powerupContainer.SetActive(isVisible);
		tileContainer.SetActive(isVisible);
	}

	//first create edges around boundary to prevent falling
	//must do prior to grid creation
	void addInitialEdges(Bounds baseBounds)
	{
		//base grid on initial bounds
		//leave this not as children with this transform because will not scale properly
		Vector3 topLeft = new Vector3(baseBounds.min.x, 1.0f, baseBounds.min.z);
		// Corners sit at height 1; "top" corners share min z, so the top wall runs along the min-z
		// edge.
		Vector3 topRight = new Vector3(baseBounds.max.x, 1.0f, baseBounds.min.z);
		Vector3 bottomLeft = new Vector3(baseBounds.min.x, 1.0f, baseBounds.max.z);
		Vector3 bottomRight = new Vector3(baseBounds.max.x, 1.0f, baseBounds.max.z);
		//create new edges
		Mesh topBoundary = MeshCreator.CreatePlaneMesh(1.0f, 10.0f, topLeft, topRight);
		// The four walls chain corner to corner, topLeft to topRight to bottomRight to bottomLeft
		// and back.
		Mesh rightBoundary = MeshCreator.CreatePlaneMesh(1.0f, 10.0f, topRight, bottomRight);
		Mesh bottomBoundary = MeshCreator.CreatePlaneMesh(1.0f, 10.0f, bottomRight, bottomLeft);
		Mesh leftBoundary = MeshCreator.CreatePlaneMesh(1.0f, 10.0f, bottomLeft, topLeft);

		GameObject top = Instantiate(Resources.Load("Prefabs/Boundary") as GameObject);
		GameObject right = Instantiate(Resources.Load("Prefabs/Boundary") as GameObject);
		GameObject bottom = Instantiate(Resources.Load("Prefabs/Boundary") as GameObject);
		GameObject left = Instantiate(Resources.Load("Prefabs/Boundary") as GameObject);

		top.GetComponent<MeshFilter>().sharedMesh = topBoundary;
		right.GetComponent<MeshFilter>().sharedMesh = rightBoundary;
		bottom.GetComponent<MeshFilter>().sharedMesh = bottomBoundary;
		left.GetComponent<MeshFilter>().sharedMesh = leftBoundary;

		// Each added collider's size is grown by 20 units in both x and z.
		top.AddComponent<BoxCollider>().size = top.GetComponent<BoxCollider>().size
			+ Vector3.forward * 20.0f + Vector3.right * 20.0f;
		right.AddComponent<BoxCollider>().size = right.GetComponent<BoxCollider>().size
			+  Vector3.right * 20.0f + Vector3.forward * 20.0f;
		bottom.AddComponent<BoxCollider>().size = bottom.GetComponent<BoxCollider>().size
			+ Vector3.forward * 20.0f + Vector3.right * 20.0f;
		left.AddComponent<BoxCollider>().size = left.GetComponent<BoxCollider>().size
			+ Vector3.right * 20.0f + Vector3.forward * 20.0f;

		// Shifting the centre by size/1.9, a little more than half, moves the whole box to one
		// side of where it started: for a depth of 22 the shift is about 11.58, leaving it 0.58
		// clear of its old centre.
		top.GetComponent<BoxCollider>().center -= Vector3.forward * top.GetComponent<BoxCollider>().size.z / 1.9f;
		right.GetComponent<BoxCollider>().center += Vector3.right * right.GetComponent<BoxCollider>().size.x / 1.9f;
		bottom.GetComponent<BoxCollider>().center += Vector3.forward * bottom.GetComponent<BoxCollider>().size.z / 1.9f;
		left.GetComponent<BoxCollider>().center -= Vector3.right * left.GetComponent<BoxCollider>().size.x / 1.9f;
	}


	//create a grid of points when needed
	public void createGrid(int gridSizeInt)
	{
		// Uses the tile and grid containers, so Initialize must have run. Spacing is
		// extent/(points - 1): with 25 points, 24 gaps give NumTilesAcross 24.
		Bounds baseBounds = GetComponent<Renderer>().bounds;
		NumTilesAcross = gridSizeInt - 1;
		gridSize = gridSizeInt;
		gridDimensionSize = gridSizeInt;
		float fGridSize = gridSizeInt;
		float xLength = baseBounds.max.x - baseBounds.min.x;
		float zLength = baseBounds.max.z - baseBounds.min.z;
		float xStep = xLength / (fGridSize - 1);
		float zStep = zLength / (fGridSize - 1);
		// Only the x step is kept as the tile size; the z step is used just for positions.
		gridSquareWidth = xStep;
		GridSquareSize = xStep;
		for (int i = 0; i < gridDimensionSize * gridDimensionSize; i++)
		{
			//add game objects here for visual points
			Vector3 location = baseBounds.min + new Vector3(xStep * (i / gridDimensionSize), 1.0f, zStep * (i % gridDimensionSize));

			// The last column and row have no point beyond them, so they start no tile: 25 points
			// per side give 24 * 24 = 576 tiles. Point 26 (column 1, row 1) becomes tile 25.
			if ((i / gridDimensionSize) != gridSizeInt - 1 && (i % gridDimensionSize) != gridSizeInt - 1)
			{
				GridTileCenters.Add(new Vector3(location.x + (xStep / 2), location.y, location.z + (zStep / 2)));
				GameObject newTile = Instantiate(Resources.Load("Prefabs/TilePrefab") as GameObject);
				// The index is taken before Tiles.Add, so it equals the tile's position in Tiles.
				newTile.GetComponent<GridTile>().SetIndex(Tiles.Count);
				newTile.GetComponent<GridTile>().Location = GridTileCenters[GridTileCenters.Count - 1];
				newTile.transform.SetParent(tileContainer.transform);

				GameObject newCutPoint = Instantiate(Resources.Load("Prefabs/CutGridPrefab") as GameObject);
				newCutPoint.GetComponent<GridPointInfo>().Initialize(Tiles.Count, NumTilesAcross);
				newCutPoint.transform.position = newTile.GetComponent<GridTile>().Location;
				newCutPoint.transform.SetParent(gridContainer.transform);
				cutGrid.Add(newCutPoint);
				Tiles.Add(newTile);
			}
		}
		// Builds the same count of GridTileInfo entries, (points - 1) squared.
		for (int i = 0; i < ((gridDimensionSize - 1)*(gridDimensionSize - 1)); i++)
		{
			GridTileInfo gtInfo = new GridTileInfo();
			gtInfo.Initialize(i, gridDimensionSize - 1);
			gridTiles.Add(gtInfo);
		}
	}

	//add line to grid
	public void AddLine(Vector3 startPt, Vector3 endPt, int startIndex, int endIndex, int playerNum, bool isOnTeamOne)
	{
		Debug.Log(startIndex);
		Debug.Log(startPt);
		Debug.Log(endIndex);
		Debug.Log(endPt);
		// Both are reset per line so they describe only this line's outcome.
		NumTilesCut = 0;
		lineIsProtected = false;
		AddGridConnection(startIndex, endIndex);

		// Runs after marking so currIntermediates holds this line's tiles; a protected line leaves
		// it empty and no fill happens.
		CheckTiles(startIndex, endIndex, isOnTeamOne);
	}

	//Return the last placed line in the enclave
	public GameObject GetLastLine()
	{
		// Requires at least one line; an empty list throws ArgumentOutOfRangeException.
		return lines[lines.Count - 1];
	}

	void Update()
	{
		if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.Gameplay)
		{
			// Each frame moves the y scale 10% of the remaining gap toward 1, so 0 becomes 0.1,
			// then 0.19, then 0.271; x and z stay at 1.
			for (int i = 0; i < lerps.Count; i++)
			{
				Vector3 currScale = lerps[i];

				if (currScale.y < 1.0f)
				{
					lerps[i] = Vector3.right + Vector3.forward + (Vector3.up * Mathf.Lerp(lerps[i].y, 1.0f, 0.1f));
					cutShapes[i].transform.localScale = lerps[i];
				}
			}
		}
	}

	//update for all points
	void FixedUpdate ()
	{
		if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.Gameplay)
		{
	

			if (!powerupIsActive)
			{
				// The integer Range excludes its upper bound, giving 0 to 99, so each fixed step
				// without an active powerup has a 1-in-100 chance to spawn one.
				if (Random.Range(0, 100) == 99)
				{
					powerupIsActive = true;

					// 0 or 1 with even odds: Speed or Radius.
					int rand = Random.Range(0, 2);
					if (rand == 0)
					{
						powerups.Add(Instantiate(Resources.Load("Prefabs/PowerupAsteroid") as GameObject));
						powerups[powerups.Count - 1].GetComponent<HandlePowerup>().SetPowerupType(HandlePowerup.PowerupType.Speed);
					}
					else
					{
						powerups.Add(Instantiate(Resources.Load("Prefabs/PowerupAsteroid2") as GameObject));
						powerups[powerups.Count - 1].GetComponent<HandlePowerup>().SetPowerupType(HandlePowerup.PowerupType.Radius);
					}
					int powerupPosition = Random.Range(0, Tiles.Count);
					// Redraws until the tile is neither Bounds nor Hole.
					while (checkIfBounds(powerupPosition) || checkIfHole(powerupPosition))
					{
						powerupPosition = Random.Range(0, Tiles.Count);
					}

					// Starts 60 units above the tile and tweens to y = 0 over 2 seconds, calling
					// powerupFallComplete on landing.
					powerups[powerups.Count - 1].transform.position = Tiles[powerupPosition].transform.position
						+ Vector3.up * 60.0f;
					powerups[powerups.Count - 1].transform.SetParent(powerupContainer.transform);
					LeanTween.moveY(powerups[powerups.Count - 1], 0.0f, 2.0f).setEase(LeanTweenType.easeInQuad)
						.onComplete += powerupFallComplete;
				}
			}

			if (powerupIsActive)
			{
				// Only the first powerup is examined; the spawn flag keeps at most one alive from
				// this method.
				if (powerups.Count > 0)
				{
					if (powerups[0].GetComponent<HandlePowerup>().ShouldDestroy)
					{
						// Claim sound and event happen only for a real claim while the round runs,
						// but the powerup is destroyed either way.
						if (powerups[0].GetComponent<HandlePowerup>().ActuallyClaimed && !ground.GetComponent<RoundManager>().roundOver)
						{
							powerupGetAudio.Play();
							powerupCollectedEvent.Invoke(powerups[0].GetComponent<HandlePowerup>().ClaimedByTeamOne,
							                             powerups[0].GetComponent<HandlePowerup>().CurrPowerupType);
						}
						Destroy(powerups[0]);
						powerups.Remove(powerups[0]);
						powerupIsActive = false;
					}
				}
				else
				{
					// The list emptied some other way, such as by the RoundEnd branch, so the flag
					// drops and spawning can resume.
					powerupIsActive = false;
				}
			}
			
			for (int i = 0; i < particles.Count; i++)
			{
				// A particle goes once its tile is a hole; i-- keeps the element that shifted into
				// slot i from being skipped.
				if (checkIfHole(particles[i].GetComponent<CutLineParticleID>().Index))
				{
					Destroy(particles[i]);
					particles.RemoveAt(i);
					i--;
				}
			}
		}
		else if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.RoundEnd)
		{
			// Hides every tile and removes at most one powerup per fixed step.
			foreach (GameObject tile in Tiles)
			{
				tile.GetComponent<Renderer>().enabled = false;
			}
			if (powerups.Count >  0)
			{
				Destroy(powerups[0]);
				powerups.Remove(powerups[0]);
			}
		}
	}

	void powerupFallComplete()
	{
		// Refers to the first powerup, the only one this class keeps alive at a time.
		powerups[0].GetComponent<HandlePowerup>().FellFromSky = true;
		powerUpLandSound.Play();
	}

	//return a list of all active grids
	public List<GameObject> GetGrid()
	{
		// Returns the list itself, so changes by callers show here.
		return cutGrid;
	}

	

	public void CheckTiles(int startPoint, int endPoint, bool isOnTeamOne)
	{
		// For each marked tile, the four orthogonal neighbours are tried in order -1, +1,
		// +NumTilesAcross, -NumTilesAcross. A successful fill skips the remaining directions for
		// that tile; a fill that reaches Bounds returns false and the next direction is tried.
		// Tiles holed by an earlier fill pass checkState as blocked and are not tried again.
		for (int i = 0; i < currIntermediates.Count; i++)
		{
			if (!checkState(currIntermediates[i] - 1))
			{
				if (!queueFloodFill(currIntermediates[i] - 1, isOnTeamOne))
				{
					breakOutOfFill();
				}
				else
				{
					Debug.Log("FILL");
					continue;
				}
			}
			if (!checkState(currIntermediates[i] + 1))
			{
				if (!queueFloodFill(currIntermediates[i] + 1, isOnTeamOne))
				{
					breakOutOfFill();
				}
				else
				{
					Debug.Log("FILL");
					continue;
				}
			}
			if (!checkState(currIntermediates[i] + NumTilesAcross))
			{
				if (!queueFloodFill(currIntermediates[i] + NumTilesAcross, isOnTeamOne))
				{
					breakOutOfFill();
				}
				else
				{
					Debug.Log("FILL");
					continue;
				}
			}
			if (!checkState(currIntermediates[i] - NumTilesAcross))
			{
				if (!queueFloodFill(currIntermediates[i] - NumTilesAcross, isOnTeamOne))
				{
					breakOutOfFill();
				}
				else
				{
					Debug.Log("FILL");
				}
			}
		}
		// Emptied so the next line starts with no marked tiles.
		currIntermediates.Clear();
	}

	public bool checkState(int index)
	{
		// CutLine and Hole block a flood fill; Empty, Protected and Bounds tiles do not, and
		// Bounds is detected separately.
		return Tiles[index].GetComponent<GridTile>().State == GridTile.TileState.CutLine || Tiles[index].GetComponent<GridTile>().State 
			== GridTile.TileState.Hole; 
	}
	public bool checkIfCutLine(int index)
	{
		return Tiles[index].GetComponent<GridTile>().State == GridTile.TileState.CutLine;
	}
	public bool checkIfHole(int index)
	{
		return Tiles[index].GetComponent<GridTile>().State == GridTile.TileState.Hole;
	}
	public bool checkIfBounds(int index)
	{
		return Tiles[index].GetComponent<GridTile>().State == GridTile.TileState.Bounds;
	}

	private bool checkIfValidIndex(int index)
	{
		// Equivalent to 0 <= index < NumTilesAcross squared: C# % keeps the sign, so -1 % 24 = -1
		// fails, and 576 / 24 = 24 fails. A +1 step from row 23 to index 24 still passes, landing
		// in the next column's first row.
		return (index % NumTilesAcross >= 0) && (index % NumTilesAcross < NumTilesAcross)
			&& (index / NumTilesAcross >= 0) && (index / NumTilesAcross < NumTilesAcross);
	}

	private int getNumAdjacent(int index)
	{
		// Counts orthogonal CutLine neighbours, 0 to 4; holes are not counted.
		int total = 0;
		if (checkIfValidIndex(index + NumTilesAcross) && checkIfCutLine(index + NumTilesAcross))
		{
			total++;
		}
		if (checkIfValidIndex(index - NumTilesAcross) && checkIfCutLine(index - NumTilesAcross))
		{
			total++;
		}
		if (checkIfValidIndex(index + 1) && checkIfCutLine(index + 1))
		{
			total++;
		}
		if (checkIfValidIndex(index - 1) && checkIfCutLine(index - 1))
		{
			total++;
		}
		return total;
	}

	private bool checkFourSides(int index)
	{
		// True only when all four neighbours are in range and each is CutLine or Hole.
		int top = index + NumTilesAcross;
		int bottom = index - NumTilesAcross;
		int right = index + 1;
		int left = index - 1;
		bool isValidIndex = checkIfValidIndex(top) && checkIfValidIndex(bottom) && checkIfValidIndex(right)
			&& checkIfValidIndex(left);
		bool shouldConsider = false;
		if (isValidIndex)
		{
			shouldConsider = checkState(top) && checkState(bottom) && checkState(right) && checkState(left);
		}

		return shouldConsider;
	}

	void breakOutOfFill()
	{
		// Only lowers breakOutOfFloodFill if it is raised.
		if (breakOutOfFloodFill)
		{
			breakOutOfFloodFill = false;
		}
	}

	public bool queueFloodFill(int startIndex, bool isOnTeamOne)
	{
		// searchQueue is the breadth-first frontier, fillQueue every tile admitted to the region,
		// and helperQ each region tile with a blocked orthogonal neighbour, once each.
		Queue<int> searchQueue = new Queue<int>();
		Queue<int> fillQueue = new Queue<int>();
		Queue<int> helperQ = new Queue<int>();
		searchQueue.Enqueue(startIndex);

		fillQueue.Enqueue(startIndex);
		helperQ.Enqueue(startIndex);

		// visited is indexed like Tiles. The searchQueue.Contains checks also stop a tile from being
		// queued twice before it is dequeued.
		bool[] visited = new bool[Tiles.Count];
		for (int i = 0; i < Tiles.Count; i++)
		{
			visited[i] = false;
		}
		int nextIndex = 0; //is the space where we are right now and going to check its state and its sides
		bool reachedBounds = false;
		while (searchQueue.Count > 0)
		{
			nextIndex = searchQueue.Peek();
			searchQueue.Dequeue();

			if (checkIfBounds(nextIndex))
			{
				// Meeting any Bounds tile means the region is open to the edge, so the search
				// stops at once.
				reachedBounds = true;
				break;
			}

			visited[nextIndex] = true;

				// Orthogonal steps admit any tile that is not blocked, not visited and not already
				// waiting.
				if (!checkState(nextIndex + NumTilesAcross) && !visited[nextIndex + NumTilesAcross] 
					&& !searchQueue.Contains(nextIndex + NumTilesAcross))
				{
					searchQueue.Enqueue(nextIndex + NumTilesAcross);
					fillQueue.Enqueue(nextIndex + NumTilesAcross);
				}
				else if (checkState(nextIndex + NumTilesAcross) && !helperQ.Contains(nextIndex))
				{
					helperQ.Enqueue(nextIndex);
				}
				if (!checkState(nextIndex - NumTilesAcross) && !visited[nextIndex - NumTilesAcross] 
					&& !searchQueue.Contains(nextIndex - NumTilesAcross))
				{
					searchQueue.Enqueue(nextIndex - NumTilesAcross);
					fillQueue.Enqueue(nextIndex - NumTilesAcross);
				}
				else if (checkState(nextIndex - NumTilesAcross) && !helperQ.Contains(nextIndex))
				{
					helperQ.Enqueue(nextIndex);
				}
				if (!checkState(nextIndex + 1) && !visited[nextIndex + 1] && !searchQueue.Contains(nextIndex + 1))
				{
					searchQueue.Enqueue(nextIndex + 1);
					fillQueue.Enqueue(nextIndex + 1);
				}
				else if (checkState(nextIndex + 1) && !helperQ.Contains(nextIndex))
				{
					helperQ.Enqueue(nextIndex);
				}
				if (!checkState(nextIndex - 1) && !visited[nextIndex - 1] && !searchQueue.Contains(nextIndex - 1))
				{
					searchQueue.Enqueue(nextIndex - 1);
					fillQueue.Enqueue(nextIndex - 1);
				}
				else if (checkState(nextIndex - 1) && !helperQ.Contains(nextIndex))
				{
					helperQ.Enqueue(nextIndex);
				}
				//add diagonal neighbors to queue
				if (checkIfValidIndex(nextIndex + NumTilesAcross - 1) && !checkState(nextIndex + NumTilesAcross - 1) 
					&& !visited[nextIndex + NumTilesAcross - 1] && !searchQueue.Contains(nextIndex + NumTilesAcross - 1)
					&& checkFourSides(nextIndex + NumTilesAcross - 1))
				{
					// A diagonal tile joins only when checkFourSides finds it boxed in on all four
					// sides, so a single open tile pinched off at a corner is cut with the region.
					searchQueue.Enqueue(nextIndex + NumTilesAcross - 1);
					fillQueue.Enqueue(nextIndex + NumTilesAcross - 1);
				}
				if (checkIfValidIndex(nextIndex + NumTilesAcross + 1) && !checkState(nextIndex + NumTilesAcross + 1)
					&& !visited[nextIndex + NumTilesAcross + 1] && !searchQueue.Contains(nextIndex + NumTilesAcross + 1)
					&& checkFourSides(nextIndex + NumTilesAcross + 1))
				{
					searchQueue.Enqueue(nextIndex + NumTilesAcross + 1);
					fillQueue.Enqueue(nextIndex + NumTilesAcross + 1);
				}
				if (checkIfValidIndex(nextIndex - NumTilesAcross  + 1) && !checkState(nextIndex - NumTilesAcross + 1)
					&& !visited[nextIndex - NumTilesAcross + 1] && !searchQueue.Contains(nextIndex - NumTilesAcross + 1)
					&& checkFourSides(nextIndex - NumTilesAcross + 1))
				{
					searchQueue.Enqueue(nextIndex - NumTilesAcross + 1);
					fillQueue.Enqueue(nextIndex - NumTilesAcross + 1);
				}
				if (checkIfValidIndex(nextIndex - NumTilesAcross - 1) && !checkState(nextIndex - NumTilesAcross - 1)
					&& !visited[nextIndex - NumTilesAcross - 1] && !searchQueue.Contains(nextIndex - NumTilesAcross - 1)
					&& checkFourSides(nextIndex - NumTilesAcross - 1))
				{
					searchQueue.Enqueue(nextIndex - NumTilesAcross - 1);
					fillQueue.Enqueue(nextIndex - NumTilesAcross - 1);
				}
			
		}
		//no need to do anything because the fill queue contains points that will not be applied for cutting
		if (reachedBounds) 
		{
			// The fill changes nothing when it escapes, so these tiles stay as they were.
			return false;
		}

			// Second phase: for each filled tile, any of its eight neighbours that is CutLine
			// becomes part of the cut and has its renderer hidden. fillQueue.Contains sees only
			// tiles still waiting, not ones already dequeued.
			Queue<int> helperReverseQ = new Queue<int>();
		Queue<int> reverseQ = new Queue<int>();
			int filledIndex;
			while (fillQueue.Count > 0)
			{
				filledIndex = fillQueue.Dequeue();

				if (!fillQueue.Contains(filledIndex + 1) && checkIfCutLine(filledIndex + 1))
				{
					helperReverseQ.Enqueue(filledIndex + 1);
					Tiles[filledIndex + 1].GetComponent<MeshRenderer>().enabled = false;
				}
				if (!fillQueue.Contains(filledIndex - 1) && checkIfCutLine(filledIndex - 1))
				{
					helperReverseQ.Enqueue(filledIndex - 1);
					Tiles[filledIndex - 1].GetComponent<MeshRenderer>().enabled = false;
				}
				if (!fillQueue.Contains(filledIndex + NumTilesAcross) && checkIfCutLine(filledIndex + NumTilesAcross))
				{
					helperReverseQ.Enqueue(filledIndex + NumTilesAcross);
					Tiles[filledIndex + NumTilesAcross].GetComponent<MeshRenderer>().enabled = false;
				}
				if (!fillQueue.Contains(filledIndex - NumTilesAcross) && checkIfCutLine(filledIndex - NumTilesAcross))
				{
					helperReverseQ.Enqueue(filledIndex - NumTilesAcross);
					Tiles[filledIndex - NumTilesAcross].GetComponent<MeshRenderer>().enabled = false;
				}
				//add diagonal neighbors to queue
				if (!fillQueue.Contains(filledIndex + NumTilesAcross - 1) && checkIfCutLine(filledIndex + NumTilesAcross - 1))
				{
					helperReverseQ.Enqueue(filledIndex + NumTilesAcross - 1);
					Tiles[filledIndex + NumTilesAcross - 1].GetComponent<MeshRenderer>().enabled = false;
				}
				if (!fillQueue.Contains(filledIndex + NumTilesAcross + 1) && checkIfCutLine(filledIndex + NumTilesAcross + 1))
				{
					helperReverseQ.Enqueue(filledIndex + NumTilesAcross + 1);
					Tiles[filledIndex + NumTilesAcross + 1].GetComponent<MeshRenderer>().enabled = false;
				}
				if (!fillQueue.Contains(filledIndex - NumTilesAcross - 1) && checkIfCutLine(filledIndex - NumTilesAcross - 1))
				{
					helperReverseQ.Enqueue(filledIndex - NumTilesAcross - 1);
					Tiles[filledIndex - NumTilesAcross - 1].GetComponent<MeshRenderer>().enabled = false;
				}
				if (!fillQueue.Contains(filledIndex - NumTilesAcross + 1) && checkIfCutLine(filledIndex - NumTilesAcross + 1))
				{
					helperReverseQ.Enqueue(filledIndex - NumTilesAcross + 1);
					Tiles[filledIndex - NumTilesAcross + 1].GetComponent<MeshRenderer>().enabled = false;
				}
				reverseQ.Enqueue(filledIndex);
			}
		// Bordering cut-line tiles are appended after the filled tiles, once each even if they
		// border several filled tiles.
		int borderIndex;
		while (helperReverseQ.Count > 0)
		{
			borderIndex = helperReverseQ.Dequeue();
			if (!reverseQ.Contains(borderIndex))
				reverseQ.Enqueue(borderIndex);
		}
			List<int> checkerList = new List<int>();
			while (reverseQ.Count > 0)
			{
				// Each tile becomes a Hole tagged with the cutting team, and its texture pixel is
				// cleared at x = NumTilesAcross - row, y = column. With 24 tiles across, index 25
				// clears (23, 1) and index 0 clears (24, 0).
				int currIndex = reverseQ.Dequeue();
				
				Tiles[currIndex].GetComponent<GridTile>().SetState(GridTile.TileState.Hole);
				Tiles[currIndex].GetComponent<GridTile>().CutOutByTeamOne = isOnTeamOne;
				int inverseIndex = NumTilesAcross - (currIndex % NumTilesAcross);
				groundTexInstance.SetPixel(inverseIndex, (currIndex / NumTilesAcross), Color.clear);
			// Apply runs once per tile, so the texture is uploaded and reassigned for every hole.
			groundTexInstance.Apply();
				ground.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.mainTexture = groundTexInstance;
				TheIndexQueue.Enqueue(currIndex);
				checkerList.Add(currIndex);
			}
			NumTilesCut += checkerList.Count;
			// Groups holed tiles into strips along ±NumTilesAcross (world x). With 24 across and
			// list [49, 25, 73, 50]: starting at 49, the walk down reaches 25 (1 is absent), the
			// walk up reaches 73 (97 is absent), giving the strip 25 to 73 and leaving 50 for the
			// next pass.
			while (checkerList.Count > 0)
			{
				int lowestIndex = 0;
				int currIndex = checkerList[0];
				int highestIndex = currIndex;
				checkerList.Remove(currIndex);

				//always starting at top row, let's say
				while(checkerList.Contains(currIndex - NumTilesAcross))
				{
					currIndex -= NumTilesAcross;
					checkerList.Remove(currIndex);
				}

				lowestIndex = currIndex;
				currIndex = highestIndex;

				//go down

				while (checkerList.Contains(currIndex + NumTilesAcross))
				{
					currIndex += NumTilesAcross;
					checkerList.Remove(currIndex);
				}
				//go through and cut out all those pieces first
			TheCutQueue.Enqueue(Tiles[currIndex].transform.position + Vector3.right * GridSquareSize / 2.0f + Vector3.forward * GridSquareSize / 2.0f);
			// With the point before, these trace the strip's rectangle half a tile beyond the end
			// centres: high-x +z, low-x +z, low-x -z, high-x -z.
			TheCutQueue.Enqueue(Tiles[lowestIndex].transform.position - Vector3.right * GridSquareSize / 2.0f + Vector3.forward * GridSquareSize / 2.0f);
			TheCutQueue.Enqueue(Tiles[lowestIndex].transform.position - Vector3.right * GridSquareSize / 2.0f - Vector3.forward * GridSquareSize / 2.0f);
			TheCutQueue.Enqueue(Tiles[currIndex].transform.position + Vector3.right * GridSquareSize / 2.0f - Vector3.forward * GridSquareSize / 2.0f);
				
			}
			// Raised after every enclosed fill, even one that cut only bordering line tiles.
			ShouldCut = true;
			return true;
	}



	//add edge to generate cut shape
	public void AddCutShape(GameObject shape, bool isTeamOne)
	{
		// The child's tag gets "1" or "2" appended for the team, and Unity requires the resulting
		// tag name to exist.
		shape.tag = "cutPiece";
		if (isTeamOne)
		{
			shape.transform.GetChild(0).tag += "1";
		}
		else
		{
			shape.transform.GetChild(0).tag += "2";
		}
		// Starts with y scale 0 so Update grows the shape from flat; its index matches the shape's
		// in cutShapes.
		lerps.Add(new Vector3(1.0f, 0.0f, 1.0f));
		cutShapes.Add(shape);
		cutShapes[cutShapes.Count - 1].transform.SetParent(shapeContainer.transform);
	}
	//add grid connection between two indices
	public void AddGridConnection(int firstIndex, int secondIndex)
	{
		// The bool from CheckAllGridCases is dropped; lineIsProtected carries that outcome to
		// CheckTiles.
		CheckAllGridCases(firstIndex, secondIndex);
	}

	//called when line is drawn
	//handles cases of adding grid connections
	public bool CheckAllGridCases(int firstIndex, int secondIndex)
	{

		// The ray runs from the first tile's centre toward the second over exactly their distance,
		// so it reaches the second tile's centre.
		Vector3 playerDir = (Tiles[secondIndex].transform.position - Tiles[firstIndex].transform.position).normalized;
		float distance = Vector3.Distance(Tiles[firstIndex].transform.position, Tiles[secondIndex].transform.position);
		RaycastHit[] hits = Physics.RaycastAll(Tiles[firstIndex].transform.position, playerDir, distance);
		
		IntermediateCheck(hits, firstIndex, secondIndex);
		// A line stopped by a protected tile cuts nothing: its ends stay as they are and no fill
		// runs for it.
		if (lineIsProtected)
		{
			currIntermediates.Clear();
			return false;
		}
		// Endpoints are added only if the ray hits did not already add them, keeping each index
		// once.
		if (!currIntermediates.Contains(firstIndex))
		{
			currIntermediates.Add(firstIndex);
			if (!checkIfHole(firstIndex))
			{
				Tiles[firstIndex].GetComponent<MeshRenderer>().enabled = true;
			}
			Tiles[firstIndex].GetComponent<GridTile>().SetState(GridTile.TileState.CutLine);
			Tiles[firstIndex].GetComponent<Renderer>().material.color = cutLineColor;

			GenerateCutLineParticles(firstIndex);
		}
		if (!currIntermediates.Contains(secondIndex))
		{
			currIntermediates.Add(secondIndex);
			if (!checkIfHole(secondIndex))
			{
				Tiles[secondIndex].GetComponent<MeshRenderer>().enabled = true;
			}
			Tiles[secondIndex].GetComponent<GridTile>().SetState(GridTile.TileState.CutLine);
			Tiles[secondIndex].GetComponent<Renderer>().material.color = cutLineColor;
			GenerateCutLineParticles(secondIndex);
		}
		return true;
	}

	void GenerateCutLineParticles(int index)
	{
	}

	//used when generating cutlines to check each intermediate space
	void IntermediateCheck(RaycastHit[] hits, int firstIndex, int secondIndex)
	{
		// Only colliders tagged "tileCollider" count. Each unprotected hit is marked CutLine and
		// shown unless already a hole; the first Protected hit sets every tile marked so far back
		// to Empty, raises lineIsProtected and ends the loop.
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].collider.CompareTag("tileCollider"))
			{
				int currIndex = hits[i].collider.GetComponent<GridTile>().Index;
				if (Tiles[currIndex].GetComponent<GridTile>().State != GridTile.TileState.Protected)
				{
					currIntermediates.Add(currIndex);
					if (!checkIfHole(currIndex))
					{
						Tiles[currIndex].GetComponent<MeshRenderer>().enabled = true;
					}
					Tiles[currIndex].GetComponent<GridTile>().SetState(GridTile.TileState.CutLine);
					Tiles[currIndex].GetComponent<Renderer>().material.color = cutLineColor;
					GenerateCutLineParticles(currIndex);
				}
				else
				{
					for (int j = 0; j < currIntermediates.Count; j++)
					{
						Tiles[currIntermediates[j]].GetComponent<GridTile>().SetState(GridTile.TileState.Empty);
						// White minus 0.9 of black gives (1, 1, 1, 0.1): white at alpha 0.1.
						Tiles[currIntermediates[j]].GetComponent<Renderer>().material.color = Color.white - Color.black * 0.9f;
					}
					lineIsProtected = true;
					break;
				}
			}
		}

	}
	//create scorch marks where the player line has been placend
	//DEFUNCT
	void createScorchMarks(int firstIndex, int secondIndex) 
	{
		// One mark per marked tile; the x scale 1.25 * 0.8 equals GridSquareSize, the y scale is
		// 1.6 * GridSquareWidth, and z is 1.
		for (int i = 0; i < currIntermediates.Count; i++)
		{
			GameObject scorchMark = Instantiate(Resources.Load("Prefabs/ScorchPrefab") as GameObject,
				Vector3.zero, Quaternion.identity);
			scorchMark.transform.localScale = Vector3.right * 1.25f * GridSquareSize * .8f + Vector3.up * 2.0f * GridSquareWidth * .8f
				+ Vector3.forward;

			// A mark sits between consecutive entries; the last one pairs the first entry with
			// firstIndex.
			if (i != currIntermediates.Count - 1)
			{
				scorchMark.transform.position = (Tiles[currIntermediates[i]].transform.position
					+ Tiles[currIntermediates[i + 1]].transform.position) / 2.0f;
				// A step along x (±NumTilesAcross) turns 90°, the two diagonals -45° and 45°, and
				// a ±1 step none; the final 90° about x lays it flat.
				if (checkIfHorizontal(currIntermediates[i], currIntermediates[i + 1]))
				{
					scorchMark.transform.Rotate(0, 90.0f, 0);
				}
				else if (checkIfDiagCW(currIntermediates[i], currIntermediates[i + 1]))
				{
					scorchMark.transform.Rotate(0, -45.0f, 0);
				}
				else if (checkIfDiagCCW(currIntermediates[i], currIntermediates[i + 1]))
				{
					scorchMark.transform.Rotate(0, 45.0f, 0);
				}
				scorchMark.transform.Rotate(90.0f, 0, 0);
			}
			else
			{
				scorchMark.transform.position = (Tiles[currIntermediates[0]].transform.position
					+ Tiles[firstIndex].transform.position) / 2.0f;
				if (checkIfHorizontal(currIntermediates[0], firstIndex))
				{
					scorchMark.transform.Rotate(0, 90.0f, 0);
				}
				else if (checkIfDiagCW(currIntermediates[0], firstIndex))
				{
					scorchMark.transform.Rotate(0, -45.0f, 0);
				}
				else if (checkIfDiagCCW(currIntermediates[0], firstIndex))
				{
					scorchMark.transform.Rotate(0, 45.0f, 0);
				}
				scorchMark.transform.Rotate(90.0f, 0, 0);
			}
		}

	}

	bool checkIfVertical(int firstIndex, int secondIndex)
	{
		// ±1 changes the row, a step along world z in the tile layout.
		return secondIndex == firstIndex - 1 || secondIndex == firstIndex + 1;
	}

	bool checkIfHorizontal(int firstIndex, int secondIndex)
	{
		// ±NumTilesAcross changes the column, a step along world x.
		return secondIndex == firstIndex - NumTilesAcross || 
			secondIndex == firstIndex + NumTilesAcross;
			
	}

	bool checkIfDiagCW(int firstIndex, int secondIndex)
	{
		return secondIndex == firstIndex - NumTilesAcross + 1 || 
			secondIndex == firstIndex + NumTilesAcross - 1;
			
	}

	bool checkIfDiagCCW(int firstIndex, int secondIndex)
	{
		return secondIndex == firstIndex - NumTilesAcross - 1 || 
			secondIndex == firstIndex + NumTilesAcross + 1;
			
	}

	void Simplify(int[] numbers)
	{
		// Divides each entry in place by their common divisor: [4, 6] has divisor 2 and becomes
		// [2, 3].
		var gcd = GCD(numbers);

		for (var i = 0; i < numbers.Length; i++) numbers[i] /= gcd;
	}
	int GCD(int a, int b)
	{
		// Euclid's method: (12, 18) becomes (18, 12), then (12, 6), then (6, 0), returning 6. The
		// loop stops once b is not positive, so GCD(a, 0) returns a.
		for (int temp; b > 0; a = b, b = temp)
			temp = a % b;
		return a;
	}
	int GCD(int[] args)
	{
		// Folds the pairwise GCD across the array; Aggregate throws InvalidOperationException on
		// an empty array.
		return args.Aggregate((gcd, arg) => GCD(gcd, arg));
	}


	public List<int> GetRemainingTiles()
	{
		// Only Empty tiles count; CutLine, Hole, Bounds and Protected tiles are left out.
		List<int> remainingTiles = new List<int>();
		for (int i = 0; i < Tiles.Count; i++)
		{
			if (Tiles[i].GetComponent<GridTile>().State == GridTile.TileState.Empty)
			{
				remainingTiles.Add(i);
			}
		}
		return remainingTiles;
	}

	public void playCutCompleteSound()
	{
		cutCompleteSound.Play();
	}

	public void Reset()
	{

		// A fresh copy of groundTex restores every cleared pixel.
		Destroy(groundTexInstance);
		groundTexInstance = Instantiate(groundTex);
		ground.transform.FindChild("Quad").GetComponent<MeshRenderer>().material.mainTexture = groundTexInstance;
		foreach (GameObject shape in cutShapes)
		{
			Destroy(shape);
		}
		cutShapes.Clear();
		lerps.Clear();
		// Bounds tiles keep their state; every other tile, Protected included, becomes Empty,
		// transparent and hidden.
		foreach (GameObject tile in Tiles)
		{
			if (tile.GetComponent<GridTile>().State != GridTile.TileState.Bounds)
			{
				tile.GetComponent<GridTile>().SetState(GridTile.TileState.Empty);
				tile.GetComponent<Renderer>().material.color = defaultColor;
				tile.GetComponent<Renderer>().enabled = false;
			}
		}
		// Particles are destroyed and the list emptied so FixedUpdate stops reading them.
		foreach (GameObject particle in particles)
		{
			Destroy(particle);
		}
		particles.Clear();
	}
}
