/*
 * Represents one plant on a tile of a square grid. Each plant grows in after a delay, spreads
 * copies of itself into free neighbouring tiles when a growth tick asks it to, and is harvested
 * once its tile's state turns true. On harvest, a plant on a cut line is destroyed for no points.
 * Any other harvested plant scores its value for the team that cut out its tile, then shrinks
 * away.
 */
using UnityEngine;

public class Plant : MonoBehaviour {
    /// <summary>
    /// This flag marks plants already visited during the current growth tick. It stops
    /// CheckSurrounding from recursing between neighbours forever. PlantManager clears it on every
    /// plant after each tick.
    /// </summary>
    private bool mTicked = false;
    private PlantManager.PlantType mType;
    private PlantManager mManager;
    private GridHolder gHolder;
    private float mPointVal;
    private bool mIsSource;
    private int mIndex;
    private bool mClaimed = false;
    public GameObject leaves;
    public GameObject partDestroy;

    private float mScale;
    /// <summary>
    /// The delay is counted in FixedUpdate steps, not seconds: 120 steps, which is 2.4 s at Unity's
    /// default 0.02 s fixed step.
    /// </summary>
    private float growDelay = 120f;

    private void Start() {
        GameObject.Instantiate(leaves, transform.position, Quaternion.Euler(-90, 0, 0));
    }

    private void FixedUpdate() {
        if(mClaimed) {
            // A claimed plant shrinks by 5% of its remaining scale each fixed step and is
            // destroyed once its scale reaches zero.
            if (transform.localScale == Vector3.zero)
                Destroy(gameObject);
            transform.localScale = Vector3.Lerp(transform.localScale, 
                                                Vector3.zero, 0.05f);
        } else if(transform.localScale.y < mScale) {
            // An unclaimed plant grows only while its height is below mScale. It lerps toward a
            // scale of 3 and stops growing once it passes 2 (source) or 1 (other plants).
            if(growDelay > 0) {
                growDelay--;
            } else {
                transform.localScale = Vector3.Lerp(transform.localScale,
                                                Vector3.one * 3f, 0.05f);
            }
        }
    }

    // Update is called once per frame
    void Update() {
        // The !mClaimed check makes harvest run only once, because harvest sets mClaimed first.
        if(gHolder.checkState(mIndex) && !mClaimed) {
            harvest();
        }
    }

    void harvest() {
        mClaimed = true;
        if(gHolder.checkIfCutLine(mIndex)) { // destroy plant and points go nowhere
            LeanTween.scaleY(gameObject, 2, 1);
            Destroy(gameObject, 1f);
            GameObject.Instantiate(partDestroy, transform.position, Quaternion.Euler(-90, 0, 0));
        } else {
            // Points go to the team that cut out this plant's tile. mPointVal was fixed in init.
            bool cutter = gHolder.Tiles[mIndex].GetComponent<GridTile>().CutOutByTeamOne;
            mManager.scoreCheck.UpdateTheScore( cutter, mPointVal);
        }
    }

    void Awake() {
        mManager = GetComponentInParent<PlantManager>();
    }

    public void init(PlantManager.PlantType type, bool isSource, int index,
                     GridHolder holder, PlantManager manager )  {
        gHolder = holder;
        mManager = manager;
        // The point value is read from the static mGrPointVal table at the index of the plant
        // type.
        mPointVal = PlantManager.mGrPointVal[ (int)type ];
        // Source plants start unticked so they take part in the next tick. New spread plants start
        // ticked, so they do not spread further until the flags are cleared.
        if (isSource)
            mTicked = false;
        else
            mTicked = true;
        
        mType = type;
        mIsSource = isSource;
        mIndex = index;
        if(mIsSource) {
            mScale = 2f;
        } else {
            mScale = 1f;
        }

        // A scale of (1,0,1) starts the plant flat, with zero height; FixedUpdate then grows it.
        transform.localScale = Vector3.right + Vector3.forward;
    }

    public void resetTick() {
        mTicked = false;
    }

    /// <summary>
    /// Spreads like a flood fill over the four neighbours of a NumTilesAcross × NumTilesAcross
    /// grid. An empty neighbour gets a new non-source plant of the same type, if that tile is
    /// plantable, its state is false and checkIfBounds is false. A neighbour that already has an
    /// unticked plant is visited recursively, so a connected patch grows by one ring per tick.
    /// </summary>
    public void CheckSurrounding() {
        if ( mClaimed )
            return;
        // Marking the plant before visiting its neighbours stops them from recursing back into it.
        mTicked = true;
        int linear = GridHolder.NumTilesAcross;

        // handle adding plant to the previous row in the actual corresponding indexed grid element
        int up = mIndex - linear;
        if ( up >= 0 ) {
            GridTileInfo upGridS = gHolder.GridTiles[ up ];
            if ( upGridS.getPlantable() && !gHolder.checkState(up) && !gHolder.checkIfBounds(up) ) {
                if (upGridS.mPlant == null) {
                    mManager.HandlePlantPlacement(mType, false, up );
                } else if (!upGridS.mPlant.mTicked )
                    upGridS.mPlant.CheckSurrounding();
            }
        }
        // handle adding plant to the next column in the actual corresponding indexed grid element
        int right = mIndex + 1;
        // right % linear == 0 means the index has wrapped to the first column of the next row.
        // Example with linear = 10: index 9 gives right = 10, and 10 % 10 == 0, so it is skipped.
        if ( right < linear * linear && right % linear != 0 ) {
            GridTileInfo rightGridS = gHolder.GridTiles[ right ];
            if ( rightGridS.getPlantable() && !gHolder.checkState(right) && !gHolder.checkIfBounds(right) ) {
                if (rightGridS.mPlant == null) {
                    mManager.HandlePlantPlacement(mType, false, right );
                } else if (!rightGridS.mPlant.mTicked)
                    rightGridS.mPlant.CheckSurrounding();
            }
        }
        // handle adding plant to the next row in the actual corresponding indexed grid element
        int down = mIndex + linear;
        if ( down < linear * linear ) {
            GridTileInfo downGridS = gHolder.GridTiles[ down ];
            if ( downGridS.getPlantable() && !gHolder.checkState(down) && !gHolder.checkIfBounds(down) ) {
                if (downGridS.mPlant == null) {
                    mManager.HandlePlantPlacement(mType, false, down );
                } else if (!downGridS.mPlant.mTicked)
                    downGridS.mPlant.CheckSurrounding();
            }
        }
        // handle adding plant to the previous column in the actual corresponding indexed grid element
        int left = mIndex - 1;
        // (left + 1) % linear == 0 means this plant sits in column 0, so left would wrap to the
        // end of the previous row.
        if ( left >= 0 && (left + 1) % linear != 0 ) {
            GridTileInfo leftGridS = gHolder.GridTiles[ left ];
            if ( leftGridS.getPlantable() && !gHolder.checkState(left) && !gHolder.checkIfBounds(left) ) {
                if (leftGridS.mPlant == null) {
                    mManager.HandlePlantPlacement(mType, false, left );
                } else if (!leftGridS.mPlant.mTicked)
                    leftGridS.mPlant.CheckSurrounding();
            }
        }
    }
}
