/*
 * Plain data for one tile: its ground type, plant and four hole flags. Its value, move speed and
 * plantability are looked up from PlantManager tables by the type's numeric value.
 */
using UnityEngine;

public class GridTileInfo {

	private int index;

	private int row;
	private int column;

	public PlantManager.GrType mType;
	public Plant mPlant;

	private bool[] holeAt;

	public GridTileInfo()
	{
		holeAt = new bool[4];
	}

	public float getValue()
	{
		return PlantManager.mGrPointVal [(int)mType];
	}

	public float getMoveSpeed()
	{
		return PlantManager.mMoveSpeed [(int)mType];
	}

	public bool getPlantable()
	{
		return PlantManager.mPlantable [(int)mType];
	}

	public bool[] HoleAt{ get { return holeAt; } }

	public void Initialize(int theIndex, int totalColumnCount)
	{
		index = theIndex;
		row = theIndex / totalColumnCount;
		column = theIndex % totalColumnCount;

		// Reinitializing clears every hole flag.
		for(int i = 0; i < holeAt.Length; ++i)
		{
			holeAt[i] = false;
		}
	}
}
