/*
 * Runs one player's cutting cycle with two stakes. Each LateUpdate during gameplay snaps the
 * current stake to a grid tile. A player press, or an AI random roll, drops the start stake and
 * later the end stake with a tween. The start stake is then dragged onto the end stake, and the
 * finished line goes to gridHolder. When gridHolder raises ShouldCut, its queued corners are
 * drained four at a time, triangulated into cut shapes, and scored. Powerups change movement and
 * radius for twenty seconds. The flags firstStakePlaced, stakeTweenStarted and isSlicing gate one
 * another's steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Helpers;

public class CutScript : MonoBehaviour
{
    /// <summary>
    /// Holds stake positions for one line: the start stake's landing spot, then its position when
    /// slicing ends. It also briefly holds the four corners drained from gridHolder.TheCutQueue
    /// while cut shapes are built.
    /// </summary>
    private List<Vector3> cutPoints;

    /// <summary>
    /// Where the start stake landed; handleStakeLocations pins the start stake here each frame
    /// while the end stake is aimed.
    /// </summary>
    private Vector3 startStakePos;
    private PlayerInputHandler input;
    private CameraRelativeMovement camRelMovement;

    private bool isOnTeamOne;

    public Material GroundMaterial;
    public GameObject StartStake;
    public GameObject EndStake;
    public GameObject CutShapePrefab;

    private bool isSlicing;
    public bool ShouldRetractStake;

    private bool powerupActive;
    private float powerupTimer;

    public GridHolder gridHolder;

    public Camera theCamera;
    public ScoreChecker Score;

    private bool hasPlacedPlant;

    public Queue<int> CutQueue;
    public bool ShouldCutQueue;

    /// <summary>
    /// Counts handleCutPlacement calls since the last resetCuts.
    /// </summary>
    private int numCutsPlaced;
    private int numHoles;
    private float pointsToAdd;

    public float StakePlacingRadius;

    private GameObject ground;
    private GameObject powerupHighlight;
    private GameObject tileBlacklight;
    private GameObject stakeRadiusObj;
    private GameObject lookAtObj;

    private GameObject startStakeMeshes, endStakeMeshes;
    private GameObject laserParticle;

    private AudioSource laserTetherAudio;
    private AudioSource startStakeImpact, startStakeSlice;

    /// <summary>
    /// Tile index of the start stake in slot 0 and of the end stake in slot 1, passed to
    /// gridHolder.AddLine when a slice completes.
    /// </summary>
    private int[] gridIndices;

    private LTDescr stakeTween;
    /// <summary>
    /// True while a stake drop tween runs; it blocks new drops and freezes stake tracking until the
    /// tween's onComplete clears it.
    /// </summary>
    private bool stakeTweenStarted;

    /// <summary>
    /// Movement limits captured in Awake, before any powerup, so the powerup end and Reset can
    /// restore them.
    /// </summary>
    private float prevSpeedMin, prevSpeedMax;
    private float prevStakeRadius;

    private bool firstStakePlaced;

    public bool FirstStakePlaced { get { return firstStakePlaced; } }

    private bool aiEnabled;
    public bool AIEnabled
    {
        get { return aiEnabled; }
        set { aiEnabled = value; }
    }

	// Use this for initialization
	void Awake ()
    {
        startStakePos = new Vector3();
        numCutsPlaced = 0;
        numHoles = 0;
        cutPoints = new List<Vector3>();

        firstStakePlaced = false;

        isSlicing = false;
        ShouldRetractStake = false;
        powerupActive = false;
        hasPlacedPlant = false;
        stakeTweenStarted = false;

        CutQueue = new Queue<int>();
        ShouldCutQueue = false;

        powerupTimer = 0.0f;

        input = GetComponent<PlayerInputHandler>();
        camRelMovement = GetComponent<CameraRelativeMovement>();

        prevSpeedMax = camRelMovement.SpeedMax;
        prevSpeedMin = camRelMovement.SpeedMin;

        // This fixed value, not the inspector value of StakePlacingRadius, is what the powerup end
        // and Reset restore.
        prevStakeRadius = 4;

        // Both tether ends start at the same point five units down, giving a zero-length line
        // until the start stake lands and sets end 0.
        GetComponentInChildren<LineRenderer>().SetPosition(0, (Vector3.down * 5.0f));
        GetComponentInChildren<LineRenderer>().SetPosition(1, (Vector3.down * 5.0f));

        powerupHighlight = GetComponentInChildren<PowerupHighlightInfo>().gameObject;
        tileBlacklight = transform.FindChild("TileBlacklight").gameObject;
        // Detached so the highlight stays on the snapped tile instead of moving with the player's
        // transform.
        tileBlacklight.transform.SetParent(null);

        lookAtObj = new GameObject();

        gridIndices = new int[2];

        pointsToAdd = 0;

        laserTetherAudio = GetComponentInChildren<LineRenderer>().gameObject.GetComponent<AudioSource>();
        // Component order matters: the start stake's first AudioSource is used as the impact sound
        // and its second as the slice sound.
        startStakeImpact = StartStake.GetComponents<AudioSource>()[0];
        startStakeSlice = StartStake.GetComponents<AudioSource>()[1];
    }

    void Start()
    {
        // Team one gets one laser particle prefab; any other team number gets the other.
        isOnTeamOne = GetComponent<PlayerIdentifier>().TeamNum == 1;
        if (isOnTeamOne)
            laserParticle = Instantiate(Resources.Load("Particle Systems/ps_vfx_lasercut_y")) as GameObject;
        else
            laserParticle = Instantiate(Resources.Load("Particle Systems/ps_vfx_lasercut_b")) as GameObject;
        // Unparented so a placed stake stays fixed in the world; EndStake stays inactive until the
        // start stake lands.
        StartStake.transform.SetParent(null);
        EndStake.SetActive(false);

        GetComponentInChildren<CutSnapToEdge>().SnapDist = gridHolder.GridSquareWidth;

        theCamera = GameObject.FindObjectOfType<Camera>();
        transform.FindChild("PowerupHighlightObjs").SetParent(null);

        powerupHighlight.SetActive(false);
        // Both markers are scaled by the tile width so they match the grid's tile size.
        tileBlacklight.transform.localScale *= gridHolder.GridSquareWidth;

        stakeRadiusObj = transform.FindChild("stakeRadius").gameObject;
        stakeRadiusObj.transform.localScale *= gridHolder.GridSquareWidth;

        // Only the stake mesh children are hidden, so the StartStake object itself stays active
        // for positioning, tweens and audio.
        startStakeMeshes = StartStake.GetComponentInChildren<MeshRenderer>().gameObject;
        endStakeMeshes = EndStake.GetComponentInChildren<MeshRenderer>().gameObject;
        startStakeMeshes.SetActive(false);
        endStakeMeshes.SetActive(false);
    }

    /// <summary>
    /// Shows or hides only the tile highlight's renderer.
    /// </summary>
    public void Toggle(bool isEnabled)
    {
        tileBlacklight.GetComponent<MeshRenderer>().enabled = isEnabled;
    }

	/// <summary>
	/// Stake tracking runs before placement, so a drop starts from this frame's snapped tile;
	/// slicing runs last.
	/// </summary>
	void LateUpdate ()
    {
        if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.Gameplay)
        {
            handleStakeLocations();
            handleStakePlacement();
            handleSlicing();

            // Placing the plant
            if (input.Plant() && !hasPlacedPlant)
            {
                hasPlacedPlant = true;
                ground.GetComponent<PlantManager>().HandlePlantPlacement(
                    PlantManager.PlantType.flower,
                    true,
                    GetComponentInChildren<CutSnapToEdge>().GridIndex
                    );
            }

            // The queue is drained in groups of four corners, so its length must be a multiple of
            // four, or Dequeue throws on an empty queue.
            if (gridHolder.ShouldCut)
            {
                gridHolder.ShouldCut = false;
                cutPoints.Clear();
                while (gridHolder.TheCutQueue.Count > 0)
                {
                    cutPoints.Add(gridHolder.TheCutQueue.Dequeue());
                    cutPoints.Add(gridHolder.TheCutQueue.Dequeue());
                    cutPoints.Add(gridHolder.TheCutQueue.Dequeue());
                    cutPoints.Add(gridHolder.TheCutQueue.Dequeue());
                    handleCutPoints();
                    cutPoints.Clear();
                }

                // Ten points per tile cut, credited to this player's team; for example,
                // NumTilesCut of 3 adds 30.
                pointsToAdd = 10 * gridHolder.NumTilesCut;
                gridHolder.playCutCompleteSound();
                // Add the points
                Score.UpdateTheScore(isOnTeamOne, pointsToAdd);
                pointsToAdd = 0;
            }

            #region POWERUP_END_CHECK
            // The timer only advances on gameplay frames. After twenty seconds it undoes all three
            // powerup effects together, whichever type was taken.
            if (powerupActive)
            {
                powerupTimer += Time.deltaTime;
                if (powerupTimer > 20)
                {
                    Debug.Log("POWERUP END");
                    powerupTimer = 0;
                    camRelMovement.SpeedBoost = 1;
                    camRelMovement.SpeedMax = prevSpeedMax;
                    camRelMovement.SpeedMin = prevSpeedMin;
                    StakePlacingRadius = prevStakeRadius;
                    stakeRadiusObj.GetComponent<MeshRenderer>().enabled = false;
                    powerupActive = false;
                }
            }
            #endregion
        }
        else if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.RoundEnd)
        {
            // Called every frame while the round-end state lasts.
            RoundEnd();
        }
    }

    /// <summary>
    /// Casts once straight down until something is hit, then caches that collider's object as
    /// ground for plant placement.
    /// </summary>
    void FixedUpdate()
    {
        RaycastHit hitEdge;

        if (ground == null)
        {
            if (Physics.Raycast(transform.position, Vector3.down, out hitEdge))
                ground = hitEdge.collider.gameObject;
        }
    }

    #region POWERUPS
    /// <summary>
    /// Every player can subscribe to the same event; ActivatePowerup filters by team.
    /// </summary>
    public void AddEvent(PowerupCollectedEvent powerupEvent)
    {
        powerupEvent.AddListener(ActivatePowerup);
    }

    void ActivatePowerup(bool isTeamOne, HandlePowerup.PowerupType powerupType)
    {
        // Same as isTeamOne == isOnTeamOne. Each pickup restarts the twenty-second timer, and
        // effects stack; for example, Speed then Radius both last until the timer ends.
        if ((isTeamOne && isOnTeamOne) || (!isTeamOne && !isOnTeamOne))
        {
            powerupActive = true;
            powerupTimer = 0;
            Debug.Log("POWERUP ACTIVATE");
            if (powerupType == HandlePowerup.PowerupType.Speed)
                camRelMovement.SpeedBoost = 1.25f;
            else if (powerupType == HandlePowerup.PowerupType.FastTether)
                camRelMovement.SpeedMin = camRelMovement.SpeedMax;
            else if (powerupType == HandlePowerup.PowerupType.Radius)
            {
                // Projects the snap target eight units ahead of the player instead of the restored
                // four.
                StakePlacingRadius = 8;
                stakeRadiusObj.GetComponent<MeshRenderer>().enabled = true;
            }
        }
    }
    #endregion

    #region HELPERS

    void handleStakePlacement()
    {
        laserParticle.transform.position = tileBlacklight.transform.position + Vector3.up * 2;

        // Random.Range with int arguments returns 0 to 299, so the AI drops a stake with a 1 in
        // 300 chance each frame, about once every five seconds at 60 frames per second.
        bool place = (!aiEnabled && input.Cut()) || (aiEnabled && (Random.Range(0, 300) == 90));
        // No drop while jumping, while slicing, or while a previous drop is still tweening.
        if (place && !camRelMovement.IsJumping && !isSlicing && !stakeTweenStarted)
        {
            if (aiEnabled)
                camRelMovement.AIShouldStake = false;

            // Clears leftover tweens so the new moveY is the only one driving the stake.
            LeanTween.cancel(StartStake);
            LeanTween.cancel(EndStake);

            if (!firstStakePlaced)
            {
                if (!stakeTweenStarted)
                {
                    stakeTweenStarted = true;
                    camRelMovement.SpeedModifier = 0;
                    startStakeMeshes.SetActive(true);
                    // Raised sixty units, then tweened down to y = 1 over 0.4 s with easeInQuad,
                    // landing on the tile it snapped to; the player stands still meanwhile.
                    StartStake.transform.position += Vector3.up * 60;
                    stakeTween = LeanTween.moveY(StartStake, 1, 0.4f);
                    stakeTween.setEase(LeanTweenType.easeInQuad);
                    stakeTween.onComplete += startStakeTweenFinished;
                    GetComponent<Animator>().SetTrigger("placeStake");
                    GetComponent<Animator>().SetBool("waited", false);
                    // Resets the idle timer so the idle animation doesn't start right after a
                    // drop.
                    GetComponent<CameraRelativeMovement>().currIdleTime = 0;
                }
            }
            else if (firstStakePlaced && !stakeTweenStarted)
            {
                stakeTweenStarted = true;
                camRelMovement.SpeedModifier = 0;
                endStakeMeshes.SetActive(true);
                EndStake.transform.position += Vector3.up * 60;
                // Same drop as the start stake, but completion begins slicing instead of
                // tethering.
                stakeTween = LeanTween.moveY(EndStake, 1, 0.4f);
                stakeTween.setEase(LeanTweenType.easeInQuad);
                stakeTween.onComplete += endStakeTweenFinished;
                GetComponent<Animator>().SetTrigger("placeStake");
                GetComponent<Animator>().SetBool("waited", false);
                GetComponent<CameraRelativeMovement>().currIdleTime = 0;
            }
        }
    }

    /// <summary>
    /// Called when the start stake lands. It records the landing spot and tether end, enables the
    /// end stake and stores the start tile index. It restores the player's speed and starts the
    /// tether sound. From the next frame, handleStakeLocations takes its firstStakePlaced branch.
    /// </summary>
    void startStakeTweenFinished()
    {
        startStakeImpact.Play();
        StartStake.transform.FindChild("m_stake_B").GetComponent<Animator>().SetTrigger("Placed");
        stakeTweenStarted = false;
        GetComponentInChildren<LineRenderer>().SetPosition(0, StartStake.transform.position);
        firstStakePlaced = true;
        startStakePos = StartStake.transform.position;

        // EndStake was reparented to the player by resetStakes, so it is detached again before
        // use.
        EndStake.transform.SetParent(null);
        EndStake.SetActive(true);

        // GridIndex still holds the tile snapped just before the drop, because snapping was
        // skipped during the tween.
        gridIndices[0] = GetComponentInChildren<CutSnapToEdge>().GridIndex;
        GameObject dust = Instantiate(Resources.Load("Particle Systems/ps_vfx_rockClumps")) as GameObject;
        dust.transform.position = gridHolder.Tiles[gridIndices[0]].transform.position;
        dust.GetComponent<ParticleSystem>().Simulate(0f, true, false);
        dust.GetComponent<ParticleSystem>().Play();
        camRelMovement.SpeedModifier = camRelMovement.SpeedMax;
        theCamera.GetComponent<CameraShake>().Shake();
        laserTetherAudio.Play();
    }

    /// <summary>
    /// Called when the end stake lands. It stores the first cut point and the end tile index, stops
    /// the player, and sets isSlicing so handleSlicing starts dragging the start stake.
    /// </summary>
    void endStakeTweenFinished()
    {
        startStakeImpact.Play();
        EndStake.transform.FindChild("m_stake_B").GetComponent<Animator>().SetTrigger("Placed");
        StartStake.transform.FindChild("m_stake_B").GetComponent<Animator>().SetTrigger("Removed");
        startStakeSlice.PlayDelayed(0.1f);
        stakeTweenStarted = false;
        // The first of the two cut points stored per line: the start stake's landed position.
        handleCutPlacement();
        camRelMovement.SpeedModifier = 0;
        isSlicing = true;
        gridIndices[1] = GetComponentInChildren<CutSnapToEdge>().GridIndex;
        theCamera.GetComponent<CameraShake>().Shake();
        laserTetherAudio.Stop();
    }

    /// <summary>
    /// Does nothing during a drop tween. With no stake placed, the start stake follows the snapped
    /// tile. With one placed, the start stake is pinned, retraction is allowed, and the end stake
    /// follows the snap. Tether, speed and pitch are also updated.
    /// </summary>
    void handleStakeLocations()
    {
        if (!stakeTweenStarted)
        {
            if (firstStakePlaced)
            {
                if (!isSlicing)
                {
                    StartStake.transform.position = startStakePos;
                    // Retraction ends this frame's tracking immediately, so the snap and tether
                    // updates below are skipped.
                    if (input.Retract() || ShouldRetractStake)
                    {
                        retractStake();
                        return;
                    }
                }

                GetComponentInChildren<CutSnapToEdge>().CheckForSnap(gridHolder, gameObject, GridHolder.NumTilesAcross, camRelMovement.SnapForward, StakePlacingRadius);

                if (!isSlicing)
                {
                    EndStake.transform.position = GetComponentInChildren<CutSnapToEdge>().SnapPoint;
                    tileBlacklight.transform.position = EndStake.transform.position;
                }

                GetComponentInChildren<LineRenderer>().SetPosition(1, EndStake.transform.position);
                if (!isSlicing)
                {
                    // Placed at the start stake's x and z, but at the player's height.
                    lookAtObj.transform.position = (Vector3.right * StartStake.transform.position.x) +
                        (Vector3.up * transform.position.y) +
                        (Vector3.forward * StartStake.transform.position.z);
                }
                // Maps the stake-to-player distance over the range 0 to 20 onto SpeedMax down to
                // SpeedMin, so speed shifts from max toward min as the tether stretches.
                camRelMovement.SpeedModifier = HelperFunctions.scaleClamp(Vector3.Distance(StartStake.transform.position, transform.position), 0, 20, camRelMovement.SpeedMax, camRelMovement.SpeedMin);

                // Linerenderer audio
                laserTetherAudio.pitch = HelperFunctions.scaleClamp(Vector3.Distance(StartStake.transform.position, transform.position), 0, 20, 1.9f, 1);
            }
            else
            {
                GetComponentInChildren<CutSnapToEdge>().CheckForSnap(gridHolder, gameObject, GridHolder.NumTilesAcross, camRelMovement.SnapForward, StakePlacingRadius);
                if (!isSlicing)
                {
                    StartStake.transform.position = GetComponentInChildren<CutSnapToEdge>().SnapPoint;
                    tileBlacklight.transform.position = StartStake.transform.position;
                }
            }
        }
    }

    /// <summary>
    /// Each frame the start stake moves a quarter of the remaining gap toward the end stake. For
    /// example, an 8-unit gap becomes 6, then 4.5, and drops under 0.5 after ten frames, which ends
    /// the slice.
    /// </summary>
    void handleSlicing()
    {
        if (isSlicing)
        {
            camRelMovement.SpeedModifier = 0.0f;
            if (Vector3.Distance(StartStake.transform.position, EndStake.transform.position) > 0.5f)
            {
                StartStake.transform.position = Vector3.Lerp(StartStake.transform.position, EndStake.transform.position, 0.25f);
            }
            else
            {
                // Slice done: hide both stakes, restore speed, clear the stake flags, and store
                // the second cut point.
                startStakeMeshes.SetActive(false);
                endStakeMeshes.SetActive(false);
                startStakeSlice.Stop();
                camRelMovement.SpeedModifier = camRelMovement.SpeedMax;
                firstStakePlaced = false;
                isSlicing = false;
                handleCutPlacement();

                // The two latest points are the start stake's landing spot and its final position
                // next to the end stake.
                gridHolder.AddLine(cutPoints[cutPoints.Count - 2], cutPoints[cutPoints.Count - 1], gridIndices[0], gridIndices[1], input.PlayerNum, isOnTeamOne);

                // Clears cutPoints only after AddLine has read them.
                resetCuts();
            }
        }
    }

    void handleCutPlacement()
    {
        cutPoints.Add(StartStake.transform.position);
        numCutsPlaced++;
    }

    /// <summary>
    /// Abandons the placed start stake without a line; the next frame, handleStakeLocations moves
    /// the start stake back to the snapped tile.
    /// </summary>
    void retractStake()
    {
        laserTetherAudio.Stop();
        Debug.Log("stake retracted");
        ShouldRetractStake = false;
        firstStakePlaced = false;
        camRelMovement.SpeedModifier = camRelMovement.SpeedMax;
        resetCuts();
    }

    /// <summary>
    /// Parks the end stake on the player inactive and collapses the tether back to its initial
    /// point.
    /// </summary>
    void resetStakes()
    {
        EndStake.transform.position = transform.position;
        EndStake.transform.SetParent(transform);
        EndStake.SetActive(false);
        GetComponentInChildren<LineRenderer>().SetPosition(0, (Vector3.down * 5.0f));
        GetComponentInChildren<LineRenderer>().SetPosition(1, (Vector3.down * 5.0f));
    }

    void resetCuts()
    {
        resetStakes();
        numCutsPlaced = 0;
        cutPoints.Clear();
    }

    /// <summary>
    /// Projects cutPoints onto the x-z plane and triangulates them, reading the result as
    /// consecutive index triples. Each triangle is lifted to y = 1, built as a cut shape and
    /// flashed with a highlight. Edge normals are then computed and both lists go to cutTheGround.
    /// </summary>
    void handleCutPoints()
    {
        Vector2[] flatPoints = new Vector2[cutPoints.Count];

        for (int i = 0; i < cutPoints.Count; i++)
        {
            flatPoints[i] = new Vector2(cutPoints[i].x, cutPoints[i].z);
        }

        Triangulator triangulator = new Triangulator(flatPoints);
        int[] triangleIndices = triangulator.Triangulate();

        Vector3[] polyVectors = new Vector3[flatPoints.Length];
        for (int i = 0; i < polyVectors.Length; i++)
            polyVectors[i] = new Vector3(flatPoints[i].x, 1, flatPoints[i].y);

        List<List<Vector3>> shapesForCutting = new List<List<Vector3>>();
        List<List<Vector3>> cutNorms = new List<List<Vector3>>();

        for (int i = 0; i + 2 <= triangleIndices.Length; i += 3)
        {
            shapesForCutting.Add(new List<Vector3>());
            shapesForCutting[shapesForCutting.Count - 1].Add(
                polyVectors[triangleIndices[i]]);
            shapesForCutting[shapesForCutting.Count - 1].Add(
                polyVectors[triangleIndices[i + 1]]);
            shapesForCutting[shapesForCutting.Count - 1].Add(
                polyVectors[triangleIndices[i + 2]]);

            // Create cut shapes and add it to gridHolder list
            gridHolder.AddCutShape(
                MeshCreator.Create3DMesh(
                    CutShapePrefab,
                    polyVectors[triangleIndices[i]],
                    polyVectors[triangleIndices[i + 1]],
                    polyVectors[triangleIndices[i + 1]],
                    polyVectors[triangleIndices[i + 2]],
                    0.1f
                    ), GetComponent<PlayerIdentifier>().TeamNum == 1);

            // Particles for cut shapes
            GameObject highlight = Instantiate(Resources.Load("Prefabs/cutShapeHighlight")) as GameObject;
            // Copies the mesh and position of the shape just appended, so AddCutShape must append
            // to the end of cutShapes.
            highlight.GetComponent<MeshFilter>().sharedMesh = gridHolder.cutShapes[gridHolder.cutShapes.Count - 1].GetComponent<MeshFilter>().sharedMesh;
            highlight.transform.position = gridHolder.cutShapes[gridHolder.cutShapes.Count - 1].transform.position;
            // Black minus black is (0,0,0,0), so the highlight starts fully transparent, tweens to
            // white in 0.075 s, then to the team colour in 0.25 s, and is destroyed.
            highlight.GetComponent<MeshRenderer>().material.color = Color.black - Color.black;
            Color teamColor = Color.white;
            if (isOnTeamOne)
            {
                teamColor = Color.yellow;
            }
            else
            {
                teamColor = Color.cyan;
            }

            LeanTween.color(highlight, Color.white, 0.075f).onComplete += () =>
                LeanTween.color(highlight, teamColor, 0.25f).onComplete +=
                () => Destroy(highlight);
        }

        for (int i = 0; i < shapesForCutting.Count; i++)
        {
            cutNorms.Add(new List<Vector3>());
            // The negated cross product of an edge's direction with up gives a horizontal vector
            // perpendicular to that edge; for example, edge direction (1,0,0) gives (0,0,-1).
            cutNorms[cutNorms.Count - 1].Add(
                -Vector3.Cross(
                (shapesForCutting[i][0] - shapesForCutting[i][1]).normalized,
                Vector3.up
                ));
            cutNorms[cutNorms.Count - 1].Add(
                (-Vector3.Cross(
                (shapesForCutting[i][1] - shapesForCutting[i][2]).normalized,
                Vector3.up
                )));
            cutNorms[cutNorms.Count - 1].Add(
                -Vector3.Cross(
                (shapesForCutting[i][2] - shapesForCutting[i][0]).normalized,
                Vector3.up
                ));
        }

        cutTheGround(shapesForCutting, cutNorms);

        cutPoints.Clear();
    }

    /// <summary>
    /// Starts the render-queue timer on each new shape, clears the passed shape list and counts one
    /// hole per handleCutPoints call.
    /// </summary>
    void cutTheGround(List<List<Vector3>> shapesForCutting, List<List<Vector3>> cutNorms)
    {
        for (int i = 0; i < shapesForCutting.Count; i++)
        {
            // Starts the timer on the shapes just added at the end of the grid's list, one per
            // triangle just built.
            gridHolder.cutShapes[gridHolder.cutShapes.Count - shapesForCutting.Count + i].GetComponent<SwitchRenderQueue>().ShouldStartTimer = true;
        }

        shapesForCutting.Clear();
        numHoles++;
    }

    /// <summary>
    /// Draws the snap-forward direction five units long from the player in the editor.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawRay(transform.position, camRelMovement.SnapForward * 5);
    }

    /// <summary>
    /// Restores per-round state and all powerup values; stake state is left as it is.
    /// </summary>
    public void Reset()
    {
        firstStakePlaced = false;
        if (laserParticle != null)
            laserParticle.SetActive(true);
        tileBlacklight.GetComponent<Renderer>().enabled = true;
        transform.FindChild("PlayerID").GetComponent<MeshRenderer>().enabled = true;

        // Powerups
        powerupTimer = 0.0f;
        powerupActive = false;
        hasPlacedPlant = false;
        camRelMovement.SpeedBoost = 1;
        camRelMovement.SpeedMax = prevSpeedMax;
        camRelMovement.SpeedMin = prevSpeedMin;
        StakePlacingRadius = prevStakeRadius;
    }

    /// <summary>
    /// Hides the laser particle, tile highlight, player ID and radius ring. Reset re-enables the
    /// first three; the ring is only re-enabled by a Radius powerup.
    /// </summary>
    public void RoundEnd()
    {
        laserParticle.SetActive(false);
        tileBlacklight.GetComponent<Renderer>().enabled = false;
        transform.FindChild("PlayerID").GetComponent<MeshRenderer>().enabled = false;
        if (stakeRadiusObj != null)
            stakeRadiusObj.GetComponent<MeshRenderer>().enabled = false;

    }

    #endregion

}
