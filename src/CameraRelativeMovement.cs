/*
 * Drives one player character each physics step. It moves the character relative to the camera,
 * from stick input or from a randomly re-rolled AI direction, and runs a LeanTween dash that can
 * stun another player it hits. It also counts down stuns and uses collision tags to freeze or free
 * vertical motion. Dash and stun both zero speedModifier so that handleMovement stops, and
 * finishJump or the end of handleStun restores it to SpeedMax. All tick counters (jump, stun, AI
 * re-roll, footsteps) advance once per FixedUpdate.
 */
using UnityEngine;
using UnityEngine.Events;

public class CameraRelativeMovement : MonoBehaviour {
    public Camera TheCamera;
    /// <summary>
    /// Measured in physics ticks: jumpTimer counts up once per handleJumping call, and only while
    /// the first stake is unplaced.
    /// </summary>
    public int DashCooldown = 40;
    public float CurrAcceleration;
    /// <summary>
    /// Duration in seconds passed to LeanTween.move for the dash, not a velocity.
    /// </summary>
    public float DashSpeed = 0.5f;
    /// <summary>
    /// World-unit length of a dash; a player hit by the dash is pushed half this distance.
    /// </summary>
    public float DashDistance = 20F;

    public float SpeedMin = 2f;
    public float SpeedMax = 4f;
    /// <summary>
    /// Accumulates in seconds via fixedDeltaTime while idle; once past idleDanceTime the animator's
    /// "waited" flag is set.
    /// </summary>
    public float currIdleTime = 0f;
    public float idleDanceTime = 1f;
    /// <summary>
    /// Added to CurrAcceleration each moving tick. At 0.1 it takes about ten ticks to reach
    /// MaxAcceleration, and it can overshoot by up to one step because the check runs before the
    /// add.
    /// </summary>
    public float AccelerationRate = 0.1f;
    public float MaxAcceleration = 1f;
    public bool IsStunned = false;
    /// <summary>
    /// Counted in ticks. Because handleStun ends the stun only when stunTimer exceeds this, a value
    /// of 60 keeps the player stunned for 61 ticks.
    /// </summary>
    public int StunLength = 60;
    /// <summary>
    /// Unit direction copied from the helper object after it looks along the snap stick or the
    /// fallback facing; it is recomputed each movement tick.
    /// </summary>
    public Vector3 SnapForward;

    public GameObject stepParticle;
    public GameObject dazeParticle;
    public GameObject punchBack;
    public GameObject punchFront;

    private PlayerInputHandler input;
    private float speedModifier;
    private float jumpTimer;
    /// <summary>
    /// AI wander components in [-1, 1]; they are re-rolled whenever AIspeedTimer drops below zero.
    /// </summary>
    private float AIspeedV;
    private float AIspeedH;
    private int AIspeedTimer;

    private bool aiShouldStake;
    [SerializeField]
    private int currTile;

    private bool isOnGround;
    private bool isJumping;
    private float stunTimer;
    private float speedBoost;

    private PlayerIdentifier playerID;
    private Rigidbody playerRigidbody;
    private CutScript cutScript;
    private Vector3 cameraForward;
    private AudioSource diveAudio;
    private AudioSource landingAudio;
    private AudioSource walkingAudio;
    private int stepCount;

    private GameObject cutSnapTransformObj;
    private bool aiEnabled;

    public bool AIShouldStake {
        get {
            return aiShouldStake;
        }
        set {
            aiShouldStake = value;
        }
    }

    public int CurrTile {
        get {
            return currTile;
        }
    }

    public bool IsJumping {
        get {
            return isJumping;
        }
    }

    public float SpeedBoost {
        get {
            return speedBoost;
        }
        set {
            speedBoost = value;
        }
    }

    public bool AIEnabled {
        get {
            return aiEnabled;
        }
        set {
            aiEnabled = value;
        }
    }

