/*
 * Component holding a plane ID and the indices of a line's two endpoints.
 */
using UnityEngine;

public class LineIdentifier : MonoBehaviour {

	public int PlaneID;
	public int StartPointIndex;
	public int EndPointIndex;

}
