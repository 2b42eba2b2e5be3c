/*
 * Runs the in-game HUD: team scores and bars, score popups, powerup and player-scheme labels, and
 * round and game-end messages. The AddEvent overloads register private handlers, which is how game
 * events reach it. Points pass through three stages. SetScoreText adds them to a pending total and
 * plays a popup, the popup's end turns that pending total into the target, and Update steps the
 * shown score toward the target each frame while resizing the bars. Update also polls the game
 * manager's state to fade the canvas and to show end text once per state, and ResetRound clears
 * the round flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUpdater : MonoBehaviour {
    /// <summary>
    /// Score at which a bar gains its full extra 700 units of width.
    /// </summary>
    public float maxScore = 7500;

    public Text[]     playerText;
    public Material[] teamColors;

    public Text[] scoreText;
    public bool ChangeTeamTextColor;

    /// <summary>
    /// Offset added to player labels not in the first team color: r, g and b each drop by 0.25, and
    /// because this Color constructor sets alpha to 1, alpha rises by 1.
    /// </summary>
    private Color redMod;

    /// <summary>
    /// team1Score is the value shown and used for the bar, team1ScoreLerp is the target it climbs
    /// toward, and team1TempLerp is the running total, including points whose popup has not
    /// finished.
    /// </summary>
    private float team1Score;
    private float team2Score;

    private float team1TempLerp; // Pending totals until the score popup finishes
    private float team2TempLerp;

    private float team1ScoreLerp;   
    private float team2ScoreLerp;

    /// <summary>
    /// Cleared while a canvas fade runs, so repeated Update or Invoke calls start no second fade
    /// until onComplete sets it again.
    /// </summary>
    private bool shouldTweenAlpha;

    private GameObject powerupText;

    private GameObject scorePopupTeam1;
    private GameObject scorePopupTeam2;

    private Vector3 scorePopup1Pos;
    private Vector3 scorePopup2Pos;

    private float t1StartWidth;
    private float t2StartWidth;

    private GameObject roundBeginBanner;

    private GameObject roundEndText;

    private GameObject t1ScoreBar;
    private GameObject t2ScoreBar;

    private Canvas uiCanvas;
    private Canvas roundTallyCanvas;

    private LTDescr roundTextTween;

    private bool roundEndTweenStarted;
    private bool showWinnerTweenStarted;
    private bool gameEndTweenStarted;

    private GameObject t1Rounds;
    private GameObject t2Rounds;

    private void Awake ()
    {
        Debug.Log("UI updater awake");
        //Individual Score value
        team1Score = 0.0f;
        team2Score = 0.0f;

        team1TempLerp = 0.0f;
        team2TempLerp = 0.0f;

        team1ScoreLerp = 0.0f;
        team2ScoreLerp = 0.0f;

        shouldTweenAlpha = true;

        // Children are found by name, and a missing child throws here because .gameObject is read
        // from a null result.
        powerupText = transform.FindChild("PowerupText").gameObject;
        // A zero-duration alpha tween hides each text at startup until it is needed.
        LeanTween.alphaText(powerupText.GetComponent<Text>().rectTransform, 0f, 0f);

        scorePopupTeam1 = transform.FindChild("ScorePopupTeamOne").gameObject;
        LeanTween.alphaText(scorePopupTeam1.GetComponent<Text>().rectTransform, 0f, 0f);

        // Popup start positions are saved so each popup can be snapped back before it plays again.
        scorePopup1Pos = scorePopupTeam1.transform.position;

        scorePopupTeam2 = transform.FindChild("ScorePopupTeamTwo").gameObject;
        LeanTween.alphaText(scorePopupTeam2.GetComponent<Text>().rectTransform, 0f, 0f);
        scorePopup2Pos = scorePopupTeam2.transform.position;

        roundEndText = transform.FindChild("RoundEndText").gameObject;
        LeanTween.alphaText(roundEndText.GetComponent<Text>().rectTransform, 0f, 0f);

        t1ScoreBar = transform.FindChild("T1ScoreMask").gameObject;
        t2ScoreBar = transform.FindChild("T2ScoreMask").gameObject;

        // The starting widths are the bars' minimum, and Update adds score-based width on top of
        // them.
        t1StartWidth = t1ScoreBar.GetComponent<RectTransform>().rect.width;
        t2StartWidth = t2ScoreBar.GetComponent<RectTransform>().rect.width;

        int i;

        //Player ID Text
        for (i = 0; i < playerText.Length; i++)
            playerText[i].text = string.Empty;

        // Lowers r, g and b by 0.5, and because this constructor sets alpha to 1, adding it raises
        // the team color's alpha by 1.
        Color colorToAdd = new Color (-0.5f, -0.5f, -0.5f);

        //Set default global score to 0
        for (i = 0; i < scoreText.Length; i++)
        {
            // With ChangeTeamTextColor set, scoreText[i] uses teamColors[i], so teamColors needs
            // at least as many entries as scoreText.
            if (ChangeTeamTextColor)
            {
                scoreText[i].color = teamColors[i].color + colorToAdd;
            }

            // Update replaces this label with a team-named one the first time that team's shown
            // score changes.
            scoreText[i].text = "Team " + (i + 1) + ": 0";
        }

        redMod = new Color (-0.25f, -0.25f, -0.25f);

        roundBeginBanner = transform.FindChild("RoundBeginBanner").gameObject;

        uiCanvas = GetComponent<Canvas>();

        showWinnerTweenStarted = false;
        roundEndTweenStarted = false;
        gameEndTweenStarted = false;

        t1Rounds = transform.FindChild("TeamOneWins").gameObject;
        t2Rounds = transform.FindChild("TeamTwoWins").gameObject;
    }

    void Start() {
        ResetAll();
    }


    void Update()
    {
        // The canvas fades in only from full transparency, so a canvas caught mid-fade-out is left
        // alone until that fade ends.
        if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.Gameplay) {
            if(Mathf.Approximately(GetComponent<CanvasGroup>().alpha,0f) && shouldTweenAlpha) {
                shouldTweenAlpha = false;
                LTDescr fadeInCanvas = LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, 1f);
                fadeInCanvas.onComplete = () => {
                    shouldTweenAlpha = true;
                };
            }
            

        } else if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.GameEnd) {
            // Every Update frame in these states queues another call, and inGameCanvasTween's
            // alpha and flag checks let only the first due call start the two-second fade-out.
            Invoke("inGameCanvasTween", 1f);
            if (!gameEndTweenStarted) {
                gameEndTweenStarted = true;
                // At game end the text fades in over one second and out over another, once.
                // ResetRound does not clear gameEndTweenStarted.
                LTDescr endTextFadeIn = LeanTween.alphaText(roundEndText.GetComponent<Text>().rectTransform, 1f, 1f);
                endTextFadeIn.onComplete = () => {
                    LeanTween.alphaText(roundEndText.GetComponent<Text>().rectTransform, 0f, 1f);
                };
            }
        } else if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.RoundEnd) {   
            Invoke("inGameCanvasTween", 1f);
            
            if (!roundEndTweenStarted) {
                roundEndTweenStarted = true;
                // The "Round Over!" banner is skipped once RoundManager reports the game over. The
                // end text fades in either way and, unlike the other two states, is not faded out
                // here.
                if (!RoundManager.GameOver) {
                    roundBeginBanner.GetComponent<Banner>().ResetBanner("Round Over!");
                }
                LeanTween.alphaText(roundEndText.GetComponent<Text>().rectTransform, 1f, 1f);
            }
            
        } else if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.ShowWinner && !showWinnerTweenStarted) {
            showWinnerTweenStarted = true;
            LTDescr winnerTextFadeIn = LeanTween.alphaText(roundEndText.GetComponent<Text>().rectTransform, 1f, 1f);
            winnerTextFadeIn.onComplete = () => {
                LeanTween.alphaText(roundEndText.GetComponent<Text>().rectTransform, 0f, 1f);
            };
        }

        // Width is the start width plus 700 times the score's share of maxScore, clamped. With a
        // start width of 100 and maxScore 7500, a score of 3750 gives 100 + 350 = 450, and any
        // score of 7500 or more gives 800.
        t1ScoreBar.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Clamp(t1StartWidth + (team1Score/maxScore)*700, t1StartWidth, t1StartWidth + 700));
        t2ScoreBar.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Clamp(t2StartWidth + (team2Score/maxScore)*700, t2StartWidth, t2StartWidth + 700));

        // Targets are sums of rounded points, so Ceil lands on them exactly and the climb stops.
        // From 0 toward a target of 100, the shown score goes 10, 19, 35, 58, 83, 98, 100,
        // speeding up as the ratio grows. A shown score above its target gives a ratio over 1, and
        // Lerp clamps that, so the score jumps straight to the target.
        if (team1Score != team1ScoreLerp) {
            // Smooth out transition between scores; rounding up keeps a small gap from sticking
            team1Score = Mathf.Ceil(Mathf.Lerp(team1Score, team1ScoreLerp, Mathf.Max(team1Score/team1ScoreLerp, 0.1f)));
            scoreText[0].text = "Yellow Team: " + team1Score;
            // The clip restarts on every step of the climb, so one change plays it several times
            // in quick succession.
            GetComponent<AudioSource>().Play();
        }
        if (team2Score != team2ScoreLerp) {
            team2Score = Mathf.Ceil(Mathf.Lerp(team2Score, team2ScoreLerp, Mathf.Max(team2Score/team2ScoreLerp, 0.1f)));
            scoreText[1].text = "Blue Team: " + team2Score;
            GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Invoked by name from Update, so renaming this method means changing those strings too.
    /// </summary>
    private void inGameCanvasTween() {
        if(Mathf.Approximately(GetComponent<CanvasGroup>().alpha,1f) && shouldTweenAlpha) {
            shouldTweenAlpha = false;
            LTDescr fadeOutCanvas = LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 2f);
            fadeOutCanvas.onComplete = () => {
                shouldTweenAlpha = true;
            };
        }     
            
    }

    /// <summary>
    /// Each overload subscribes one private handler to the event passed in, and that is the only
    /// way the handlers below get called.
    /// </summary>
    public void AddEvent(SetKeyboardSchemeEvent keyboardEvent) {
        keyboardEvent.AddListener(SetKeyboardScheme);
    }

    public void AddEvent(SetControllerSchemeEvent controllerEvent) {
        controllerEvent.AddListener(SetControllerScheme);
    }

    public void AddEvent(DeathEvent deathEvent) {
        deathEvent.AddListener(SetDeathText);
    }

    public void AddEvent(ScoreUpdateEvent scoreEvent) {
        scoreEvent.AddListener(SetScoreText);
    }

    public void AddEvent(PowerupCollectedEvent powerupEvent) {
        powerupEvent.AddListener(UpdatePowerupText);
    }

    private void UpdatePowerupText(bool isTeamOne, HandlePowerup.PowerupType powerupType) {
        // Powerup pickups outside gameplay show nothing.
        if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.Gameplay) {
            // Cancelling first stops any earlier fade, so a new pickup restarts the three-second
            // fade from full alpha.
            LeanTween.cancel(powerupText);
            if (isTeamOne) {
                powerupText.GetComponent<Text>().color = Color.yellow;
                powerupText.GetComponent<Text>().text = "YELLOW TEAM";
            } else {
                powerupText.GetComponent<Text>().color = Color.cyan;
                powerupText.GetComponent<Text>().text = "BLUE TEAM";
            }

            // Other powerup types show just the team name.
            if (powerupType == HandlePowerup.PowerupType.Speed) {
                powerupText.GetComponent<Text>().text += " +SPEED";
            } else if (powerupType == HandlePowerup.PowerupType.FastTether) {
                powerupText.GetComponent<Text>().text += " +FAST TETHER";
            } else if (powerupType == HandlePowerup.PowerupType.Radius) {
                powerupText.GetComponent<Text>().text += " +STAKE RADIUS";
            }
            LeanTween.alphaText(powerupText.GetComponent<Text>().rectTransform, 1f, 0f);
            LeanTween.alphaText(powerupText.GetComponent<Text>().rectTransform, 0f, 3f);
        }
    }

    private void SetDeathText(bool isTeamOne, int playerNum) {
        string endText = "eliminated";
        FormatPlayerSchemeText(playerNum, endText);
    }

    /// <summary>
    /// A config outside these four leaves the label empty.
    /// </summary>
    private void SetKeyboardScheme(int playerNum, InputHandler.KeyConfig config) {
        string endText = string.Empty;
        switch (config) {
            case InputHandler.KeyConfig.WASD:
                endText = "WASD - Click";
                break;
            case InputHandler.KeyConfig.Arrows:
                endText = "Arrow keys - Space";
                break;
            case InputHandler.KeyConfig.IJKL:
                endText = "IJKL - O";
                break;
            case InputHandler.KeyConfig.TFGH:
                endText = "TFGH - Y";
                break;
        }

        FormatPlayerSchemeText(playerNum,endText);
    }

    private void SetControllerScheme(int playerNum, XboxCtrlrInput.XboxController controller) {
        string endText = "Controller ";
        switch (controller) {
            case XboxCtrlrInput.XboxController.First:
                endText += "One";
                break;
            case XboxCtrlrInput.XboxController.Second:
                endText += "Two";
                break;
            case XboxCtrlrInput.XboxController.Third:
                endText += "Three";
                break;
            case XboxCtrlrInput.XboxController.Fourth:
                endText += "Four";
                break;
        }

        FormatPlayerSchemeText(playerNum, endText);
    }

    // Set override text of player numerical IDs    
    private void FormatPlayerSchemeText(int playerNum, string endText) {
        // playerNum is 1-based, so player 1 writes playerText[0]; numbers of zero or less, or
        // beyond playerText, are ignored.
        int textIndex = playerNum - 1;
        if (playerNum > 0 && textIndex < playerText.Length) {

            // player text color updater
            playerText[textIndex].text = endText;
            // The color index wraps around the color count. With two colors, players 1 and 3 get
            // teamColors[0] unchanged, while players 2 and 4 get teamColors[1] plus redMod.
            playerText[textIndex].color = teamColors[textIndex % teamColors.Length].color;
            if (textIndex % teamColors.Length != 0) {
                playerText[textIndex].color += redMod;    // Darken the other team's text
            }
            
        }
    }

    //Set override text of Global score
    private void SetScoreText(bool isTeamOne, float pointsToAdd) {
        // Points are rounded before adding, for example 12.6 becomes 13, so totals stay whole and
        // the climb in Update can meet them exactly.
        float roundedScorePoints = Mathf.Round(pointsToAdd);
        if (isTeamOne) {
            team1TempLerp += roundedScorePoints;
            // The popup shows only this event's points, and the running total waits until the
            // popup's last tween ends.
            activateScorePopupTeam1(roundedScorePoints);
        } else {
            team2TempLerp += roundedScorePoints;
            activateScorePopupTeam2(roundedScorePoints);
        }
    }

    private void activateScorePopupTeam1(float score) {
        // A new event cancels the running popup's tweens, so that popup's completion never runs.
        // The pending total still becomes the target when this newer popup completes.
        LeanTween.cancel(scorePopupTeam1);
        resetScoreText1();
        scorePopupTeam1.GetComponent<Text>().text = score.ToString();
        
        // The popup grows to double size while fading in over 0.75 seconds; then
        // scoreText1TweenDone shrinks, fades and moves it for another 0.75 seconds.
        LeanTween.scale(scorePopupTeam1.GetComponent<Text>().rectTransform, Vector3.one*2f, 0.75f);
        LTDescr fadeInTween = LeanTween.alphaText(scorePopupTeam1.GetComponent<Text>().rectTransform, 1f, 0.75f);
        fadeInTween.onComplete = scoreText1TweenDone;
    }

    private void activateScorePopupTeam2(float score) {
        LeanTween.cancel(scorePopupTeam2);
        resetScoreText2();
        scorePopupTeam2.GetComponent<Text>().text = score.ToString();

        LeanTween.scale(scorePopupTeam2.GetComponent<Text>().rectTransform, Vector3.one*2f, 0.75f);
        LTDescr fadeInTween = LeanTween.alphaText(scorePopupTeam2.GetComponent<Text>().rectTransform, 1f, 0.75f);
        fadeInTween.onComplete = scoreText2TweenDone;
    }

    private void scoreText1TweenDone() {
        LeanTween.scale(scorePopupTeam1.GetComponent<Text>().rectTransform, Vector3.zero, 0.75f);
        LeanTween.alphaText(scorePopupTeam1.GetComponent<Text>().rectTransform, 0f, 0.75f);
        // This tween's completion commits the pending total, so points start climbing about 1.5
        // seconds after the score event.
        LTDescr moveUp = LeanTween.moveY(scorePopupTeam1.GetComponent<Text>().rectTransform, 0f, 0.75f);
        moveUp.onComplete = scoreText1Complete;
    }
    private void scoreText2TweenDone() {
        LeanTween.scale(scorePopupTeam2.GetComponent<Text>().rectTransform, Vector3.zero, 0.75f);
        LeanTween.alphaText(scorePopupTeam2.GetComponent<Text>().rectTransform, 0f, 0.75f);
        LTDescr moveUp = LeanTween.moveY(scorePopupTeam2.GetComponent<Text>().rectTransform, 0f, 0.75f);
        moveUp.onComplete = scoreText2Complete;
    }
    private void resetScoreText1() {
        scorePopupTeam1.transform.position = scorePopup1Pos;
        scorePopupTeam1.GetComponent<Text>().rectTransform.localScale = Vector3.one;
    }
    private void resetScoreText2() {
        scorePopupTeam2.transform.position = scorePopup2Pos;
        scorePopupTeam2.GetComponent<Text>().rectTransform.localScale = Vector3.one;
    }

    private void scoreText1Complete() {
        scorePopupTeam1.transform.position = scorePopup1Pos;
        scorePopupTeam1.GetComponent<Text>().rectTransform.localScale = Vector3.one;
        // Promotes the pending total to the target that Update climbs toward.
        team1ScoreLerp = team1TempLerp;
    }
    private void scoreText2Complete() {
        scorePopupTeam2.transform.position = scorePopup2Pos;
        scorePopupTeam2.GetComponent<Text>().rectTransform.localScale = Vector3.one;
        team2ScoreLerp = team2TempLerp;
    }

    // For beginning of round
    public void ResetRound() {
        // Win counts and the round number are read from RoundManager at call time, so the banner
        // shows currentRound plus one, such as "Round 1" when it is 0. Clearing the round flags
        // lets the next round end show its text again.
        resetScoreText1();
        resetScoreText2();
        t1Rounds.GetComponent<Text>().text = "Rounds Won: " + RoundManager.team1WinCount;
        t2Rounds.GetComponent<Text>().text = "Rounds Won: " + RoundManager.team2WinCount;
        team1Score = 0f;
        team2Score = 0f;
        team1TempLerp = 0f;
        team2TempLerp = 0f;
        team1ScoreLerp = 0f;
        team2ScoreLerp = 0f;
        roundEndTweenStarted = false;
        showWinnerTweenStarted = false;
        roundBeginBanner.GetComponent<Banner>().ResetBanner("Round " + (RoundManager.currentRound + 1));
    }
    public void ResetAll() {
        // Does only what ResetRound does, so gameEndTweenStarted stays set.
        ResetRound();
    }
} 