    public void Step() {
        // Spawns a copy of the step particle at the feet, pitched -90 degrees on X, and starts it.
        GameObject ps = Object.Instantiate(stepParticle, transform.position, Quaternion.Euler(-90.0f, 0.0f, 0.0f));
        ps.GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// Requires at least three AudioSources on the object, in the order dive, landing, walking;
    /// fewer throws here. cutScript must be fetched before getNextTile, which reads its gridHolder.
    /// </summary>
    void Awake() {
        cutScript = GetComponent<CutScript>();
        input = GetComponent<PlayerInputHandler>();
        playerID = GetComponent<PlayerIdentifier>();
        playerRigidbody = GetComponent<Rigidbody>();
        AudioSource[] audioSources = GetComponents<AudioSource>();
        diveAudio = audioSources[0];
        landingAudio = audioSources[1];
        walkingAudio = audioSources[2];

        speedModifier = SpeedMax;
        jumpTimer = DashCooldown;
        CurrAcceleration = 0.0f;
        speedBoost = 1f;

        AIspeedV = getRandomSpeed();
        AIspeedH = getRandomSpeed();
        AIspeedTimer = Random.Range(50, 150);

        currTile = getNextTile();
        aiShouldStake = false;
        isOnGround = false;
        isJumping = false;
        stunTimer = 0f;
    }

    /// <summary>
    /// cameraForward is Cross(camera right, world up), which is the camera's forward flattened onto
    /// the ground plane. It is computed once, so later camera yaw is not picked up.
    /// </summary>
    void Start() {
        TheCamera = FindObjectOfType<Camera>();
        punchBack.SetActive(false);
        punchFront.SetActive(false);
        dazeParticle.SetActive(false);
        cameraForward = Vector3.Cross(TheCamera.transform.right, Vector3.up);
        SnapForward = Vector3.zero;
        // Helper object used only to turn a direction into a forward vector through LookAt.
        cutSnapTransformObj = new GameObject("Cut Snap Transform");
    }

    /// <summary>
    /// Movement is skipped while stunned or during RoundEnd/ShowWinner, but jump and stun handling
    /// still run every tick. The RoundEnd block re-clears animation and hitboxes on every tick of
    /// that state.
    /// </summary>
    void FixedUpdate() {
        if (!IsStunned && GlobalValues.global.GameManager.CurrState != InGameManager.InGameStates.RoundEnd && GlobalValues.global.GameManager.CurrState != InGameManager.InGameStates.ShowWinner) {
            handleMovement();
        }

        handleJumping();

        handleStun();

        if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.RoundEnd) {
            isOnGround = true;
            GetComponent<Animator>().SetBool("shouldRun", false);
            currIdleTime = 0.0f;
            punchBack.SetActive(false);
            punchFront.SetActive(false);
            GetComponent<Animator>().SetBool("dazed", false);
            dazeParticle.SetActive(false);
        }
    }

    public void AddEvent(PowerupCollectedEvent powerupEvent) {
        powerupEvent.AddListener(SpeedPowerup);
    }

    private void SpeedPowerup(bool isTeamOne, HandlePowerup.PowerupType powerupType) {
        if (isTeamOne && GetComponent<PlayerIdentifier>().TeamNum == 1) {
        }

        if (!isTeamOne && GetComponent<PlayerIdentifier>().TeamNum == 2) {
        }
    }

    /// <summary>
    /// While stunned, material and zero velocity are reapplied on every tick so that nothing else
    /// can undo them mid-stun.
    /// </summary>
    private void handleStun() {
        if (IsStunned) {
            SetMaterial(playerID.StunMaterial);
            playerRigidbody.velocity = Vector3.zero;
            speedModifier = 0f;
            stunTimer++;

            if (stunTimer > StunLength) {
                dazeParticle.SetActive(false);
                GetComponent<Animator>().SetBool("dazed", false);
                IsStunned = false;
                SetMaterial(playerID.DefaultMaterial);
                stunTimer = 0f;
                speedModifier = SpeedMax;
            }
        }
    }

    /// <summary>
    /// Ignored while stunned, so the stun keeps speed at zero until handleStun restores it.
    /// </summary>
    public void ResetSpeed() {
        Debug.Log("speed reset");
        if (!IsStunned) {
            speedModifier = SpeedMax;
            Debug.Log("success");
        }
    }

