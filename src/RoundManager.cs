/*
 * Runs the round flow through the shared InGameManager state. During Gameplay, a round ends once
 * the remaining tiles drop to groundLimit or roundEnd is set. In RoundEnd it waits roundEndDelay
 * seconds and then scores the round. In ShowWinner it waits for the static goNextRound flag before
 * resetting. Win counts, the round number and game-over state are static, so they last across
 * resets until ResetManager or a finished game clears them.
 */
using UnityEngine;

public class RoundManager : MonoBehaviour {
    public static int team1WinCount;
    public static int team2WinCount;
    public static int currentRound;
    public static int totalRounds;

    //needs score
    public ScoreChecker scoreCheck;
    public int groundLimit;
    public bool roundOver = false;
    public bool roundEnd = false;
    private float roundEndDelayTimer = 0.0f;
    /// <summary>
    /// These are fixed world positions of four corners. Each is paired with a grid index by its
    /// number, for example pos1 with index1.
    /// </summary>
    private Vector3 pos1 = new Vector3(33.7f, 1, 28.7f);
    private Vector3 pos4 = new Vector3(33.7f, 1, -21.4f);
    private Vector3 pos2 = new Vector3(-16.4f, 1, 28.7f);
    private Vector3 pos3 = new Vector3(-16.4f, 1, -21.4f);
    private int index1 = 550;
    private int index4 = 529;
    private int index2 = 46;
    private int index3 = 25;
    private float roundEndDelay = 5.0f;

    private bool round1Winner;
    private bool round2Winner;
    private bool round3Winner;
    private bool round4Winner;
    private bool round5Winner;
    public static bool goNextRound = false;
    public static WinningTeam Winner;
    public static bool GameOver;

    public enum WinningTeam
    {
        tie,
        team1,
        team2
    };

	// Use this for initialization
	void Start () {
        totalRounds = 2;
    }

    /// <summary>
    /// The last living player found is kept as teamLeft. Any TeamNum other than 1 counts as team
    /// two.
    /// </summary>
    private void oneTeamLeft()
    {
        PlayerIdentifier teamLeft = null;
        bool team1Alive = false;
        bool team2Alive = false;
        for (int i = 0; i < GlobalValues.global.GameManager.players.Count; i++)
        {
            if (!GlobalValues.global.GameManager.players[i].GetComponent<PlayerToggler>().dead)
            {
                if (GlobalValues.global.GameManager.players[i].GetComponent<PlayerIdentifier>().TeamNum == 1)
                {
                    team1Alive = true;
                    teamLeft = GlobalValues.global.GameManager.players[i].GetComponent<PlayerIdentifier>();
                }
                else
                {
                    team2Alive = true;
                    teamLeft = GlobalValues.global.GameManager.players[i].GetComponent<PlayerIdentifier>();
                }
            }
        }

        // When exactly one team is alive, the four lines drawn pos1→pos2→pos3→pos4→pos1 close a
        // loop. That loop is credited to teamLeft's player and flagged with team1Alive.
        if ((!team1Alive && team2Alive) || (!team2Alive && team1Alive))
        {
            GridHolder holder = GetComponent<GridHolder>();
            Debug.Log("Index 1:" + index1);
            holder.AddLine(pos1, pos2, index1, index2, teamLeft.PlayerNum, team1Alive);
            Debug.Log("Index 2:" + index2);
            holder.AddLine(pos2, pos3, index2, index3, teamLeft.PlayerNum, team1Alive);
            Debug.Log("Index 3:" + index3);
            holder.AddLine(pos3, pos4, index3, index4, teamLeft.PlayerNum, team1Alive);
            Debug.Log("Index 4:" + index4);
            holder.AddLine(pos4, pos1, index4, index1, teamLeft.PlayerNum, team1Alive);
            Debug.Log("Rop");
        }

        // This also fires when both teams are dead. The round end then comes 1.5 s later through
        // roundEnd.
        if (!team1Alive || !team2Alive) {
            Invoke("TriggerEnd", 1.5f);
        }
    }

    private void TriggerEnd() {
        roundEnd = true;
    }

	// Update is called once per frame
	void Update () {
        if(GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.Gameplay) {
            GridHolder gHolder = GetComponent<GridHolder>();
            // Either condition moves the game to RoundEnd. Until then the team check runs instead.
            if (gHolder.GetRemainingTiles().Count <= groundLimit || roundEnd) {
                roundOver = true;
                GlobalValues.global.GameManager.CurrState = InGameManager.InGameStates.RoundEnd;
            } else {
                oneTeamLeft();
            }
        } else if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.RoundEnd)
        {
            if (roundOver)
            {
                // The delay is checked only while roundOver is set. Clearing roundOver before
                // EndRound stops a second call during the same RoundEnd.
                roundEndDelayTimer += Time.deltaTime;
                if (roundEndDelayTimer >= roundEndDelay)
                {
                    roundEndDelayTimer = 0.0f;
                    roundOver = false;
                    EndRound();
                }
            }
        } else if (GlobalValues.global.GameManager.CurrState == InGameManager.InGameStates.ShowWinner && goNextRound)
        {
            // Both flags are cleared first so the reset runs only once per request. A tie replays
            // the round without advancing the round number.
            GlobalValues.global.GoToNextRound = false;
            goNextRound = false;
            if (!GameOver)
            {
                Debug.Log("THE RESET YO");
                resetRound(Winner == WinningTeam.tie);
            }
            else
            {
                Debug.Log("do i ever get called? it is an enigma");
                resetRound(false, true);
            }
        }
	}

    public void init(ref ScoreChecker scoreChk) {
        scoreCheck = scoreChk;
        Winner = WinningTeam.tie;
    }

    public void EndRound() {
        // A tie adds to neither count. A strict win adds one to the winner's count.
        if (scoreCheck.Team1Score == scoreCheck.Team2Score) {
            Winner = WinningTeam.tie;
        }
        else if (scoreCheck.Team1Score > scoreCheck.Team2Score) {
            team1WinCount++;
            Winner = WinningTeam.team1;
        } else if (scoreCheck.Team1Score < scoreCheck.Team2Score) {
            team2WinCount++;
            Winner = WinningTeam.team2;
        }

        roundEnd = false;
        
        //check one at a time for a winner
        if (team1WinCount > totalRounds) {
            // The game ends only when a count exceeds totalRounds. With totalRounds 2, the third
            // win ends it.
            Winner = WinningTeam.team1;
            EndGame();
        } else if (team2WinCount > totalRounds) {
            Winner = WinningTeam.team2;
            EndGame();
        }

        GlobalValues.global.GameManager.CurrState = InGameManager.InGameStates.ShowWinner;
    }

    private void EndGame() {
        GameOver = true;
    }

    private void resetRound(bool tie, bool teamWon = false) {
        GlobalValues.global.GameManager.CurrState = InGameManager.InGameStates.RoundTransition;
        // After a game win, the increment here is undone because the reset below sets currentRound
        // back to 0.
        if (!tie)
            currentRound++;
        // reset Wincount for new game
        if (teamWon) {
            team1WinCount = 0;
            team2WinCount = 0;
            currentRound = 0;
            GameOver = false;
        }

        // The game manager carries out the reset, and is told whether a whole game was won.
        GlobalValues.global.GameManager.Reset(teamWon, true);
    }

    /// <summary>
    /// Clears all the static match state, so it returns to the start of a new match.
    /// </summary>
    public void ResetManager() {
        Debug.Log("resetting the manager");
        currentRound = 0;
        team1WinCount = 0;
        team2WinCount = 0;
        GameOver = false;
        Winner = WinningTeam.tie;
    }
}
