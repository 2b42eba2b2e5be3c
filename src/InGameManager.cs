/*
 * Sets up and tears down a match: it builds the ground, lights and players, wires events between
 * the ground's GridHolder, the score, the UI and each player's components, and switches what is
 * visible. InitGame builds and wires everything and leaves it hidden; LoadTweakValues and
 * StartGame rely on the players it made. StartGame slides the ground in and spawns beam effects,
 * and the first beam's event calls FinishGameplayInit, which enters Gameplay, shows everything and
 * turns gravity on. Reset goes back to GroundSetup, hides everything and can start the intro
 * again. The methods share groundPlane, players, playerSpawns and uiUpdater.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameManager
{
    /// <summary>
    /// Of these states, this class itself sets only GroundSetup and Gameplay; CurrState can also be
    /// set from outside.
    /// </summary>
    public enum InGameStates { GroundSetup, Init, Gameplay, RoundEnd, ShowWinner, RoundTransition, GameEnd };

    public InGameStates CurrState { get { return currState; } set { currState = value; } }

    /// <summary>
    /// Light prefabs; MakeLights instantiates a copy of each and does not keep the copies.
    /// </summary>
    public GameObject[] lights;
    public List<GameObject> players;
    /// <summary>
    /// Spawn point per player, indexed like players; beams and respawns use the same positions.
    /// </summary>
    Vector3[] playerSpawns;
    GameObject groundPlane;
    UIUpdater uiUpdater;

    bool playersBeamedOut;
    bool isActive;
    bool isResettable;

    InGameStates currState;

    /// <summary>
    /// Only stores the lights; InitGame must run before the methods that use groundPlane or
    /// players.
    /// </summary>
    public InGameManager(GameObject[] theLights)
    {
        lights = theLights;
    }

    public bool IsActive
    {
        get
        {
            return isActive;
        }
    }

    public void AddEvent(BeamFinishedEvent beamEvent)
    {
        beamEvent.AddListener(FinishGameplayInit);
    }

    /// <summary>
    /// Order matters: InitGround creates groundPlane, which the powerup hooks and MakePlayers need,
    /// and uiUpdater is stored before MakePlayers subscribes it to events. Ends with everything
    /// hidden and isActive false.
    /// </summary>
    public void InitGame(Vector3[] spawns, Material[] playerMaterials, Material[] playerDashMaterials,
                         Material playerStunMaterial, ref ScoreChecker score, ref CanvasManager manager, ref UIUpdater updater)
    {
        playersBeamedOut = false;

        isResettable = false;

        MakeLights();
        currState = InGameStates.GroundSetup;
        InitGround(ref score);
        // Each of the four HUD powerup images listens to the grid's powerupCollectedEvent.
        updater.transform.FindChild("T1SpeedPowerup").GetComponent<RadialImage>().AddEvent(
            groundPlane.GetComponent<GridHolder>().powerupCollectedEvent);
        updater.transform.FindChild("T2SpeedPowerup").GetComponent<RadialImage>().AddEvent(
            groundPlane.GetComponent<GridHolder>().powerupCollectedEvent);
        updater.transform.FindChild("T1ReachPowerup").GetComponent<RadialImage>().AddEvent(
            groundPlane.GetComponent<GridHolder>().powerupCollectedEvent);
        updater.transform.FindChild("T2ReachPowerup").GetComponent<RadialImage>().AddEvent(
            groundPlane.GetComponent<GridHolder>().powerupCollectedEvent);
        uiUpdater = updater;
        playerSpawns = spawns;
        MakePlayers(playerMaterials, playerDashMaterials, playerStunMaterial, score, ref manager);
        ToggleVisibility(false);
        isActive = false;

        Debug.Log("initialized game");
        isResettable = true;
    }

    void InitGround(ref ScoreChecker score)
    {
        // Loads the ground prefab from Resources at the origin, tips it -90 degrees about X,
        // positions it and hands the score to its RoundManager.
        groundPlane = Object.Instantiate(Resources.Load("Prefabs/Ground"),
                                    Vector3.zero, Quaternion.identity) as GameObject;
        groundPlane.transform.Rotate(-90f, 0, 0);
        SetGroundPosition();

        RoundManager roundManager = groundPlane.GetComponent<RoundManager>();
        roundManager.init(ref score);
    }

    void MakeLights()
    {
        foreach (GameObject lightObj in lights)
        {
            Object.Instantiate(lightObj);
        }
    }

    /// <summary>
    /// Translate moves along the ground's own axes by default, so the offset applied after raising
    /// it 50 units depends on the rotation from InitGround; Reset calls this to put the ground back
    /// at its start.
    /// </summary>
    void SetGroundPosition()
    {
        groundPlane.transform.position = Vector3.up * 50;
        groundPlane.transform.Translate(-20f, 25f, 0);
    }

    void MakePlayers(Material[] playerMaterials, Material[] playerDashMaterials,
        Material playerStunMaterial, ScoreChecker score, ref CanvasManager manager)
    {
        GridHolder gridHolder = groundPlane.GetComponent<GridHolder>();
        uiUpdater.AddEvent(gridHolder.powerupCollectedEvent);
        uiUpdater.AddEvent(score.scoreEvent);

        // The grid is initialized before the players are created and given a reference to it.
        gridHolder.Initialize();
        groundPlane.GetComponent<PlantManager>().scoreCheck = score;
        players = new List<GameObject>();

        for (int i = 0; i < playerSpawns.Length; i++)
        {
            string prefabPath = "Prefabs/3rd Person";
            // Players alternate prefabs and teams: i % 2 + 1 is 1 for even i and 2 for odd i, so
            // with four spawns P1 and P3 are team 1, and P2 and P4 are team 2.
            if (((i % 2) + 1) == 2)
            {
                prefabPath = "Prefabs/3rd Person 2";
            }

            GameObject player = Object.Instantiate(Resources.Load(prefabPath),
                                            playerSpawns[i], Quaternion.identity) as GameObject;
            // Gravity stays off until FinishGameplayInit runs after the beam effect.
            player.GetComponent<Rigidbody>().useGravity = false;
            player.GetComponentInChildren<TextMesh>().text = "P" + (i + 1);

            // init player input
            PlayerInputHandler playerInput = player.GetComponent<PlayerInputHandler>();
            playerInput.Init();
            // The input handler's PlayerNum counts from 1, while PlayerIdentifier.PlayerNum below
            // counts from 0.
            playerInput.PlayerNum = i + 1;
            manager.AddPlayerInput(ref playerInput);

            player.GetComponent<CameraRelativeMovement>().AddEvent(gridHolder.powerupCollectedEvent);
            PlayerIdentifier playerID = player.GetComponent<PlayerIdentifier>();

            // link data between components of player
            uiUpdater.AddEvent(playerInput.setKeyboardSchemeEvent);
            uiUpdater.AddEvent(playerInput.setControllerSchemeEvent);
            uiUpdater.AddEvent(playerInput.deathEvent);
            score.AddEvent(playerInput.deathEvent);
            player.GetComponent<CutScript>().gridHolder = gridHolder;
            player.GetComponent<CutScript>().Score = score;
            player.GetComponent<CutScript>().AddEvent(gridHolder.powerupCollectedEvent);
            playerID.PlayerNum = i;
            playerID.TeamNum = (i % 2) + 1;
            // The material arrays are indexed by player, so each needs at least as many entries as
            // there are spawns.
            playerID.DefaultMaterial = playerMaterials[i];
            playerID.DashMaterial = playerDashMaterials[i];
            playerID.StunMaterial = playerStunMaterial;

            players.Add(player);
        }
    }

    /// <summary>
    /// Copies movement and cut settings to every player and rebuilds the grid at the configured
    /// size; the players must already exist. SpeedModifier starts at MaxSpeed.
    /// </summary>
    public void LoadTweakValues(TweakValues vals)
    {
        foreach (GameObject player in players)
        {
            CameraRelativeMovement rm = player.GetComponent<CameraRelativeMovement>();

            rm.SpeedMin = vals.MinSpeed;
            rm.SpeedMax = vals.MaxSpeed;
            rm.SpeedModifier = vals.MaxSpeed;

            rm.StunLength = vals.StunLength;

            rm.DashSpeed = vals.DashSpeed;
            rm.DashDistance = vals.DashDistance;
            rm.DashCooldown = vals.DashCooldown;

            rm.AccelerationRate = vals.AccelerationRate;
            rm.MaxAcceleration = vals.MaxAcceleration;

            CutScript cutScript = player.GetComponent<CutScript>();
            cutScript.StakePlacingRadius = vals.StakePlacingRadius;
        }

        GridHolder gridHolder = groundPlane.GetComponent<GridHolder>();
        gridHolder.createGrid(vals.GridSize);
    }

    /** Starting things up */
    public void StartGame()
    {
        groundPlane.SetActive(true);
        GridHolder gridHolder = groundPlane.GetComponent<GridHolder>();
        gridHolder.playMusic();
 
        foreach (GameObject player in players)
        {
            player.GetComponent<Rigidbody>().useGravity = false;
            player.GetComponent<Animator>().SetBool("roundStart", true);
        }
        // The ground moves to Y 0 over three seconds; when it arrives, a beam effect is spawned at
        // each spawn point.
        LTDescr tween = LeanTween.moveY(groundPlane.GetComponent<RectTransform>(), 0, 3);
        tween.setEase(LeanTweenType.easeOutBack);
        tween.onComplete += () =>
        {
            for (int i = 0; i < playerSpawns.Length; i++)
            {
                GameObject beam = Object.Instantiate(Resources.Load("Particle Systems/ps_vfx_beam")) as GameObject;
                beam.transform.position = playerSpawns[i];
                // Only the first beam's BeamEvent is subscribed, so FinishGameplayInit runs once
                // per start, not once per beam.
                if (i == 0) // hacky
                {
                    AddEvent(beam.GetComponent<Beam>().BeamEvent);
                }
            }
        };
    }

    /// <summary>
    /// Reached through the first beam's event, and its argument is ignored. Switches to Gameplay,
    /// shows the ground and places players at their spawns, then turns gravity on so they fall.
    /// </summary>
    void FinishGameplayInit(bool value)
    {
        CurrState = InGameStates.Gameplay;

        ToggleVisibility(true);
        foreach (GameObject player in players)
        {
            player.GetComponent<Rigidbody>().useGravity = true;
        }
    }

    /// <summary>
    /// Returns to GroundSetup and resets the grid. When isEndingGame is set, the round manager and
    /// all UI are reset too; otherwise only the round UI is. Everything is hidden and the ground
    /// repositioned before StartGame replays the intro; without isStartingAgain the music stops
    /// instead. The four powerup images are reset last.
    /// </summary>
    public void Reset(bool isEndingGame, bool isStartingAgain)
    {
        CurrState = InGameStates.GroundSetup;
        groundPlane.GetComponent<GridHolder>().Reset();

        // is ending the game or just ending the round
        if (isEndingGame)
        {
            groundPlane.GetComponent<RoundManager>().ResetManager();
            uiUpdater.ResetAll();
        }
        else
        {
            uiUpdater.ResetRound();
        }


        ToggleVisibility(false); // need this since round manager already called, so plants start unvisible
        // ToggleVisibility turns the global UI on whatever its argument, so it is switched off
        // again here.
        GlobalValues.global.ToggleUI(false);

        SetGroundPosition();

        if (isStartingAgain)
        {
            StartGame();
        }
        else
        {
            groundPlane.GetComponent<GridHolder>().stopMusic();
        }

        uiUpdater.transform.FindChild("T1SpeedPowerup").GetComponent<RadialImage>().reset();
        uiUpdater.transform.FindChild("T2SpeedPowerup").GetComponent<RadialImage>().reset();
        uiUpdater.transform.FindChild("T1ReachPowerup").GetComponent<RadialImage>().reset();
        uiUpdater.transform.FindChild("T2ReachPowerup").GetComponent<RadialImage>().reset();

    }

    /// <summary>
    /// Shows or hides the ground, the grid and every player, and sets isActive to match. Clears
    /// each player's dead flag, and when showing, moves players to their spawns and resets their
    /// CutScript.
    /// </summary>
    public void ToggleVisibility(bool isVisible)
    {
        // The ground takes the new visibility when it differs from the current one.
        if (groundPlane.activeSelf != isVisible)
        {
            groundPlane.SetActive(isVisible);
        }

        isActive = isVisible;

        groundPlane.GetComponent<GridHolder>().ToggleVisibility(isVisible);

        for (int i = 0; i < players.Count; i++)
        {
            bool toggleInputOn;
            // When hiding, only the first player is toggled with input on; when showing, input is
            // passed as off for every player.
            if (i == 0 && !isVisible)
            {
                toggleInputOn = true;
            }
            else
            {
                toggleInputOn = false;
            }

            // set the position in case it was off (vfx not on)
            if (isVisible)
            {
                players[i].transform.position = playerSpawns[i];
                Debug.Log("player pos: " + players[i].transform.position);
            }

            players[i].GetComponent<PlayerToggler>().dead = false;
            TogglePlayer(players[i], isVisible, toggleInputOn);

            if (isVisible)
            {
                players[i].GetComponent<CutScript>().Reset();
            }
        }

        GlobalValues.global.ToggleUI(true);
    }

    void TogglePlayer(GameObject player, bool isVisible, bool toggleInputOn)
    {
        player.GetComponent<PlayerToggler>().ToggleVisibility(isVisible, toggleInputOn);
    }

    /// <summary>
    /// Hides every player with input off, without touching the ground or isActive.
    /// </summary>
    public void TogglePlayers()
    {
        for (int i = 0; i < players.Count; i++)
        {
            TogglePlayer(players[i], false, false);
        }
    }

    public void DestroyPlayer(GameObject player)
    {
        // Objects that are not among this manager's players are ignored.
        if (players.Contains(player))
        {
            player.GetComponent<PlayerToggler>().dead = true;
            TogglePlayer(player, false, false);
            player.GetComponent<Rigidbody>().useGravity = false;
            // Stops the hidden player from falling or drifting while it is out.
            player.GetComponent<Rigidbody>().velocity = Vector3.zero;

            player.GetComponent<EdgeDetection>().Reset(); // because sometimes strangely has info from prev round
            player.GetComponent<CutScript>().RoundEnd();

            // Tells the score and the HUD which team lost a player, and which player it was.
            PlayerInputHandler playerInput = player.GetComponent<PlayerInputHandler>();
            playerInput.deathEvent.Invoke(player.GetComponent<PlayerIdentifier>().TeamNum == 1, playerInput.PlayerNum);
        }
    }
}