    /// <summary>
    /// Speed equals axis × speedModifier × speedBoost × CurrAcceleration. For example, MoveV 1 with
    /// modifier 4, boost 1 and acceleration 0.5 gives forwardV 2, which is then scaled by the step
    /// time.
    /// </summary>
    private void handleMovement() {
        float forwardV = (input.MoveV() * (speedModifier * speedBoost)) * CurrAcceleration;
        float rightH = (input.MoveH() * (speedModifier * speedBoost)) * CurrAcceleration;

        if (aiEnabled) {
            // The AI replaces input with its random direction times speedModifier, ignoring both
            // acceleration and boost.
            forwardV = AIspeedV * speedModifier;
            rightH = AIspeedH * speedModifier;
            AIspeedTimer--;

            if (AIspeedTimer < 0) {
                AIspeedV = getRandomSpeed();
                AIspeedH = getRandomSpeed();
                AIspeedTimer = Random.Range(50, 150);
            }
        }

        // The helper is moved to the player first so that its LookAt measures direction from the
        // current position.
        cutSnapTransformObj.transform.position = transform.position;

        float SnapV = input.SnapV();
        float SnapH = input.SnapH();

        // For the AI, any nonzero random component counts as moving, so AI characters almost never
        // go idle.
        if (!aiEnabled && (input.MoveV() != 0 || input.MoveH() != 0) || (aiEnabled && (AIspeedV != 0 || AIspeedH != 0))) {
            GetComponent<Animator>().SetBool("shouldRun", true);
            GetComponent<Animator>().SetBool("waited", false);
            currIdleTime = 0.0f;
            GetComponent<Animator>().SetFloat("runSpeed", CurrAcceleration);

            if (CurrAcceleration < MaxAcceleration) {
                CurrAcceleration += AccelerationRate;
            }

            // stepCount starts at 0, so the first moving tick plays the walk sound, and after that
            // it plays every 20 moving ticks.
            if (stepCount <= 0) {
                walkingAudio.Play();
                stepCount = 20;
            }

            stepCount--;
        }
        else {
            if (currIdleTime <= idleDanceTime) {
                currIdleTime += Time.fixedDeltaTime;
            }
            else {
                GetComponent<Animator>().SetBool("waited", true);
            }

            GetComponent<Animator>().SetBool("shouldRun", false);

            if (CurrAcceleration > 0.0f) {
                CurrAcceleration -= AccelerationRate;
            }
        }

        Vector3 normalizedDirectionVector;

        // A snap stick past the 0.2 deadzone sets the snap direction in flattened camera space.
        // Otherwise the snap direction is -transform.forward in both remaining branches.
        if (Mathf.Abs(SnapV) > 0.2f || Mathf.Abs(SnapH) > 0.2f)
            normalizedDirectionVector = (cameraForward * SnapV + TheCamera.transform.right * SnapH) * Time.deltaTime;
        else if (!cutScript.FirstStakePlaced)
            normalizedDirectionVector = transform.forward * -1f * Time.deltaTime;
        else
            normalizedDirectionVector = transform.forward * -1f * Time.deltaTime;

        Vector3 snapForwardLocation = transform.position + normalizedDirectionVector;
        cutSnapTransformObj.transform.LookAt(snapForwardLocation);
        SnapForward = cutSnapTransformObj.transform.forward;

        Vector3 movementVector = (cameraForward * forwardV + TheCamera.transform.right * rightH) * Time.deltaTime;
        transform.position += movementVector;

        // Looking at position minus movement makes transform.forward point opposite to travel.
        // That is why the dash and the snap fallback use -forward as the travel direction.
        this.transform.LookAt(this.transform.position - movementVector);

        // Falling below the global death height hides both stakes before the player is handed to
        // GlobalValues for removal.
        if (transform.position.y < GlobalValues.global.deathHeight) {
            Debug.Log("should die");
            gameObject.GetComponent<CutScript>().StartStake.SetActive(false);
            gameObject.GetComponent<CutScript>().EndStake.SetActive(false);
            GlobalValues.global.DestroyPlayer(this.gameObject);
        }
    }

