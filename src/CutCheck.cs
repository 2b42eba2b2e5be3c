/*
 * Finds a closed loop of linked grid points along a cut and reduces it to the outline of a hole.
 * FindTrueEndpoints trims dead-end endpoints inward along the list of intermediate points. One of
 * the two ListTraversal overloads then runs a breadth-first search over each GridPointInfo's
 * connections, and each Node records which point it came from and through which connection slot.
 * On success, WorkBackThroughList follows those links from the point reached back to the start,
 * marks each point as part of the hole and fills checkedPts. Simplify then cuts checkedPts down to
 * the points where the arrival direction changes, and CheckedPoints exposes the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One search entry: Value is a grid index, FromIndex is the index it was reached from, and
/// FromDirection is the predecessor's connection slot, cast to PointDirection. Following FromIndex
/// through the closed list rebuilds the path.
/// </summary>
public class Node
{
    public int Value;
    public int FromIndex;
    public PointDirection FromDirection;

    public Node(int value)
    {
        Value = value;
        FromIndex = -1; // sentinel - shouldn't be traversed backwards after init
        FromDirection = PointDirection.None;
    }

    public Node(int value, int fromIndex, PointDirection fromDir)
    {
        Value = value;
        FromIndex = fromIndex;
        FromDirection = fromDir;
    }
}

public class CutCheck : MonoBehaviour
{
    /// <summary>
    /// World positions of the points Simplify keeps, added in the same order as the simplified
    /// checkedPts.
    /// </summary>
    private List<Vector3> currCutPts;
    /// <summary>
    /// Grid points of the last loop found, ordered from the point the search reached back to the
    /// start; after Simplify only the points where the direction changes remain.
    /// </summary>
    List<GridPointInfo> checkedPts;

    public List<GridPointInfo> CheckedPoints
    {
        get
        {
            return checkedPts;
        }
    }

	// Use this for initialization
	void Start () 
    {
        // Both lists must exist before any traversal, since WorkBackThroughList clears and fills
        // them.
        currCutPts = new List<Vector3>();
        checkedPts = new List<GridPointInfo>();
	}

    /// <summary>
    /// Moves each dead-end endpoint (ConnectionCount 1) inward along intermediates, changing that
    /// list in place: the start pops from the front and the end from the back until a point with a
    /// different count appears or the list runs out. Example: start 5 with count 1 and
    /// intermediates [6, 7, 8], where 6 has count 1 and 7 has count 3, gives trueStart 7 and leaves
    /// [8].
    /// </summary>
    public void FindTrueEndpoints(GridHolder gridHolder, int startPt, int endPt, ref List<int> intermediates, 
        out int trueStart, out int trueEnd, out int startConnectionCount, out int endConnectionCount)
    {
        trueStart = startPt;
        trueEnd = endPt;
        startConnectionCount = gridHolder.cutGrid[startPt].GetComponent<GridPointInfo>().ConnectionCount;
        endConnectionCount = gridHolder.cutGrid[endPt].GetComponent<GridPointInfo>().ConnectionCount;

        if (startConnectionCount == 1) // start pt is a deadend
        {
            while (startConnectionCount == 1 && intermediates.Count > 0)
            {
                trueStart = intermediates[0];
                intermediates.RemoveAt(0);
                startConnectionCount = gridHolder.cutGrid[trueStart].GetComponent<GridPointInfo>().ConnectionCount;
            }
        }
        // End trimming is skipped when start trimming has already landed on the end point.
        if (endConnectionCount == 1 && trueStart != endPt)
        {
            while (endConnectionCount == 1 && intermediates.Count > 0)
            {
                trueEnd = intermediates[intermediates.Count - 1];
                intermediates.RemoveAt(intermediates.Count - 1);
                endConnectionCount = gridHolder.cutGrid[trueEnd].GetComponent<GridPointInfo>().ConnectionCount;
            }
        }
    }

    /// <summary>
    /// Breadth-first search from startIndex to endIndex that has to go round a loop: a direct link
    /// between the two is not followed, and dead-end neighbours are never queued. Returns true and
    /// rebuilds the path into checkedPts when endIndex is reached.
    /// </summary>
    public bool ListTraversal(List<GameObject> cutGrid, int startIndex, int endIndex)
    {
        Debug.Log("list traversal - no inter");

        LinkedList<Node> openList = new LinkedList<Node>();
        LinkedList<Node> closedList = new LinkedList<Node>();
        Node node = new Node(startIndex);
        openList.AddLast(node);

        // currPt starts as the start node, so when startIndex equals endIndex the loop never runs,
        // the method returns true and the one-point path leaves checkedPts empty.
        Node currPt = openList.First.Value;
        while (currPt.Value != endIndex && openList.Count > 0)
        {
            currPt = openList.First.Value;
            closedList.AddLast(openList.First.Value);
            openList.RemoveFirst();

            if (currPt.Value == endIndex)
                break;

            int[] connections = getGridPointInfo(cutGrid, currPt.Value).ConnectionIndices;

            for (int i = 0; i < connections.Length; i++)
            {
                int index = connections[i];
                if (index == -1)
                    continue;
                // A direct start-to-end link is stored on the start node, with its direction
                // reversed, as the edge that closes the loop, and the search goes on looking for
                // another route.
                if (index == endIndex && currPt.Value == startIndex)
                {
                    currPt.FromIndex = index;
                    currPt.FromDirection = GridPointInfo.ReverseDirection((PointDirection)i);
                    continue;
                }
                // Reaching the end from any other node ends the search: the end node becomes
                // currPt, so the inner break also ends the outer loop.
                if (index == endIndex)
                {
                    node = new Node(index, currPt.Value, (PointDirection)i);
                    closedList.AddLast(node); // shouldn't be necessary, but hey
                    currPt = node;
                    break;
                }
                // A neighbour with a single connection leads nowhere and is never queued.
                int cc = getGridPointInfo(cutGrid, index).ConnectionCount;
                if (cc == 1)
                    continue;
                // getNode uses SingleOrDefault, which throws if an index is in a list twice; these
                // checks keep each index queued at most once.
                if(getNode(closedList, index) != null)
                    continue;
                if (getNode(openList, index) != null)
                    continue;

                node = new Node(index, currPt.Value, (PointDirection)i);
                openList.AddLast(node);
            }
        }

        if (currPt.Value == endIndex)
        {
            WorkBackThroughList(cutGrid, currPt, closedList, startIndex);
            return true;
        }
        
        return false;

    }

    /// <summary>
    /// Variant for a cut that passes through intermediates: the search ends at the first
    /// intermediate or endIndex met once isTrap is set, that is, once some neighbour that is
    /// neither on the cut nor the start has been seen.
    /// </summary>
    public bool ListTraversal(List<GameObject> cutGrid, int startIndex, int endIndex, List<int> intermediates)
    {
        Debug.Log("list traversal - inter");
        Debug.Log("start: " + startIndex + "; end: " + endIndex);
        LinkedList<Node> openList = new LinkedList<Node>();
        LinkedList<Node> closedList = new LinkedList<Node>();
        Node node = new Node(startIndex);
        openList.AddLast(node);

        Node currPt = openList.First.Value;

        bool isTrap = false;
        while (openList.Count > 0) // can't break on specific end since may go through intermediate(s)
        {
            currPt = openList.First.Value;
            closedList.AddLast(openList.First.Value);
            openList.RemoveFirst();

            int[] connections = getGridPointInfo(cutGrid, currPt.Value).ConnectionIndices;

            for (int i = 0; i < connections.Length; i++)
            {
                int index = connections[i];
                // -1 marks an empty connection slot; a point listed as its own neighbour is
                // skipped too.
                if (index == -1 || index == currPt.Value)
                    continue;
                int currIndex = intermediates.IndexOf(index);
                if (currIndex > -1 || index == endIndex)
                {
                    // While isTrap is false, a cut point is neither accepted nor queued, so the
                    // search cannot finish by running along the cut itself.
                    if (isTrap)
                    {
                        PointDirection d;
                        // d is the direction, as ConnDir reports it, from the point found toward
                        // its neighbour on the cut: toward startIndex when they are linked,
                        // otherwise toward the intermediate before it, or toward the last
                        // intermediate when the point found is endIndex.
                        if (!getGridPointInfo(cutGrid, index).ConnectionIndices.Contains(startIndex)) // hacky?
                        {
                            if (index != endIndex)
                            {
                                d = getGridPointInfo(cutGrid, index).ConnDir(intermediates[currIndex - 1]);
                            }
                            else // only last index
                            {
                                d = getGridPointInfo(cutGrid, index).ConnDir(intermediates[intermediates.Count - 1]);
                            }
                        }
                        else
                        {
                            d = getGridPointInfo(cutGrid, index).ConnDir(startIndex);
                        }

                        // The start node's back link is pointed at currPt with direction d, which
                        // Simplify reads as the start point's arrival direction.
                        Node toStart = getNode(closedList, startIndex);
                        toStart.FromIndex = currPt.Value;
                        toStart.FromDirection = d;

                        node = new Node(index, currPt.Value, (PointDirection)i);
                        closedList.AddLast(node); // shouldn't be necessary, but hey
                        currPt = node;
                        openList.Clear(); // found: the outer loop ends here too
                        break;
                    }
                }
                else
                {
                    // Any off-cut neighbour other than the start sets isTrap for the rest of the
                    // search.
                    if (index != startIndex && index != endIndex)
                    {
                        isTrap = true;
                    }
                    
                    int cc = getGridPointInfo(cutGrid, index).ConnectionCount;
                    if (cc == 1)
                        continue; // don't add in case it will go nowhere
                    if (getNode(closedList, index) != null)
                        continue;
                    if (getNode(openList, index) != null)
                        continue;

                    node = new Node(index, currPt.Value, (PointDirection)i);
                    openList.AddLast(node);
                }
            }
        }

        // The search ends on the node found, or, if the open list runs out, on the last node
        // expanded, so success depends on which node that was.
        if (currPt.Value == endIndex || intermediates.Contains(currPt.Value))
        {
            WorkBackThroughList(cutGrid, currPt, closedList, startIndex);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Walks FromIndex links from initNode back to startIndex, adding each point to checkedPts and
    /// setting PartOfHole, then adds and marks the start itself. A link missing from closedList
    /// gives a null node and ends the walk. Points stay marked PartOfHole even when the path is
    /// then thrown away as too short.
    /// </summary>
    private void WorkBackThroughList(List<GameObject> cutGrid, Node initNode, LinkedList<Node> closedList, int startIndex)
    {
        // Each traversal's points replace the last one's.
        checkedPts.Clear();
        currCutPts.Clear();
        Node path = initNode;
        while (path != null && path.Value != startIndex)
        {
            GridPointInfo ptInfo = getGridPointInfo(cutGrid, path.Value);
            checkedPts.Add(ptInfo);
            ptInfo.PartOfHole = true;
            path = getNode(closedList, path.FromIndex);
        }

        GridPointInfo lastInfo = getGridPointInfo(cutGrid, startIndex);
        checkedPts.Add(lastInfo);
        lastInfo.PartOfHole = true;

        string origPoints = string.Empty;
        for (int i = 0; i < checkedPts.Count; i++)
        {
            origPoints = origPoints + checkedPts[i].Index + "; ";
        }
        Debug.Log("orig pts: " + origPoints);

        // A path of two points or fewer encloses nothing, and checkedPts is left empty, which
        // callers of CheckedPoints see.
        if (checkedPts.Count <= 2) // just 1 point - useless
        {
            checkedPts.Clear();
            return;
        }

        // Simplify looks nodes up by each point's Index and positions by cutGrid[Index], so Index
        // must match the point's place in cutGrid.
        Simplify(cutGrid, closedList);

        string simplePoints = string.Empty;
        for (int i = 0; i < checkedPts.Count; i++)
        {
            simplePoints = simplePoints + checkedPts[i].Index + "; ";
        }
        Debug.Log("simplified pts: " + simplePoints);
    }

    /// <summary>
    /// Keeps only points whose arrival direction differs from the previous point's and appends each
    /// kept point's world position to currCutPts. Example: directions Up, Up, Left, Down, Up keep
    /// points 0, 2, 3 and 4; the wrap check then drops point 0 because the last direction is also
    /// Up, leaving 2, 3 and 4.
    /// </summary>
    private void Simplify(List<GameObject> cutGrid, LinkedList<Node> closedList)
    {
        List<GridPointInfo> simplePts = new List<GridPointInfo>();

        GridPointInfo ptInfo;
        PointDirection lastDirection = PointDirection.None;
        PointDirection currDirection;
        for (int i = 0; i < checkedPts.Count; i++)
        {
            if (!PointIsInMiddleOfLine(closedList, i, lastDirection, out ptInfo, out currDirection))
            {
                simplePts.Add(ptInfo);
                currCutPts.Add(cutGrid[ptInfo.Index].transform.position);
            }

            lastDirection = currDirection;
        }

        // lastDirection now holds the last point's direction, so this tests whether the closed
        // loop runs straight through point 0.
        if (PointIsInMiddleOfLine(closedList, 0, lastDirection, out ptInfo, out currDirection))
        {
            simplePts.RemoveAt(0);
            currCutPts.RemoveAt(0);
        }

        // checkedPts now refers to a new list, so a list fetched earlier through CheckedPoints
        // still holds the unsimplified points.
        checkedPts = simplePts;
    }

    private bool PointIsInMiddleOfLine(LinkedList<Node> closedList, int ptIndex, PointDirection lastDirection, 
        out GridPointInfo gridPtInfo, out PointDirection currDirection)
    {
        gridPtInfo = checkedPts[ptIndex];
        Node currNode = getNode(closedList, gridPtInfo.Index); 
        currDirection = currNode.FromDirection;
        return (currDirection == lastDirection);  
    }

    private int getIndexOf(int[] connectionIndices, int value)
    {
        for (int i = 0; i < connectionIndices.Length; i++)
        {
            if (connectionIndices[i] == value)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Linear lookup by grid index; returns null when the index is absent.
    /// </summary>
    private Node getNode(LinkedList<Node> list, int value)
    {
        return list.SingleOrDefault(a => a.Value == value);
    }

    /// <summary>
    /// A negative index gives null instead of indexing cutGrid.
    /// </summary>
    private GridPointInfo getGridPointInfo(List<GameObject> cutGrid, int index)
    {
        return (index < 0) ? null : cutGrid[index].GetComponent<GridPointInfo>();
    }
}
