/*
 * Finds the grid tile nearest to a point projected ahead of the player and stores that tile's
 * position and index for stake placement. tileArray2d lists column numbers per row and only sets
 * the loop bounds. A tile's index is its column plus gridSize times its row. Border tiles and
 * holes are never chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutSnapToEdge : MonoBehaviour
{
    public Vector3 SnapPoint;
    public float SnapDist = 5.0f;
    public int GridIndex;

    private List<List<int>> tileArray2d;

    AudioSource highlightAudio;
    void Start ()
    {
        highlightAudio = GetComponent<AudioSource>();
        tileArray2d = new List<List<int>>();
        for (int j = 0; j < GridHolder.NumTilesAcross; j++)
        {
            tileArray2d.Add(new List<int>());
            for (int i = 0; i < GridHolder.NumTilesAcross; i++)
            {
                tileArray2d[j].Add(i);
            }
        }
    }

    /// <summary>
    /// The threshold starts at 5 and shrinks to each better distance, for example i = 3, j = 2 with
    /// gridSize 10 gives index 23; with no eligible tile within 5, SnapPoint and GridIndex keep
    /// their previous values.
    /// </summary>
    public void CheckForSnap(GridHolder gridHolder, GameObject player, int gridSize, Vector3 snapForward, float stakePlacingRadius)
    {
        SnapDist = 5.0f;
        if (tileArray2d != null)
        {
            for (int j = 0; j < tileArray2d.Count; j++)
            {
                for (int i = 0; i < tileArray2d[j].Count; i++)
                {
                    int currIndex = (i + (gridSize * j));
                    if (Vector3.Distance(player.transform.position + snapForward * stakePlacingRadius, gridHolder.Tiles[(i + (gridSize * j))].transform.position) < SnapDist
                        && i != 0 && j != 0 && i != GridHolder.NumTilesAcross - 1 && j != GridHolder.NumTilesAcross - 1 &&
                        !gridHolder.checkIfHole(currIndex))
                    {
                        SnapDist = Vector3.Distance(player.transform.position + snapForward * stakePlacingRadius, gridHolder.Tiles[(i + (gridSize * j))].transform.position);
                        SnapPoint = gridHolder.Tiles[(i + (gridSize * j))].transform.position;
                        GridIndex = i + (gridSize * j);
                    }
                }
            }
        }
    }
}
