/*
 * Tracks one grid point's row and column, its neighbour links and whether it belongs to a hole.
 * Initialize derives row and column from a flat index. AddConnection fills direction slots and
 * counts the slots that were filled from empty. ConnDir and ReverseDirection translate between
 * neighbours and directions. Marking the point as part of a hole swaps its renderer to a per-point
 * copy of a material loaded in Awake.
 */
using UnityEngine;

public class GridPointInfo : MonoBehaviour 
{
	private int index;

	private int row;
	private int column;

	/// <summary>
	/// Slot i holds the neighbour index for direction value i, or -1 when empty.
	/// </summary>
	private int[] connectionIndices = new int[8];
	private int connectionCount;

	private Material partOfHoleColor;
	private bool partOfHole;

	public int Index { get { return index; } }
	public int Row { get { return row; } }
	public int Column { get { return column; } }

	public int[] ConnectionIndices { get { return connectionIndices; } }
	public int ConnectionCount { get { return connectionCount; } }

	public bool PartOfHole
	{
		get { return partOfHole; } 
		set 
		{
			// The material changes only on the false-to-true transition, so setting false keeps
			// the hole material.
			if (value && !partOfHole)
			{
				GetComponent<MeshRenderer> ().material = partOfHoleColor;
			}
			
			partOfHole = value;
		}
	}

	void Awake () 
	{
		for (int i = 0; i < connectionIndices.Length; ++i)
		{
			SetConnIndex ((PointDirection) i, -1);
		}
		connectionCount = 0;

		partOfHoleColor = Instantiate(Resources.Load("Models/Materials/lambert2")) as Material;
	}

	public void Initialize(int theIndex, int totalColumnCount)
	{
		index = theIndex;
		// Index 13 with 5 columns gives row 13 / 5 = 2 and column 13 % 5 = 3.
		row = theIndex / totalColumnCount;
		column = theIndex % totalColumnCount;
	}

	public void AddConnection(int index, PointDirection connectionDir)
	{
		if (ConnIndex(connectionDir) != index)
		{
			SetConnIndex(connectionDir, index);
		}
	}

	public int ConnIndex(PointDirection dir)
	{
		return ConnectionIndices[(int) dir];
	}

	public PointDirection ConnDir(int index)
	{
		for(int i = 0; i < connectionIndices.Length; ++i)
		{
			if (index == connectionIndices[i])
			{
				return (PointDirection) i;
			}
		}
		return PointDirection.None;
	}

	private void SetConnIndex(PointDirection dir, int value)
	{
		if (ConnIndex(dir) == -1)
		{
			connectionCount++;
		}
		ConnectionIndices[(int) dir] = value;
	}

	public static PointDirection ReverseDirection(PointDirection dir)
	{
		switch(dir)
		{
		case PointDirection.UpLeft:
			return PointDirection.DownRight;
		case PointDirection.Up:
			return PointDirection.Down;
		case PointDirection.UpRight:
			return PointDirection.DownLeft;
		case PointDirection.Left:
			return PointDirection.Right;
		case PointDirection.Right:
			return PointDirection.Left;
		case PointDirection.DownLeft:
			return PointDirection.UpRight;
		case PointDirection.Down:
			return PointDirection.Up;
		case PointDirection.DownRight:
			return PointDirection.UpLeft;
		default:
			return PointDirection.None;
		}
	}

}
