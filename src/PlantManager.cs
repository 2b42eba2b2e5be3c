/*
 * Spawns plants on grid tiles and drives their spread on a timer. Each placement instantiates a
 * prefab, initialises its Plant, registers it on the grid tile and adds it to the list of all
 * plants; sources also go in their own list. Every growthDelay seconds, each source plant starts a
 * CheckSurrounding pass, and then every plant's tick flag is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlantManager : MonoBehaviour {

    public enum GrType {
        normal,
        mud,
        numGrTypes
    }

    public enum PlantType {
        mushroom,
        flower,
        numPlantTypes
    }
    /// <summary>
    /// These static tables are indexed by GrType: normal is 0 and mud is 1.
    /// </summary>
    public static float[] mMoveSpeed = new float[numGrTypes] {1.0f, 0.5f};
    public static float[] mGrPointVal = new float[numGrTypes] {10.0f, 50.0f};
    public static bool[] mPlantable = new bool[numGrTypes] {true, false};
    private List<Plant> sourcePlants = new List<Plant>();
    private List<Plant> allPlants = new List<Plant>();

    private const int numGrTypes = (int)GrType.numGrTypes;
    private const int numPlantTypes = (int)PlantType.numPlantTypes;


    private static float[] mPlantPointVal = new float[numPlantTypes] {10.0f, 50.0f};

    private float growthTimer;
    // plant tick count type governing variables
    public float growthDelay;
    public ScoreChecker scoreCheck;
    public GridHolder gHolder;

    // Use this for initialization
    void Start() {
        // Replaces any GridHolder assigned in the inspector with the one on this same object.
        gHolder = GetComponent<GridHolder>();
    }

    public void Init() {
        
    }
    // Update is called once per frame
    void Update() {
        growthTimer += Time.deltaTime;
        // Each time growthDelay seconds have built up, one growth tick runs and the timer restarts
        // from zero.
        if (growthTimer >= growthDelay) {
            onPlantTick();
            growthTimer = 0;
        }
    }

    /// <summary>
    /// Source plants use the larger prefab; other plants use the regular one. Either way, the plant
    /// is registered so later ticks can find and reset it.
    /// </summary>
    public void HandlePlantPlacement(PlantType type, bool isSource, int index) {
        // The spawn point is looked up in the grid's PossiblePowerupLocs list at the same index as
        // the tile.
        Vector3 spawnPos = gHolder.PossiblePowerupLocs[index];

        GameObject obj;
        if (!isSource)
            obj = Instantiate(Resources.Load("Prefabs/Plant"), spawnPos, Quaternion.identity) as GameObject;
        else
            obj = Instantiate(Resources.Load("Prefabs/PlantLarge"), spawnPos, Quaternion.identity) as GameObject;

        Plant plantInfo = obj.GetComponent<Plant>();
        plantInfo.init( type, isSource, index, gHolder, this );
        // Once the plant is stored on the tile, CheckSurrounding sees this tile as occupied
        // instead of placing another plant.
        gHolder.GridTiles[index].mPlant = plantInfo;
        allPlants.Add( plantInfo );

        if (isSource)
            sourcePlants.Add(plantInfo);
    }

    /* These functions handle the growth of plants */
    void onPlantTick() {
        //do plant tick
        for (int i = 0; i < sourcePlants.Count; ++i )
            sourcePlants[ i ].CheckSurrounding();
        // The flags are cleared only after every source has spread. A plant reached from two
        // sources is then visited once per tick, and the next tick can visit it again.
        for (int j = 0; j < allPlants.Count; ++j )
            allPlants[j].resetTick();
    }
}
