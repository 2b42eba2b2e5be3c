/*
 * Builds meshes procedurally from corner points. CreatePlaneMesh makes a vertical quad between two
 * points, and CreateMesh makes a closed box around four corner points, with each face given its
 * own four vertices. Create3DMesh instantiates a prefab and fills its mesh filter and two mesh
 * colliders with boxes of different heights built from the same corners.
 */
using UnityEngine;

public class MeshCreator 
{
	public static Mesh CreatePlaneMesh(float width, float height, Vector3 startPt, Vector3 endPt)
	{
		Mesh planeMesh = new Mesh();
		planeMesh.name = "ScriptedPlaneMesh";

		//DEFINE VERTICES
		Vector3 v3_01 = new Vector3(startPt.x, -height, startPt.z);
		// The quad spans from -height to +height in y and ignores the y of both points.
		Vector3 v3_1  = new Vector3(endPt.x, -height, endPt.z);
		Vector3 v3_2  = new Vector3(endPt.x, height, endPt.z);
		Vector3 v3_12 = new Vector3(startPt.x, height, startPt.z);

		Vector3[] newVertices = new Vector3[4]
		{
			v3_01, v3_1, v3_2, v3_12
		};

			// DEFINE UVs - arbitrary.  if there's a texture involved
		Vector2 uv01 = new Vector2(0f, 0f);
		Vector2 uv11 = new Vector2(0f, 1f);
		Vector2 uv22 = new Vector2(1f, 1f);
		Vector2 uv2  = new Vector2(1f, 0f);

		Vector2[] newUVs = new Vector2[4]
		{
			uv01, uv11, uv22, uv2
		};

		planeMesh.vertices = newVertices;
		planeMesh.uv = newUVs;

		// DEFINE TRIANGLES - the order of points matters!
		int[] newTriangles = new int[]
		{
			0, 1, 2,
			0, 2, 3
		};

		// Triangles are assigned after vertices because Unity rejects indices beyond the vertex
		// count; 0,1,2 and 0,2,3 split the quad along its 0 to 2 diagonal.
		planeMesh.triangles = newTriangles;

		planeMesh.RecalculateNormals();

		return planeMesh;
	}

	public static GameObject Create3DMesh(GameObject cutShapePrefab, Vector3 pt0, Vector3 pt1, Vector3 pt2, 
		Vector3 pt3, float halfHeight)
	{
		GameObject cutShape = Object.Instantiate(cutShapePrefab, Vector3.zero, Quaternion.identity) as GameObject;

		// create the mesh itself based on the line positions
		Mesh cutMesh = CreateMesh(pt0, pt1, pt2, pt3, halfHeight);
		// With halfHeight 0.5, the visible mesh is 1 unit tall, the shape's own collider is 10
		// units tall and the child collider (halfHeight * 84) is 84 units tall.
		Mesh cutVisMesh = CreateMesh(pt0, pt1, pt2, pt3, halfHeight * 10); //cut collider is 10 times taller than the cutted mesh
		
		Mesh colliderSiblMesh = CreateMesh(pt0, pt1, pt2, pt3, halfHeight * 21 * 4);
		
		// set the mesh to the game object
		cutShape.GetComponent<MeshFilter>().sharedMesh = cutMesh;


		// set the mesh collider with the new mesh
		cutShape.GetComponent<MeshCollider>().sharedMesh = cutVisMesh;
		cutShape.transform.GetChild(0).GetComponent<MeshCollider>().sharedMesh = colliderSiblMesh;
		cutShape.transform.GetChild(0).tag = "cutCollider";
		
		// A y scale of 0 flattens the visible mesh and both colliders onto the shape's origin
		// height.
		cutShape.transform.localScale = new Vector3(1, 0, 1);

		return cutShape;
	}

	public static Mesh CreateMesh(Vector3 pt0, Vector3 pt1, Vector3 pt2, Vector3 pt3, float halfHeight)
	{
		Mesh newMesh = new Mesh();
		newMesh.name = "ScriptedMesh";
		
		// DEFINE POINTS OF MESH!  NOTE: must be in clockwise order
		Vector3 botPt0 = new Vector3(pt3.x, pt3.y - halfHeight, pt3.z);
		Vector3 botPt1 = new Vector3(pt2.x, pt2.y - halfHeight, pt2.z);
		Vector3 botPt2 = new Vector3(pt1.x, pt1.y - halfHeight, pt1.z);
		Vector3 botPt3 = new Vector3(pt0.x, pt0.y - halfHeight, pt0.z);
		Vector3 topPt0 = new Vector3(pt0.x, pt0.y + halfHeight, pt0.z);
		Vector3 topPt1 = new Vector3(pt1.x, pt1.y + halfHeight, pt1.z);
		Vector3 topPt2 = new Vector3(pt2.x, pt2.y + halfHeight, pt2.z);
		Vector3 topPt3 = new Vector3(pt3.x, pt3.y + halfHeight, pt3.z);
		
		// -- FACES -- 6 sides x 4 points (backface then the front face)
		Vector3[] newVertices = new Vector3[]
			{
				// backface
				botPt0, botPt1, botPt2, botPt3,
				botPt3, topPt0, topPt3, botPt0,
				topPt0, topPt1, botPt1, botPt0,
				
				// frontface
				topPt2, topPt3, botPt3, botPt2,
				botPt2, topPt2, topPt1, botPt1,
				topPt1, topPt2, topPt3, topPt0
			};
		
		Vector3 up = Vector3.up;
		Vector3 down = Vector3.down;
		Vector3 forward = Vector3.forward;
		Vector3 back = Vector3.back;
		Vector3 left = Vector3.left;
		Vector3 right = Vector3.right;
		
		// Normals are fixed axis directions per face rather than being derived from the corner
		// positions.
		Vector3[] newNormals = new Vector3[]
			{
				down, down, down, down,
				left, left, left, left,
				forward, forward, forward, forward,
				back, back, back, back,
				right, right, right, right,
				up, up, up, up
			};
		
		Vector2 uv00 = new Vector2(0, 0);
		Vector2 uv10 = new Vector2(1, 0);
		Vector2 uv01 = new Vector2(0, 1);
		Vector2 uv11 = new Vector2(1, 1);
		
		Vector2[] newUVs = new Vector2[]
			{
				uv11, uv01, uv00, uv10,
				uv11, uv01, uv00, uv10,
				uv11, uv01, uv00, uv10,
				uv11, uv01, uv00, uv10,
				uv11, uv01, uv00, uv10,
				uv11, uv01, uv00, uv10
			};
		
		// For each face, vertices 4k to 4k+3 form the triangles (4k+3, 4k+1, 4k) and (4k+3, 4k+2,
		// 4k+1).
		int[] newTriangles = new int[]
			{
				// Sides
				// backface
				3, 1, 0, 3, 2, 1,
				7, 5, 4, 7, 6, 5,
				11, 9, 8, 11, 10, 9, 
				
				// frontface
				15, 13, 12, 15, 14, 13,
				19, 17, 16, 19, 18, 17, 
				23, 21, 20, 23, 22, 21, 
				
			};
		
		newMesh.vertices = newVertices;
		newMesh.normals = newNormals;
		newMesh.uv = newUVs;
		newMesh.triangles = newTriangles;
		
		// Bounds are recomputed once all arrays are set, before Optimize reorders the mesh data.
		newMesh.RecalculateBounds();
		newMesh.Optimize();
		return newMesh;
	}
}
