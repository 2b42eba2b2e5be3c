/*
 * Runs the team selection lobby, where each menu input can claim the first free join box, release
 * it, back out to the main menu or start the game. boxes maps each box index to the controller
 * number holding it, and that same index picks the PlayerInputHandler to remap. So playerInputs
 * must be added in the same order as JoinBoxes. AddMenuInputs must be called before the screen is
 * active, because Update and CheckGameState read menuInputs. A ten-frame delay gates input each
 * time the screen is entered.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamSelectScreen : MenuTag {
    private InputManager menuInputs;
    private List<PlayerInputHandler> playerInputs;

    public GameObject[] JoinBoxes;
    [SerializeField]
    private GameObject startBanner;

    // -1 = no player in box
    private int[] boxes;

    /// <summary>
    /// Number of claimed boxes, kept in step with boxes by ChangeConfig and RevertConfig.
    /// </summary>
    private int numSelected;
    private int inputDelay;
    /// <summary>
    /// inputDelay and currDelayTime count Update calls, so the wait is measured in frames rather
    /// than seconds.
    /// </summary>
    private int currDelayTime;
    private bool canChange;

    private AudioSource select;
    private AudioSource back;

    /// Run at start up ///
    protected override void Awake() {
        base.Awake();

        // At least two AudioSources must be on this object: the first plays on select and the
        // second on back.
        select = GetComponents<AudioSource>()[0];
        back = GetComponents<AudioSource>()[1];

        inputDelay = 10;
        currDelayTime = inputDelay;
        canChange = false;
        isMenu = true;

        // boxes is sized from JoinBoxes, so JoinBoxes must be assigned in the inspector before
        // Awake runs.
        boxes = new int[JoinBoxes.Length];
        for (int i = 0; i < boxes.Length; i++) {
            boxes[i] = -1;
        }
        playerInputs = new List<PlayerInputHandler>();
        startBanner.SetActive(false);        
    }

    protected override void CheckGameState(GameState newState) {
        base.CheckGameState(newState);

        // Re-entering the screen frees every box held by a menu input and restarts the delay, so
        // earlier selections never carry over.
        if (newState == GameState.TeamSelectScreen) {
            currDelayTime = inputDelay;
            canChange = false;

            List<InputHandler> inputs = menuInputs.MenuInputHandlers;
            foreach(InputHandler input in inputs) { RevertConfig(input.ControllerNum); }
            startBanner.SetActive(false);
        }
    }

    /// Functions for manager ///
    public void AddMenuInputs(ref InputManager theInputs) {
        menuInputs = theInputs;
    }
    public void AddPlayerInput(ref PlayerInputHandler input) {
        playerInputs.Add(input);
    }

    private void Update() {
        if (isActive) {
            // Delay the time changes
            if (!canChange) {
                // With inputDelay at 10, it takes ten decrements to reach 0, so input is first
                // read on the tenth Update after entry, in that same frame.
                currDelayTime--;

                if (currDelayTime <= 0) {
                    canChange = true;
                    currDelayTime = inputDelay;
                }
            }

            if (canChange) {
                List<InputHandler> inputs = menuInputs.MenuInputHandlers;
                // Select is checked before deselect, so an input that does both in one frame
                // claims a box and then frees it again.
                foreach (InputHandler input in inputs) {
                    // Change box to Selected if not already
                    if (input.Select()) {
                        ChangeConfig(input);
                        select.Play();
                    }

                    // Revert only if player selected earlier
                    if (input.Deselect()) {
                        // When no box is claimed by anyone, deselect leaves for the main menu;
                        // otherwise it frees this controller's box if it holds one.
                        if (numSelected > 0) {
                            RevertConfig(input.ControllerNum);
                            back.Play();
                        } else { GameStateHandler.InvokeEvent(MenuRoutingPath.ToMain); }
                    }

                    // Only start if at least one player selected
                    if (input.StartGame() && numSelected > 0) {
                        // Starting needs only one claimed box, even though the banner appears only
                        // when every box is taken.
                        GameStateHandler.InvokeEvent(MenuRoutingPath.StartGame);
                    }
                }
            }
        }
    }

    private void ChangeConfig(InputHandler menuInput) {
        Debug.Log("change config");
        JoinBox currBox = null;
        bool isTeamOne = false;
        // Don't run if player already selected a box
        foreach (int num in boxes) {
            if (num == menuInput.ControllerNum) {
                return;
            }
        }

        // Look for open join boxes
        for (int i = 0; i < boxes.Length; i++) {
            if (boxes[i] == -1) {
                currBox = JoinBoxes[i].GetComponent<JoinBox>();
                boxes[i] = menuInput.ControllerNum;

                // Boxes 0 and 2 will be team one
                isTeamOne = (i%2 == 0);

                // Assign input to player
                SetPlayerInput(menuInput, i);
                
                canChange = false;
                numSelected++;

                break;
            }
        }
        // Update box if one was found
        if (currBox != null)  {
            canChange = true;
            // Controller number 0 is treated as the keyboard, so ChangeToSelected receives true
            // for any other controller number.
            int keyboard = 0;
            bool selfHasKeyboard = (menuInput.ControllerNum == keyboard);
            currBox.ChangeToSelected(!selfHasKeyboard, isTeamOne);
        }

        // Check if game can start
        if (numSelected == boxes.Length) {
            // The banner shows only when every box is filled, for example four of four.
            startBanner.SetActive(true);
        }
    }

    private void SetPlayerInput(InputHandler menuInput, int playerIndex) {
        // playerIndex is the box index, so playerInputs needs at least as many entries as
        // JoinBoxes.
        PlayerInputHandler pIH = playerInputs[playerIndex];
        pIH.RemapInputs(menuInput.UseKeyboard, menuInput.ControllerNum);
    }

    private void RevertConfig(int controllerNum) {
        JoinBox currBox = null;
        // ChangeConfig's early return keeps each controller in at most one box, so stopping at the
        // first match frees the whole claim.
        for (int i = 0; i < boxes.Length; i++) {
            if (boxes[i] == controllerNum) {
                currBox = JoinBoxes[i].GetComponent<JoinBox>();
                currBox.ChangeToUnselected();

                // Unbinding the handler at the box's index undoes what SetPlayerInput did for that
                // box.
                playerInputs[i].SetNullInput();

                boxes[i] = -1;
                numSelected--;

                break;
            }
        }

        // A freed slot means the lobby is no longer full, so the start banner is hidden.
        if (currBox != null && startBanner.activeSelf) {
            startBanner.SetActive(false);
        }
    }
}
