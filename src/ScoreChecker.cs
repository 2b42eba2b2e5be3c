/*
 * Keeps the two teams' float scores and announces each change through a ScoreUpdateEvent carrying
 * the team flag (true for team one) and the amount. Deaths reported by a DeathEvent award a fixed
 * 50 to the other team. UpdateTheScore records the last change so that UndoLastScoreChange can
 * reverse it. CalcTriangleArea sums the world-space areas of a mesh's triangles.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class ScoreUpdateEvent : UnityEvent<bool, float> { }

public class ScoreChecker : MonoBehaviour
{
    private float team1Score;
    private float team2Score;
    /// <summary>
    /// Amount from the latest UpdateTheScore call. Death awards do not set it, so an undo never
    /// reverses a death award.
    /// </summary>
    private float lastScoreChange;
    private bool teamOneScoredLast;

    public ScoreUpdateEvent scoreEvent;

    public float Team1Score
    {
        get { return team1Score; }
    }

    public float Team2Score
    {
        get { return team2Score; }
    }

    private void Awake()
    {
        // A serialized event may already exist from the inspector; a new one is created only when
        // none does.
        if (scoreEvent == null)
        {
            scoreEvent = new ScoreUpdateEvent();
        }
    }

    // Update is called once per frame
    private void Update()
    {
     
    }

    public void CalcScore(List<GridPointInfo> shapePoints, bool isOnTeamOne)
    {
    }

    public void AddEvent(DeathEvent deathEvent)
    {
        deathEvent.AddListener(AddDeathScore);
    }
    
    /// <summary>
    /// A death scores 50 for the opposing team; the event carries the 50 added.
    /// </summary>
    private void AddDeathScore(bool isTeamOne, int playerNum)
    {
        float theScoreToAdd = 50;

        if (isTeamOne)
        {
            team2Score += theScoreToAdd;
        }
        else
        {
            team1Score += theScoreToAdd;
        }

        scoreEvent.Invoke(!isTeamOne, theScoreToAdd);


    }

    public float CalcTriangleArea(GameObject meshObject, bool isOnTeamOne)
    {
        Mesh mesh = meshObject.GetComponent<MeshFilter>().sharedMesh;
        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;

        float area = 0;

        // Mesh triangles list three vertex indices per triangle, so the loop steps by 3; a mesh
        // with two triangles runs with i = 0 and i = 3.
        for (int i = 0; i < triangles.Length; i += 3)
        {
            // must be transformed to world space
            Vector3 firstPoint = meshObject.transform.TransformPoint(vertices[triangles[i]]);
            Vector3 secondPoint = meshObject.transform.TransformPoint(vertices[triangles[i + 1]]);
            Vector3 thirdPoint = meshObject.transform.TransformPoint(vertices[triangles[i + 2]]);

            // Because the points are in world space, object scale counts: a uniform scale of 2
            // gives four times the local area.
            area += calcTriangleArea(firstPoint, secondPoint, thirdPoint);
        }

        return area;
    }

    /// <summary>
    /// Half the length of the cross product of two edges, e.g. legs 2 and 3 at a right angle
    /// give 3.
    /// </summary>
    private float calcTriangleArea(Vector3 pt1, Vector3 pt2, Vector3 pt3)
    {
        return 0.5f * Vector3.Cross(pt2 - pt1, pt3 - pt1).magnitude;
    }

    /// <summary>
    /// Takes lastScoreChange back from the last scoring team, sends the negative change, and then
    /// clears it.
    /// </summary>
    public void UndoLastScoreChange()
    {
        if (teamOneScoredLast)
        {
            // Example: team one scored 30 last. Undo adds -30 to team one and invokes the event
            // with (true, -30). A second undo then passes -0.
            UpdateScore(teamOneScoredLast, ref team1Score, -lastScoreChange);
        }
        else
        {
            UpdateScore(teamOneScoredLast, ref team2Score, -lastScoreChange);
        }
        lastScoreChange = 0;
    }

    private void UpdateScore(bool isOnTeamOne, ref float teamScore, float scoreToAdd)
    {
        scoreEvent.Invoke(isOnTeamOne, scoreToAdd);
        teamScore += scoreToAdd;
    }

    /// <summary>
    /// Listeners run before the score changes, so a listener reading Team1Score or Team2Score sees
    /// the old value.
    /// </summary>
    public void UpdateTheScore(bool isOnTeamOne, float scoreToAdd)
    {
        scoreEvent.Invoke(isOnTeamOne, scoreToAdd);
        lastScoreChange = scoreToAdd;
        teamOneScoredLast = isOnTeamOne;

        if (isOnTeamOne)
        {
            team1Score += scoreToAdd;
        }
        else
        {
            team2Score += scoreToAdd;
        }
    }

    /// <summary>
    /// Leaves lastScoreChange and teamOneScoredLast as they are, so an undo after a reset still
    /// subtracts the last change.
    /// </summary>
    public void Reset()
    {
        team1Score = 0;
        team2Score = 0;
    }
}