    private void handleJumping() {
        if (!cutScript.FirstStakePlaced) {
            // Random.Range with ints excludes the max, so the AI dashes with a 1-in-200 chance per
            // eligible tick.
            bool isPressed = (!aiEnabled && input.Dash()) || (aiEnabled && (Random.Range(0, 200) == 190));
            jumpTimer++;

            if (isPressed && jumpTimer >= DashCooldown && !isJumping) {
                GetComponent<Animator>().SetTrigger("dash");
                GetComponent<Animator>().SetBool("waited", false);
                currIdleTime = 0.0f;

                punchBack.SetActive(true);
                punchFront.SetActive(true);

                // The tween moves along the travel direction and calls finishJump when it
                // completes. Collisions may call finishJump earlier and cancel the tween.
                LTDescr lt = LeanTween.move(gameObject, transform.position + -transform.forward * DashDistance, DashSpeed).setEase(LeanTweenType.easeInOutExpo);
                lt.onComplete += finishJump;

                jumpTimer = 0f;
                // A zero modifier makes handleMovement produce no motion while the tween carries
                // the player.
                speedModifier = 0f;

                SetMaterial(playerID.DashMaterial);
                isJumping = true;
                diveAudio.Play();
            }
        }
    }

    /// <summary>
    /// The isJumping guard makes repeated calls, from tween completion and from several collisions,
    /// act only once.
    /// </summary>
    private void finishJump() {
        if (isJumping) {
            landingAudio.Play();

            punchBack.SetActive(false);
            punchFront.SetActive(false);

            SetMaterial(playerID.DefaultMaterial);
            speedModifier = SpeedMax;
            playerRigidbody.velocity = Vector3.zero;
            isJumping = false;
        }
    }

