/// Manages Scoreboard UI, triggering changes based on gamestate. Lerp scoreboard onto screen and after a set of time off it
/// 
using UnityEngine;
using Helpers;

public class ScoreboardManager : MonoBehaviour
{
    public InputHandler input;

    private int winCountY;
    private int winCountB;

    public GameObject BlueRound;
    public GameObject BlueMatch;
    public GameObject YellowRound;
    public GameObject YellowMatch;
    public GameObject Tie;

    public GameObject OptionMenu;
    public GameObject OptionRematch;

    private Camera cam;
    private LTDescr tweenIn;
    private LTDescr tweenOut;
    /// <summary>
    /// Seconds the board stays on screen after sliding in, between rounds.
    /// </summary>
    private float updateDelay = 3f;
    private bool startDelay;
    private float updateDelayTimer;
    /// <summary>
    /// Set when the slide-in begins and cleared when the slide-out finishes, so the setup and
    /// slide-in run once per round while the state stays ShowWinner.
    /// </summary>
    private bool roundEndGo;

    private Vector3 originalPos;
    /// <summary>
    /// The board slides in from 50 units left of its resting place and slides out toward 75 units
    /// right of it.
    /// </summary>
    private Vector3 offset;
    private Vector3 rightOffset;

    public GameObject[] BlueChecks;
    public GameObject[] YellowChecks;

    public GameObject BlueThumb;
    public GameObject YellowThumb;

    /// <summary>
    /// Set when the slide-out finishes. The next Update fails the first condition and its else
    /// branch clears the flag, so it holds back the ShowWinner block for one Update only.
    /// </summary>
    private bool awaitingReset;
    private bool waitingForInput;
    private bool isResettingGame;
    private bool isGoingToMenu;

    private void Start()
    {
        cam = FindObjectOfType<Camera>();
        roundEndGo = false;

        // Captured once in Start; every slide position is measured from this resting position.
        originalPos = transform.position;
        offset.x = 50; offset.y = 0; offset.z = 0;
        rightOffset.x = 75; rightOffset.y = 0; rightOffset.z = 0;

        awaitingReset = false;
        waitingForInput = false;
        isResettingGame = false;
    }

    private void Update()
    {
        var theGameState = GlobalValues.global.GameManager.CurrState;
        if (theGameState == InGameManager.InGameStates.ShowWinner && !awaitingReset)
        {
            if (!roundEndGo)
            {
                OptionMenu.SetActive(false);
                OptionRematch.SetActive(false);
                transform.position = originalPos - offset;
                GetComponent<Canvas>().enabled = true;
                roundEndGo = true;
                TriggerTextChange();
                tweenIn = LeanTween.move(gameObject, originalPos, 0.9f);
                tweenIn.setEase(LeanTweenType.easeOutQuart);
                // After the 0.9 second slide-in, the winner's next check mark is shown. winCount
                // indexes the check arrays, so they need one slot per possible win; for example,
                // yellow's second win lights YellowChecks[1].
                tweenIn.onComplete += () => {
                    startDelay = true;
                    if (RoundManager.Winner == RoundManager.WinningTeam.team1)
                    {
                        YellowChecks[winCountY].SetActive(true);
                        winCountY++;
                    }
                    else if (RoundManager.Winner == RoundManager.WinningTeam.team2)
                    {
                        BlueChecks[winCountB].SetActive(true);
                        winCountB++;
                    }
                    updateDelayTimer = 0f;
                    // Between rounds, the board waits updateDelay seconds and then slides out. At
                    // game over, lerpAway shows the end options straight away and input is awaited
                    // instead.
                    if (!RoundManager.GameOver)
                    {
                        Invoke("lerpAway", updateDelay);
                    }
                    else
                    {
                        lerpAway();
                        waitingForInput = true;
                    }
                };
            }
            // Runs on each ShowWinner frame while the end options are shown, until select or
            // deselect is pressed.
            if (waitingForInput)
            {
                WaitForInput();
            }
        }
        else
        {
            awaitingReset = false;
        }
    }

