/*
 * Moves a square highlight, two tiles across, over the tile grid from one player's stick input,
 * and records its corners when the player presses cut. UpdateLocation must be called each frame
 * with the grid's tiles in row-major order. It places the highlight from the current index, steps
 * the index at most every 0.25 s per axis, and on Cut fills the four corner indices and positions.
 * It returns true only on that frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerupHighlightInfo : MonoBehaviour {
    public int TopLeftIndex;
    public int TopRightIndex;
    public int BotLeftIndex;
    public int BotRightIndex;
    private Camera theCamera;
    private PlayerInputHandler input;
    private float size;
    private int topLeftCornerIndex;
    private int numSquaresAcross;
    private float currAxisStateV;
    private float currAxisStateH;
    private float moveCounter;
    private Vector3 topLeft;
    private Vector3 topRight;
    private Vector3 botLeft;
    private Vector3 botRight;

    public GameObject cursor;

    public Vector3 TopLeft { get { return topLeft; } }
    public Vector3 TopRight { get { return topRight; } }
    public Vector3 BotLeft { get { return botLeft; } }
    public Vector3 BotRight { get { return botRight; } }

	// Use this for initialization
	void Awake () {
        moveCounter = 0;
        theCamera = FindObjectOfType<Camera>();
        input = GetComponentInParent<PlayerInputHandler>();
        numSquaresAcross = 2;
        // The world size covers two grid squares, and this sets the highlight's x and z scale.
        size = GridHolder.GridSquareSize * numSquaresAcross;
        // This index is numSquaresAcross + NumTilesAcross + 2, which is N + 4 for N tiles across.
        // It is the top-right corner: TopLeftIndex is two less, N + 2, at row 1, column 2.
        topLeftCornerIndex = numSquaresAcross + 1 + GridHolder.NumTilesAcross + 1;

        gameObject.transform.localScale = new Vector3(size, 1f, size);
        cursor.transform.position = Vector3.zero + Vector3.up * 2f;
        currAxisStateV = 0;
        currAxisStateH = 0;
        TopLeftIndex = 0;
        TopRightIndex = 0;
        BotLeftIndex = 0;
        BotRightIndex = 0;
        topLeft = Vector3.zero;
        topRight = Vector3.zero;
        botLeft = Vector3.zero;
        botRight = Vector3.zero;

        // animation of material
        LeanTween.alpha(gameObject, 0.5f, 0);
    }

	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Positions are set from the index before this frame's move, so a step shows up on the next
    /// call.
    /// </summary>
    public bool UpdateLocation(List<GameObject> grid) {
        currAxisStateV = input.MoveV();
        currAxisStateH = input.MoveH();

        cursor.transform.position = grid[topLeftCornerIndex].transform.position;
        gameObject.transform.position = grid[topLeftCornerIndex].transform.position + 
                                        (Vector3.right * size / 2) + (Vector3.back * size / 2);
        // The vertical stick steps the index by ±1 within a row. Before a step left,
        // TopLeftIndex's column must be above 1; before a step right, the corner's column must be
        // below N - 2. The 3×3 set of corner tiles therefore stays off column 0 and column N - 1.
        if (currAxisStateV < -0.4f)
        {
            // A single counter is shared by both axes. Holding both adds time twice per frame, and
            // the counter is not cleared when the stick is released.
            moveCounter += Time.deltaTime;
            if (moveCounter >= 0.25f && ((topLeftCornerIndex - numSquaresAcross) % GridHolder.NumTilesAcross) > 1)
            {
                moveCounter = 0;
                topLeftCornerIndex--;
            }
        } else if (currAxisStateV > 0.4f)
        {
            moveCounter += Time.deltaTime;
            if (moveCounter >= 0.25f && (topLeftCornerIndex % GridHolder.NumTilesAcross) < (GridHolder.NumTilesAcross - 2))
            {
                moveCounter = 0;
                topLeftCornerIndex++;
            }
        }

        if (currAxisStateH < -0.4f)
        {
            moveCounter += Time.deltaTime;
            // The horizontal stick steps a whole row. Before a step, the top row must be above 1
            // to move up, and the bottom row must be below N - 2 to move down, which keeps the
            // corners off rows 0 and N - 1.
            if (moveCounter >= 0.25f && (topLeftCornerIndex / GridHolder.NumTilesAcross) > 1)
            {
                moveCounter = 0;
                topLeftCornerIndex -= GridHolder.NumTilesAcross;
            }
        }
        else if (currAxisStateH > 0.4f)
        {
            moveCounter += Time.deltaTime;
            if (moveCounter >= 0.25f && ((topLeftCornerIndex + GridHolder.NumTilesAcross * numSquaresAcross) / GridHolder.NumTilesAcross) < (GridHolder.NumTilesAcross - 2))
            {
                moveCounter = 0;
                topLeftCornerIndex += GridHolder.NumTilesAcross;
            }
        }

        if (input.Cut())
        {
            // The bottom corners lie numSquaresAcross rows below the top corners. For example,
            // TopLeftIndex N + 2 gives BotLeftIndex 3N + 2.
            TopLeftIndex = topLeftCornerIndex - numSquaresAcross;
            TopRightIndex = topLeftCornerIndex;
            BotLeftIndex = TopLeftIndex + GridHolder.NumTilesAcross * numSquaresAcross;
            BotRightIndex = TopRightIndex + GridHolder.NumTilesAcross * numSquaresAcross;
            topLeft = grid[TopLeftIndex].transform.position;
            topRight = grid[TopRightIndex].transform.position;
            botLeft = grid[BotLeftIndex].transform.position;
            botRight = grid[BotRightIndex].transform.position;
            return true;
        }

        return false;
    }
}