    void OnCollisionEnter(Collision collision) {

        // Landing on ground also ends a dash, which restores speed and material.
        if (collision.collider.CompareTag("ground")) {
            isOnGround = true;
            finishJump();
        }
        else if (collision.collider.CompareTag("cutCollider1") ||
                 collision.collider.CompareTag("cutCollider2") ||
                 collision.collider.CompareTag("wall")) {

            // A wall stops the tween immediately and freezes Y position and all rotation so the
            // player can't be pushed up or tipped.
            if (collision.collider.CompareTag("wall")) {
                LeanTween.cancel(this.gameObject);
                finishJump();
                isOnGround = true;
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
        }
        else if (collision.collider.CompareTag("player") && isJumping) {
            // Only the dashing side reacts here; a player hit while not dashing does nothing on
            // entry.
            HandleDashCollisionPlayer(collision.collider);
        }
    }

    void OnCollisionStay(Collision collision) {
        if (collision.collider.CompareTag("cutCollider1") ||
               collision.collider.CompareTag("cutCollider2") ||
               collision.collider.CompareTag("wall")) {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY |
                                                    RigidbodyConstraints.FreezeRotationX |
                                                    RigidbodyConstraints.FreezeRotationY |
                                                    RigidbodyConstraints.FreezeRotationZ;

            // While touching a cut or wall, the AI re-picks a target tile on every stay tick.
            if (aiEnabled) {
                currTile = getNextTile();
            }

            if (collision.collider.CompareTag("wall")) {
                LeanTween.cancel(this.gameObject);
                finishJump();
                isOnGround = true;
            }
        }
        else if (collision.collider.CompareTag("player")) {
            // Unless EdgeDetection reports falling, both players' Y positions are frozen so that
            // shoving can't lift either one.
            if (!GetComponent<EdgeDetection>().shouldFall) {
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                collision.collider.transform.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }
        }
    }

    /// <summary>
    /// Leaving a player, cut or wall lifts the Y freeze but keeps rotation frozen.
    /// </summary>
    void OnCollisionExit(Collision collisionInfo) {
        if (collisionInfo.collider.CompareTag("ground")) {
            isOnGround = false;
        }
        else if (collisionInfo.collider.CompareTag("player")) {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX |
                                                    RigidbodyConstraints.FreezeRotationY |
                                                    RigidbodyConstraints.FreezeRotationZ;
        }
        else if (collisionInfo.collider.CompareTag("cutCollider1") ||
                 collisionInfo.collider.CompareTag("cutCollider2") ||
                 collisionInfo.collider.CompareTag("wall")) {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX |
                                                    RigidbodyConstraints.FreezeRotationY |
                                                    RigidbodyConstraints.FreezeRotationZ;
        }
    }

    /// <summary>
    /// The dasher's dash ends and its cooldown restarts from zero. The target is stunned, dazed and
    /// told to retract its stake, then tweened to a point half a dash ahead of the dasher along the
    /// dasher's travel direction.
    /// </summary>
    public void HandleDashCollisionPlayer(Collider theCollider) {
        isOnGround = true;
        finishJump();
        LeanTween.cancel(this.gameObject);
        jumpTimer = 0;
        theCollider.transform.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        theCollider.transform.gameObject.GetComponent<CameraRelativeMovement>().IsStunned = true;
        theCollider.transform.gameObject.GetComponent<CameraRelativeMovement>().dazeParticle.SetActive(true);
        theCollider.transform.gameObject.GetComponent<Animator>().SetBool("dazed", true);
        theCollider.transform.gameObject.GetComponent<CutScript>().ShouldRetractStake = true;

        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY |
                                                RigidbodyConstraints.FreezeRotationX |
                                                RigidbodyConstraints.FreezeRotationY |
                                                RigidbodyConstraints.FreezeRotationZ;

        LeanTween.move(theCollider.transform.gameObject, transform.position + -transform.forward * DashDistance / 2F, DashSpeed).setEase(LeanTweenType.easeOutCubic);
    }

    public void HandleDashCollision(Collider theCollider) {
    }

    public void SetMaterial(Material theMaterial) {
        // Affects only the first SkinnedMeshRenderer found in the children.
        GetComponentInChildren<SkinnedMeshRenderer>().material = theMaterial;
    }

    private float getRandomSpeed() {
        return Random.Range(-1.0f, 1.0f);
    }

    private float getCurrSpeedH() {
        if (inTileRangeH())
            return 0.0f;

        Vector3 playerPos = transform.position;

        if (playerPos.x < cutScript.gridHolder.Tiles[currTile].transform.position.x)
            return 1.0f;
        else
            return -1.0f;
    }

    private float getCurrSpeedV() {
        if (inTileRangeV())
            return 0.0f;

        Vector3 playerPos = transform.position;

        if (playerPos.z < cutScript.gridHolder.Tiles[currTile].transform.position.z)
            return 1.0f;
        else
            return -1.0f;
    }

    private int getNextTile() {
        // The int Random.Range excludes its max, so for NumTilesAcross 10 indices run 0 to 97.
        // Border and hole tiles are re-rolled, and without a grid the fallback is 2 ×
        // NumTilesAcross.
        int nextTile = Random.Range(0, (GridHolder.NumTilesAcross * GridHolder.NumTilesAcross) - 2);
        if (cutScript.gridHolder != null) {
            while (cutScript.gridHolder.checkIfBounds(nextTile) || cutScript.gridHolder.checkIfHole(nextTile)) {
                nextTile = Random.Range(0, (GridHolder.NumTilesAcross * GridHolder.NumTilesAcross) - 2);
            }
        }
        else {
            nextTile = GridHolder.NumTilesAcross + GridHolder.NumTilesAcross;
        }

        return nextTile;
    }

    private bool atTile() {
        return inTileRangeH() && inTileRangeV();
    }

    private bool inTileRangeH() {
        // True when within 5 units either side of the target tile's centre, exclusive at both
        // edges.
        return (transform.position.x < cutScript.gridHolder.Tiles[currTile].transform.position.x + 5f) &&
            (transform.position.x > cutScript.gridHolder.Tiles[currTile].transform.position.x - 5f);
    }

    private bool inTileRangeV() {
        return (transform.position.z < cutScript.gridHolder.Tiles[currTile].transform.position.z + 5f) &&
               (transform.position.z > cutScript.gridHolder.Tiles[currTile].transform.position.z - 5f);
    }

    public float SpeedModifier {
        get {
            return speedModifier;
        }
        // Writes are ignored while stunned, so outside code can't restore speed mid-stun.
        set {
            if (!IsStunned)
                speedModifier = value;
        }
    }
}