    /// <summary>
    /// Shows one result object for the round or the match. At game over with neither team winning,
    /// none of the objects change, so whatever was shown before stays.
    /// </summary>
    private void TriggerTextChange()
    {
        if (RoundManager.GameOver)
        {
            if (RoundManager.Winner == RoundManager.WinningTeam.team1)
            {
                Tie.SetActive(false);
                BlueRound.SetActive(false);
                YellowRound.SetActive(false);
                BlueMatch.SetActive(false);
                YellowMatch.SetActive(true);
            }
            else if (RoundManager.Winner == RoundManager.WinningTeam.team2)
            {
                Tie.SetActive(false);
                BlueRound.SetActive(false);
                YellowRound.SetActive(false);
                YellowMatch.SetActive(false);
                BlueMatch.SetActive(true);
            }
        }
        else
        {
            if (RoundManager.Winner == RoundManager.WinningTeam.team1)
            {
                Tie.SetActive(false);
                YellowMatch.SetActive(false);
                BlueMatch.SetActive(false);
                BlueRound.SetActive(false);
                YellowRound.SetActive(true);
            }
            else if (RoundManager.Winner == RoundManager.WinningTeam.team2)
            {
                Tie.SetActive(false);
                YellowMatch.SetActive(false);
                BlueMatch.SetActive(false);
                BlueRound.SetActive(true);
                YellowRound.SetActive(false);
            }
            else
            {
                Tie.SetActive(true);
                YellowMatch.SetActive(false);
                BlueMatch.SetActive(false);
                BlueRound.SetActive(false);
                YellowRound.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called twice at game over. The first call comes from the slide-in callback: it shows the
    /// thumb and end options and clears the win counts. The second comes from WaitForInput after
    /// RoundManager.GameOver is cleared, so it takes the slide-out branch.
    /// </summary>
    private void lerpAway()
    {
        if (RoundManager.GameOver)
        {
            if (RoundManager.Winner == RoundManager.WinningTeam.team1)
            {
                YellowThumb.SetActive(true);
            }
            else if (RoundManager.Winner == RoundManager.WinningTeam.team2)
            {
                BlueThumb.SetActive(true);
            }
            OptionMenu.SetActive(true);
            OptionRematch.SetActive(true);
            winCountB = 0;
            winCountY = 0;
        }
        else
        {
            tweenOut = LeanTween.move(gameObject, originalPos + rightOffset, 0.9f);
            tweenOut.setEase(LeanTweenType.easeOutQuart);
            tweenOut.onComplete += () => {
                updateDelayTimer = 0f;
                // Parks the board 150 units left of its resting place (the 50 offset plus 100);
                // the next slide-in starts from originalPos minus offset regardless.
                transform.position = originalPos - offset - (Vector3.right * 100);
                roundEndGo = false;
                startDelay = false;
                awaitingReset = true;
                if (isResettingGame)
                {
                    isResettingGame = false;
                    if (isGoingToMenu)
                    {
                        isGoingToMenu = false;
                        ResetToMenu();
                    }
                    else
                    {
                        ResetGame(true);
                    }
                }
                else
                {
                    // Between rounds, finishing the slide-out is what signals RoundManager to
                    // start the next round.
                    RoundManager.goNextRound = true;
                }
            };
        }
    }

    private void WaitForInput()
    {
        // reset
        if(input.Select())
        {
            // GameOver is cleared before lerpAway runs, so it slides the board out rather than
            // showing the end options again.
            RoundManager.GameOver = false;
            isResettingGame = true;
            isGoingToMenu = false;
            waitingForInput = false;
            lerpAway();
        }
        // back to menu
        if(input.Deselect() || Input.GetKeyDown("escape"))
        {
            RoundManager.GameOver = false;
            isResettingGame = true;
            isGoingToMenu = true;
            waitingForInput = false;
            lerpAway();
        }
    }

    // reset gamestate and round manager
    private void ResetGame(bool isStartingAgain)
    {
        // Clears every check mark and thumb before the game manager reset. isStartingAgain is
        // false when returning to the menu.
        GlobalValues.global.GameManager.CurrState = InGameManager.InGameStates.GroundSetup;
        for(int i = 0; i < BlueChecks.Length; i++)
        {
            BlueChecks[i].SetActive(false);
        }
        for (int i = 0; i < YellowChecks.Length; i++)
        {
            YellowChecks[i].SetActive(false);
        }
        YellowThumb.SetActive(false);
        BlueThumb.SetActive(false);
        GlobalValues.global.GameManager.Reset(true, isStartingAgain);
    }

    private void ResetToMenu()
    {
        ResetGame(false);
        // The game is reset first, and then the main menu route is raised through
        // GameStateHandler.
        GameStateHandler.InvokeEvent(MenuRoutingPath.ToMain);
    }
}
