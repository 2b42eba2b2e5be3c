/*
 * Scene-wide hub that sets the static global reference in Start and builds the in-game and menu
 * canvases from Resources. It creates the InGameManager and feeds it spawns, materials, score and
 * UI, then loads tweak values from a JSON text asset. It listens for game-state changes to switch
 * music and visibility, and during RoundEnd it spawns beam-out effects and schedules the players'
 * removal.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/* This class is meant to allow all scripts to interact with each other */
public class GlobalValues : MonoBehaviour {

    public static GlobalValues global;

    public Vector3[] playerSpawns;
    public GameObject[] lights;
    public Material[] playerMaterials;
    public Material[] playerDashMaterials;
    public Material playerStunMaterial;

    public ScoreChecker Score;
    public ScoreboardManager Scoreboard;

    public float deathHeight = -15F;

    public bool GoToNextRound;
    public bool[] AIEnabled;

    private GameObject inGameCanvas;
    private GameObject menuCanvas;
    private CanvasManager canvasManager;
    private InGameManager inGameManager;
    private InputHandler playerOneInput;
    private GameObject teamSelectCanvas;

    private string fileLocation;
    private string fileName;

    private bool playersBeamedOut;

    public GameObject InGameCanvas {
        get {
            return inGameCanvas;
        }
    }

    public InGameManager GameManager {
        get {
            return inGameManager;
        }
    }

    public InputHandler PlayerOneInput {
        get {
            return playerOneInput;
        }
        set {
            playerOneInput = value;
        }
    }

    void Awake() {
        // Sets LeanTween's tween capacity before any script can start a tween.
        LeanTween.init(400);
        // One AI flag per player slot, four in all.
        AIEnabled = new bool[4];
    }

    // Use this for initialization
    void Start() {
        playersBeamedOut = false;
        global = this;
        gameObject.GetComponent<AudioSource>().Play();

        // Overwrites any inspector value for deathHeight with -20.
        deathHeight = -20F;

        inGameCanvas = Instantiate(Resources.Load("Prefabs/UI/InGameCanvas"), Vector3.zero + (Vector3.forward * 100F), Quaternion.identity) as GameObject;
        menuCanvas = Instantiate(Resources.Load("Prefabs/UI/MenuCanvas")) as GameObject;
        canvasManager = menuCanvas.GetComponent<CanvasManager>();
        canvasManager.InitMenuInput(playerSpawns.Length, ref Scoreboard);

        inGameManager = new InGameManager(lights);

        UIUpdater uiUpdater = inGameCanvas.GetComponent<UIUpdater>();
        Score = gameObject.GetComponent<ScoreChecker>();

        // The canvas manager and score must exist before this call because the manager receives
        // them by reference.
        inGameManager.InitGame(playerSpawns, playerMaterials, playerDashMaterials, playerStunMaterial, ref Score, ref canvasManager, ref uiUpdater);
        inGameCanvas.SetActive(false);

        // Runs after InitGame because it pushes the values into the manager.
        LoadTweakValues();

        GameStateHandler.AddStateChangeListener(CheckGameState);
        // The listener is registered before the initial route, so this object receives MainMenu
        // too.
        GameStateHandler.InvokeEvent(MenuRoutingPath.ToMain);
    }

    void CheckGameState(GameState newState) {
        // Entering play with an inactive manager stops the menu music and resets the game. Leaving
        // play while active resumes the music and hides the game.
        if (newState == GameState.InGame && !inGameManager.IsActive) {
            gameObject.GetComponent<AudioSource>().Stop();
            Debug.Log("in game and inactive manager?");
            inGameManager.Reset(false, true);
        }
        else if (newState != GameState.InGame && inGameManager.IsActive) {
            gameObject.GetComponent<AudioSource>().Play();
            Debug.Log("route to not game");
            inGameManager.ToggleVisibility(false);
            inGameCanvas.SetActive(false);
        }
    }

    public void ToggleUI(bool isActive) {
        Score.Reset();
        inGameCanvas.SetActive(isActive);
    }

    private void LoadTweakValues() {
        // Requires a text asset at Resources/Data/tweakValues; it is parsed with JsonUtility into
        // TweakValues.
        TextAsset tweakJsonAsset = Resources.Load("Data/tweakValues") as TextAsset;
        string tweakJson = tweakJsonAsset.text;
        TweakValues tweakValues = JsonUtility.FromJson<TweakValues>(tweakJson);
        inGameManager.LoadTweakValues(tweakValues);
        GetComponent<CameraShake>().enabled = tweakValues.CameraShakeOn;
    }

    // Update is called once per frame
    void Update() {
        // playersBeamedOut latches so that effects spawn once per round end. Only living players
        // get a beam. beamOut is scheduled once, when i is 0, and clears the latch 4 seconds
        // later.
        if (inGameManager.CurrState == InGameManager.InGameStates.RoundEnd && playersBeamedOut == false) {
            playersBeamedOut = true;
            for (int i = 0; i < inGameManager.players.Count; i++) {
                if (inGameManager.players[i].GetComponent<PlayerToggler>().dead == false) {
                    GameObject beamOutParticle = Instantiate(Resources.Load("Particle Systems/ps_vfx_beam")) as GameObject;
                    beamOutParticle.transform.position = inGameManager.players[i].transform.position;
                }
                if (i == 0)
                    Invoke("beamOut", 4.0f);
            }
        }
        if (Input.GetKey("escape"))
            Application.Quit();
    }

    private void beamOut() {
        inGameManager.TogglePlayers();
        playersBeamedOut = false;
    }

    private void ResetGame() {
    }

    public void DestroyPlayer(GameObject player) {
        inGameManager.DestroyPlayer(player);
    }
}
