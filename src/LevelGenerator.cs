/*
 * Builds a tile grid for the current level and scatters lakes, forests and mountains on it, after
 * applying a per-level bonus to static counters on other button classes. Awake picks the LevelInfo
 * from the static levelId and applies the bonus. Start then places the finish, builds the grid of
 * pst slots with neighbour links, reserves a fixed block of slots, grows lakes and picks their
 * edge sprites, and finally grows tree and stone clusters. All placement shares gameSlots and
 * freeSlotsId: every placed or reserved slot is marked not free and its id is removed from
 * freeSlotsId, so later clusters never overlap earlier ones. Each cluster grows from a random free
 * seed by repeatedly taking a random free neighbour of one of its tiles.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGenerator : MonoBehaviour {
    /// <summary>
    /// Parent for every spawned water, tree and stone object; the waterFlower clones are not
    /// parented to it.
    /// </summary>
    public GameObject obstaclesRoot;

    public GameObject waterPrefab;
    public GameObject waterFlower;
    public GameObject treePrefab;
    public GameObject stonePrefab;
    /// <summary>
    /// Moved in Start to x 0, z distanceToFinishLine of the current level.
    /// </summary>
    public Transform finish;

    /// <summary>
    /// Together with gameTopRightPst this bounds the grid: x runs from gameTopRightPst.x up to this
    /// x (exclusive), and z runs from this z up to gameTopRightPst.z (exclusive).
    /// </summary>
    public Vector3 gameLeftBottomPst = new Vector3 (10, 0, -10);
    /// <summary>
    /// Its z is overwritten in CreateLevelSlots by the level's distanceToFinishLine, so only its x
    /// takes effect.
    /// </summary>
    public Vector3 gameTopRightPst = new Vector3 (-10, 0, 40);

    /// <summary>
    /// Index into levels, read in Awake. It is static, so it is shared by all instances and keeps
    /// its value across scene loads. It must be within the range of levels or Awake throws.
    /// </summary>
    public static int levelId = 0;
    LevelInfo currentLevelInfo;
    /// <summary>
    /// Copy of the grid's exclusive top z, set in CreateLevelSlots so other classes can read it
    /// without a reference to this component.
    /// </summary>
    public static float maxZ;
    /// <summary>
    /// InstantiateBonus activates entries 0 to 3 of this array, so it needs at least four elements
    /// for the later bonuses.
    /// </summary>
    public GameObject[] railsSpawnersAndFireDynamite;
    public List<LevelInfo> levels = new List<LevelInfo>();
    /// <summary>
    /// GenerateLakeConnections and TryToAddLakeConnection choose among these fourteen sprites by
    /// which neighbours of a water tile are occupied. waterFull goes on tiles that had no free
    /// neighbour during growth.
    /// </summary>
    public Sprite waterFull;
    public Sprite waterNoBorders;
    public Sprite waterNoBottom;
    public Sprite waterNoBottomLeft;
    public Sprite waterNoBottomRight;
    public Sprite waterNoLeft;
    public Sprite waterNoRight;
    public Sprite waterNoTop;
    public Sprite waterNoTopLeft;
    public Sprite waterNoTopRight;
    public Sprite waterTopLeftBorder;
    public Sprite waterTopRightBorder;
    public Sprite waterBottomLeftBorder;
    public Sprite waterBottomRightBorder;

    /// <summary>
    /// Ordered so each later bonus in InstantiateBonus activates at least as many spawner objects
    /// and grants at least as many rails as the one before it. Each case writes its values out in
    /// full rather than adding to the previous case.
    /// </summary>
    public enum bonus {
        availableRails_6,
        incRailsSlots_1,
        availableRails_7,
        availableRails_15,
        availableFire_1,
        incRailsSlots_2,
        availableRails_23,
        availableDynamite_1,
        incRailSpawnerSpeed_1,
        availableFire_2,
        availableDynamite_2,
        incFireSpawnerSpeed_1,
        incDynamiteSpawnerSpeed_1,
        incRailSpawnerSpeed_2,
        availableFire_3,
        availableDynamite_3,
        incFireSpawnerSpeed_2,
        incDynamiteSpawnerSpeed_2,
        availableFire_n,
        availableDynamite_n,
    }

    class pst {                                // pst is position-state obj

        /// <summary>
        /// Cleared when the slot gets water, a tree or a stone, or is reserved in Start; nothing
        /// here sets it back to true.
        /// </summary>
        public bool isFree = true;
        /// <summary>
        /// Equals the slot's index in gameSlots, which is the value stored in freeSlotsId.
        /// </summary>
        public int id;
        public Vector3 position;
        /// <summary>
        /// Neighbours one unit away: top is +z, bottom is -z, left is -x and right is +x. A
        /// neighbour is null on the grid edge.
        /// </summary>
        public pst top;
        public pst left;
        public pst bottom;
        public pst right;
    }

    /// <summary>
    /// Ids of slots still free. Random seeds are drawn from this list, and every placement removes
    /// the chosen id, so its contents match the slots whose isFree is true.
    /// </summary>
    List<int> freeSlotsId = new List<int> ();
    /// <summary>
    /// Every grid slot in creation order, x-major then z, so each index equals that slot's pst.id.
    /// </summary>
    List<pst> gameSlots = new List<pst> ();

    public int numOfLakes = 3;
    public int minLakeSize = 5;
    public int maxLakeSize = 40;

    public int numOfForests = 10;
    public int minForestSize = 2;
    public int maxForestSize = 20;

    public int numOfMountains = 10;
    public int minMountainSize = 2;
    public int maxMountainSize = 20;

    /// <summary>
    /// Linear search over all slots that returns null when v is off the grid, which is how edge
    /// slots get null neighbours. CreateLevelSlots calls it four times per slot, so grid setup cost
    /// grows with the square of the slot count.
    /// </summary>
    private pst GetPstByVector (Vector3 v) {
        foreach (pst p in gameSlots) {
            if (p.position == v) {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as GetPstByVector, but returns the index, or -1 when v is off the grid.
    /// </summary>
    private int GetPstIdByVector (Vector3 v) {
        for(int i = 0; i < gameSlots.Count; i++) {
            if(gameSlots[i].position == v) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Builds the grid, then links neighbours in a second pass, because every slot must exist
    /// before GetPstByVector can find it. Example: distanceToFinishLine 40 gives x -10..9 and z
    /// -10..39, so 20 × 50 = 1000 slots with ids 0..999, all added to freeSlotsId.
    /// </summary>
    private void CreateLevelSlots () {
        gameTopRightPst.z = currentLevelInfo.distanceToFinishLine;
        maxZ = gameTopRightPst.z;
        for (int i = (int)gameTopRightPst.x; i < (int)gameLeftBottomPst.x; i++) {
            for (int j = (int)gameLeftBottomPst.z; j < (int)gameTopRightPst.z; j++) {
                pst p = new pst () { position = new Vector3 (i, 0, j) };
                gameSlots.Add (p);
            }
        }
        // Starts at -1 so the first increment yields id 0, matching the slot's position in
        // gameSlots.
        int index = -1;
        foreach (pst p in gameSlots) {
            index++;
            freeSlotsId.Add (index);
            p.id = index;
            p.top = GetPstByVector (p.position + new Vector3 (0, 0, 1));
            p.bottom = GetPstByVector (p.position + new Vector3 (0, 0, -1));
            p.left = GetPstByVector (p.position + new Vector3 (-1, 0, 0));
            p.right = GetPstByVector (p.position + new Vector3 (1, 0, 0));
        }
    }

    /// <summary>
    /// Applies the level's bonus by activating spawner objects and writing static counters on
    /// RailCreateButton and FireAndDynamiteButton. Because those counters are static, any field a
    /// case does not assign keeps the value it already had; availableRails_6, for instance, sets
    /// only availableRails.
    /// </summary>
    private void InstantiateBonus () {
        switch (currentLevelInfo.bonus) {
            case bonus.availableRails_6:
                RailCreateButton.availableRails = 6;
                break;
            case bonus.incRailsSlots_1:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                RailCreateButton.availableRails = 6;
                break;
            case bonus.availableRails_7:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                RailCreateButton.availableRails = 7;
                break;
            case bonus.availableRails_15:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                RailCreateButton.availableRails = 15;
                break;
            // First case to activate entry 2; entry 1 is first activated by incRailsSlots_2 and
            // entry 3 by availableDynamite_1.
            case bonus.availableFire_1:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                RailCreateButton.availableRails = 15;
                break;
            case bonus.incRailsSlots_2:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                RailCreateButton.availableRails = 15;
                break;
            case bonus.availableRails_23:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                RailCreateButton.availableRails = 23;
                break;
            case bonus.availableDynamite_1:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.availableRails = 23;
                break;
            case bonus.incRailSpawnerSpeed_1:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                // incRailSpawnerSpeed_1 sets 2.0 and incRailSpawnerSpeed_2 later sets 1.0; the
                // fire and dynamite spawner speeds go from 6 to 2 in the same way in their _2
                // cases.
                RailCreateButton.railSpawnerSpeed = 2.0f;
                RailCreateButton.availableRails = 23;
                break;
            case bonus.availableFire_2:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.railSpawnerSpeed = 2.0f;
                RailCreateButton.availableRails = 23;
                FireAndDynamiteButton.numOfFires = 3;
                break;
            case bonus.availableDynamite_2:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.railSpawnerSpeed = 2.0f;
                RailCreateButton.availableRails = 23;
                FireAndDynamiteButton.numOfFires = 3;
                FireAndDynamiteButton.numOfDynamites = 3;
                break;
            case bonus.incFireSpawnerSpeed_1:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.railSpawnerSpeed = 2.0f;
                RailCreateButton.availableRails = 23;
                FireAndDynamiteButton.numOfFires = 3;
                FireAndDynamiteButton.numOfDynamites = 3;
                FireAndDynamiteButton.fireSpawnerSpeed = 6;
                break;
            case bonus.incDynamiteSpawnerSpeed_1:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.railSpawnerSpeed = 2.0f;
                RailCreateButton.availableRails = 23;
                FireAndDynamiteButton.numOfFires = 3;
                FireAndDynamiteButton.numOfDynamites = 3;
                FireAndDynamiteButton.fireSpawnerSpeed = 6;
                FireAndDynamiteButton.dynamiteSpawnerSpeed = 6;
                break;
            case bonus.incRailSpawnerSpeed_2:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.railSpawnerSpeed = 1.0f;
                RailCreateButton.availableRails = 23;
                FireAndDynamiteButton.numOfFires = 3;
                FireAndDynamiteButton.numOfDynamites = 3;
                FireAndDynamiteButton.fireSpawnerSpeed = 6;
                FireAndDynamiteButton.dynamiteSpawnerSpeed = 6;
                break;
            case bonus.availableFire_3:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.railSpawnerSpeed = 1.0f;
                RailCreateButton.availableRails = 23;
                FireAndDynamiteButton.numOfFires = 5;
                FireAndDynamiteButton.numOfDynamites = 3;
                FireAndDynamiteButton.fireSpawnerSpeed = 6;
                FireAndDynamiteButton.dynamiteSpawnerSpeed = 6;
                break;
            case bonus.availableDynamite_3:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.railSpawnerSpeed = 1.0f;
                RailCreateButton.availableRails = 23;
                FireAndDynamiteButton.numOfFires = 5;
                FireAndDynamiteButton.numOfDynamites = 5;
                FireAndDynamiteButton.fireSpawnerSpeed = 6;
                FireAndDynamiteButton.dynamiteSpawnerSpeed = 6;
                break;
            case bonus.incFireSpawnerSpeed_2:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.railSpawnerSpeed = 1.0f;
                RailCreateButton.availableRails = 23;
                FireAndDynamiteButton.numOfFires = 5;
                FireAndDynamiteButton.numOfDynamites = 5;
                FireAndDynamiteButton.fireSpawnerSpeed = 2;
                FireAndDynamiteButton.dynamiteSpawnerSpeed = 6;
                break;
            case bonus.incDynamiteSpawnerSpeed_2:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.railSpawnerSpeed = 1.0f;
                RailCreateButton.availableRails = 23;
                FireAndDynamiteButton.numOfFires = 5;
                FireAndDynamiteButton.numOfDynamites = 5;
                FireAndDynamiteButton.fireSpawnerSpeed = 2;
                FireAndDynamiteButton.dynamiteSpawnerSpeed = 2;
                break;
            case bonus.availableFire_n:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.railSpawnerSpeed = 1.0f;
                RailCreateButton.availableRails = 23;
                // The _n bonuses raise the fire count, and then the dynamite count, to 11.
                FireAndDynamiteButton.numOfFires = 11;
                FireAndDynamiteButton.numOfDynamites = 5;
                FireAndDynamiteButton.fireSpawnerSpeed = 2;
                FireAndDynamiteButton.dynamiteSpawnerSpeed = 2;
                break;
            case bonus.availableDynamite_n:
                railsSpawnersAndFireDynamite[0].SetActive (true);
                railsSpawnersAndFireDynamite[1].SetActive (true);
                railsSpawnersAndFireDynamite[2].SetActive (true);
                railsSpawnersAndFireDynamite[3].SetActive (true);
                RailCreateButton.railSpawnerSpeed = 1.0f;
                RailCreateButton.availableRails = 23;
                FireAndDynamiteButton.numOfFires = 11;
                FireAndDynamiteButton.numOfDynamites = 11;
                FireAndDynamiteButton.fireSpawnerSpeed = 2;
                FireAndDynamiteButton.dynamiteSpawnerSpeed = 2;
                break;
        }

    }

    /// <summary>
    /// Adds corner pieces to water tile i where a diagonal neighbour is occupied but the orthogonal
    /// neighbour between them is not. Each true flag skips one of the four checks. i indexes
    /// waterSprites, which must be aligned with the list GenerateLakeConnections walks. Each piece
    /// is a new child of the tile's sprite object with sortingOrder 2, so it draws over the tile.
    /// </summary>
    private void TryToAddLakeConnection (pst pos, List<SpriteRenderer> waterSprites, int i, bool dontPutUpLeft, bool dontPutUpRight, bool dontPutBottomLeft, bool dontPutBottomRight) {
        if (!dontPutUpLeft) {
            // pos.top is checked for null first because pos.top.left is read next.
            // pstIsFreeOrNull(pos.top.left) is false only when that slot exists and is occupied.
            if (pos.top != null && pstIsFreeOrNull (pos.top) && pstIsFreeOrNull (pos.top.left) == false) {
                GameObject go = new GameObject ("waterBottomLeftBorder");
                go.transform.parent = waterSprites[i].transform;
                go.transform.localRotation = Quaternion.identity;
                SpriteRenderer waterSR = go.AddComponent<SpriteRenderer> ();
                waterSR.sprite = waterBottomLeftBorder;
                waterSR.sortingOrder = 2;
                // Offsets are in the sprite object's local space: both top corners use (-1,0,0)
                // and both bottom corners use (1,0,0).
                go.transform.localPosition = new Vector3 (-1, 0, 0);
            }
        }

        if (!dontPutUpRight) {
            if (pos.top != null && pstIsFreeOrNull (pos.top) && pstIsFreeOrNull (pos.top.right) == false) {
                GameObject go = new GameObject ("waterBottomRightBorder");
                go.transform.parent = waterSprites[i].transform;
                go.transform.localRotation = Quaternion.identity;
                SpriteRenderer waterSR = go.AddComponent<SpriteRenderer> ();
                waterSR.sprite = waterBottomRightBorder;
                waterSR.sortingOrder = 2;
                go.transform.localPosition = new Vector3 (-1, 0, 0);
            }
        }

        if (!dontPutBottomLeft) {
            // Same test mirrored onto the bottom neighbour and its diagonals.
            if (pos.bottom != null && pstIsFreeOrNull (pos.bottom) && pstIsFreeOrNull (pos.bottom.left) == false) {
                GameObject go = new GameObject ("waterTopLeftBorder");
                go.transform.parent = waterSprites[i].transform;
                go.transform.localRotation = Quaternion.identity;
                SpriteRenderer waterSR = go.AddComponent<SpriteRenderer> ();
                waterSR.sprite = waterTopLeftBorder;
                waterSR.sortingOrder = 2;
                go.transform.localPosition = new Vector3 (1, 0, 0);
            }
        }

        if (!dontPutBottomRight) {
            if (pos.bottom != null && pstIsFreeOrNull (pos.bottom) && pstIsFreeOrNull (pos.bottom.right) == false) {
                GameObject go = new GameObject ("waterTopRightBorder");
                go.transform.parent = waterSprites[i].transform;
                go.transform.localRotation = Quaternion.identity;
                SpriteRenderer waterSR = go.AddComponent<SpriteRenderer> ();
                waterSR.sprite = waterTopRightBorder;
                waterSR.sortingOrder = 2;
                go.transform.localPosition = new Vector3 (1, 0, 0);
            }
        }
    }

    /// <summary>
    /// Chooses the sprite for each lake edge tile from which of its four neighbours are occupied;
    /// off-grid neighbours count as unoccupied through pstIsFreeOrNull. This runs in Start before
    /// trees and stones exist, so only water and the reserved slots count as occupied, and
    /// obstacles placed later never change these sprites. Tiles removed from the list during growth
    /// keep waterFull and are not visited.
    /// </summary>
    private void GenerateLakeConnections (List<pst> cloudPositions, List<SpriteRenderer> waterSprites) {
        for (int i = 0; i < cloudPositions.Count; i++) {
            pst pos = cloudPositions[i];
            // Cases are tested in order, and continue stops at the first match. When no neighbour
            // is occupied, the tile gets waterNoBorders.
            if (pstIsFreeOrNull (pos.top) && pstIsFreeOrNull (pos.right) && pstIsFreeOrNull (pos.bottom) && pstIsFreeOrNull (pos.left)) {
                waterSprites[i].sprite = waterNoBorders;
                continue;
            }

            // When only the bottom is occupied the tile gets waterNoTop, and when only the top is
            // occupied it gets waterNoBottom; neither case adds corner pieces.
            if (pstIsFreeOrNull (pos.top) && pstIsFreeOrNull (pos.right) && pstIsFreeOrNull (pos.bottom) == false && pstIsFreeOrNull (pos.left)) {
                waterSprites[i].sprite = waterNoTop;
                continue;
            }

            if (pstIsFreeOrNull (pos.top) == false && pstIsFreeOrNull (pos.right) && pstIsFreeOrNull (pos.bottom) && pstIsFreeOrNull (pos.left)) {
                waterSprites[i].sprite = waterNoBottom;
                continue;
            }

            // For one side or two adjacent sides occupied, pick the sprite, then pass flags that
            // skip the corners on the occupied sides. Example: only left occupied gives
            // waterNoRight and checks just the up-left and bottom-left corners.
            if (pstIsFreeOrNull (pos.top) && pstIsFreeOrNull (pos.right) && pstIsFreeOrNull (pos.bottom) && pstIsFreeOrNull (pos.left) == false) {
                waterSprites[i].sprite = waterNoRight;
                TryToAddLakeConnection (pos, waterSprites, i, false, true, false, true);
                continue;
            }

            if (pstIsFreeOrNull (pos.top) && pstIsFreeOrNull (pos.right) == false && pstIsFreeOrNull (pos.bottom) && pstIsFreeOrNull (pos.left)) {
                waterSprites[i].sprite = waterNoLeft;
                TryToAddLakeConnection (pos, waterSprites, i, true, false, true, false);
                continue;
            }

            if (pstIsFreeOrNull (pos.top) && pstIsFreeOrNull (pos.right) && pstIsFreeOrNull (pos.bottom) == false && pstIsFreeOrNull (pos.left) == false) {
                waterSprites[i].sprite = waterNoTopRight;
                TryToAddLakeConnection (pos, waterSprites, i, false, true, false, false);
                continue;
            }

            if (pstIsFreeOrNull (pos.top) && pstIsFreeOrNull (pos.right) == false && pstIsFreeOrNull (pos.bottom) == false && pstIsFreeOrNull (pos.left)) {
                waterSprites[i].sprite = waterNoTopLeft;
                TryToAddLakeConnection (pos, waterSprites, i, true, false, false, false);
                continue;
            }

            if (pstIsFreeOrNull (pos.top) == false && pstIsFreeOrNull (pos.right) == false && pstIsFreeOrNull (pos.bottom) && pstIsFreeOrNull (pos.left)) {
                waterSprites[i].sprite = waterNoBottomLeft;
                TryToAddLakeConnection (pos, waterSprites, i, false, false, true, false);
                continue;
            }

            if (pstIsFreeOrNull (pos.top) == false && pstIsFreeOrNull (pos.right) && pstIsFreeOrNull (pos.bottom) && pstIsFreeOrNull (pos.left) == false) {
                waterSprites[i].sprite = waterNoBottomRight;
                TryToAddLakeConnection (pos, waterSprites, i, false, false, false, true);
                continue;
            }

            // With left and right both occupied, whatever top and bottom are, keep the sprite and
            // check all four corners. Combinations with no match, such as top and bottom occupied
            // with both sides free, keep the prefab's sprite untouched.
            if (pstIsFreeOrNull (pos.right) == false && pstIsFreeOrNull (pos.left) == false) {
                TryToAddLakeConnection (pos, waterSprites, i, false, false, false, false);
                continue;
            }
        }
    }

    // Use this for initialization
    void Awake () {
        print ("Level id: " + levelId);
        // Throws if levelId is outside levels. Start relies on currentLevelInfo being set here,
        // and Unity runs Awake before Start.
        currentLevelInfo = levels[levelId];
        // Applied in Awake so the static counters are written before Start runs on objects loaded
        // with this scene.
        InstantiateBonus ();

    }

    // Use this for initialization
    void Start () {
        finish.position = new Vector3(0,0, currentLevelInfo.distanceToFinishLine);
        // The grid must exist before AddObstaclePst and the cluster generators, which look up and
        // claim slots.
        CreateLevelSlots ();

        // Marks a fixed block of slots as occupied without spawning anything: x -2 for z -7..7, x
        // -3 and -1 for z -3..7, and x -4 and 0 for z 4..7. Random clusters then avoid the block,
        // and water next to it treats it as occupied when choosing sprites.
        AddObstaclePst (new Vector3 (-2, 0, -7));
        AddObstaclePst (new Vector3 (-2, 0, -6));
        AddObstaclePst (new Vector3 (-2, 0, -5));
        AddObstaclePst (new Vector3 (-2, 0, -4));

        AddObstaclePst (new Vector3 (-2, 0, -3));
        AddObstaclePst (new Vector3 (-2, 0, -2));
        AddObstaclePst (new Vector3 (-2, 0, -1));
        AddObstaclePst (new Vector3 (-2, 0, 0));
        AddObstaclePst (new Vector3 (-2, 0, 1));
        AddObstaclePst (new Vector3 (-2, 0, 2));
        AddObstaclePst (new Vector3 (-2, 0, 3));
        AddObstaclePst (new Vector3 (-2, 0, 4));
        AddObstaclePst (new Vector3 (-2, 0, 5));
        AddObstaclePst (new Vector3 (-2, 0, 6));
        AddObstaclePst (new Vector3 (-2, 0, 7));

        AddObstaclePst (new Vector3 (-1, 0, -3));
        AddObstaclePst (new Vector3 (-1, 0, -2));
        AddObstaclePst (new Vector3 (-1, 0, -1));
        AddObstaclePst (new Vector3 (-1, 0, 0));
        AddObstaclePst (new Vector3 (-1, 0, 1));
        AddObstaclePst (new Vector3 (-1, 0, 2));
        AddObstaclePst (new Vector3 (-1, 0, 3));
        AddObstaclePst (new Vector3 (-1, 0, 4));
        AddObstaclePst (new Vector3 (-1, 0, 5));
        AddObstaclePst (new Vector3 (-1, 0, 6));
        AddObstaclePst (new Vector3 (-1, 0, 7));

        AddObstaclePst (new Vector3 (-3, 0, -3));
        AddObstaclePst (new Vector3 (-3, 0, -2));
        AddObstaclePst (new Vector3 (-3, 0, -1));
        AddObstaclePst (new Vector3 (-3, 0, 0));
        AddObstaclePst (new Vector3 (-3, 0, 1));
        AddObstaclePst (new Vector3 (-3, 0, 2));
        AddObstaclePst (new Vector3 (-3, 0, 3));
        AddObstaclePst (new Vector3 (-3, 0, 4));
        AddObstaclePst (new Vector3 (-3, 0, 5));
        AddObstaclePst (new Vector3 (-3, 0, 6));
        AddObstaclePst (new Vector3 (-3, 0, 7));

        AddObstaclePst (new Vector3 (0, 0, 4));
        AddObstaclePst (new Vector3 (0, 0, 5));
        AddObstaclePst (new Vector3 (0, 0, 6));
        AddObstaclePst (new Vector3 (0, 0, 7));

        AddObstaclePst (new Vector3 (-4, 0, 4));
        AddObstaclePst (new Vector3 (-4, 0, 5));
        AddObstaclePst (new Vector3 (-4, 0, 6));
        AddObstaclePst (new Vector3 (-4, 0, 7));

        // Shared by all lakes so GenerateLakeConnections sees every lake's edge tiles in one pass.
        // Entry k of one list always pairs with entry k of the other.
        List<pst> waterPositions = new List<pst> ();
        List<SpriteRenderer> waterSprites = new List<SpriteRenderer> ();

        for (int i = 0; i < currentLevelInfo.numOfLakes; i++) {
            CreateWater (waterPrefab, currentLevelInfo.minLakeSize, currentLevelInfo.maxLakeSize, ref waterPositions, ref waterSprites);
        }
        // Must follow all CreateWater calls, because a tile's sprite depends on water from other
        // lakes too.
        GenerateLakeConnections (waterPositions, waterSprites);

        // Each call grows one cluster; if no free slot is left, the seed pick in CreateObstacles
        // throws.
        for (int i = 0; i < currentLevelInfo.numOfForests; i++) {
            CreateObstacles (treePrefab, currentLevelInfo.minForestSize, currentLevelInfo.maxForestSize);
        }

        for (int i = 0; i < currentLevelInfo.numOfMountains; i++) {
            CreateObstacles (stonePrefab, currentLevelInfo.minMountainSize, currentLevelInfo.maxMountainSize);
        }
    }

    /// <summary>
    /// The position must lie on the grid: otherwise id is -1, Remove does nothing and gameSlots[-1]
    /// throws. Marking the same slot twice has no further effect.
    /// </summary>
    private void AddObstaclePst (Vector3 vector3) {
        int id = GetPstIdByVector (vector3);
        freeSlotsId.Remove (id);
        gameSlots[id].isFree = false;
    }

    /// <summary>
    /// Claims slot p for an obstacle: marks it occupied, drops its id from freeSlotsId, spawns the
    /// prefab under obstaclesRoot and appends p so the cluster can keep growing from it.
    /// </summary>
    private void CheckAndCreateObstacle (pst p, GameObject prefab, ref List<pst> cloudPositions) {
        p.isFree = false;
        freeSlotsId.Remove (p.id);
        (Instantiate (prefab, p.position, Quaternion.identity) as GameObject).transform.parent = obstaclesRoot.transform;
        cloudPositions.Add (p);
    }

    /// <summary>
    /// Works like CheckAndCreateObstacle but also appends the SpriteRenderer from the prefab's
    /// first child, keeping waterSprites[k] paired with cloudPositions[k]. The prefab must have
    /// such a child.
    /// </summary>
    private void CheckAndCreateWater (pst p, GameObject prefab, ref List<pst> cloudPositions, ref List<SpriteRenderer> waterSprites) {
        p.isFree = false;
        freeSlotsId.Remove (p.id);
        GameObject g = Instantiate (prefab, p.position, Quaternion.identity) as GameObject;
        g.transform.parent = obstaclesRoot.transform;
        waterSprites.Add (g.transform.GetChild (0).GetComponent<SpriteRenderer> ());
        cloudPositions.Add (p);
    }

    /// <summary>
    /// Grows one lake into the shared lists; savedCount marks where this lake's entries start, so
    /// growth draws only from this lake's tiles. Any tile found with no free neighbour gets a
    /// waterFlower clone with a 1-in-4 chance, has its sprite set to waterFull, and is removed from
    /// both lists at the same index. amount = Random.Range(min, max) excludes max, and the seed
    /// counts as one, so a lake holds minAmount to maxAmount-1 tiles unless it runs out of room.
    /// </summary>
    private void CreateWater (GameObject prefab, int minAmount, int maxAmount, ref List<pst> cloudPositions, ref List<SpriteRenderer> waterSprites) {
        int savedCount = cloudPositions.Count;
        // The integer Random.Range excludes its upper bound, so every free id can be picked; an
        // empty freeSlotsId throws here.
        int id = freeSlotsId[Random.Range (0, freeSlotsId.Count)];
        pst p = gameSlots[id];
        p.isFree = false;
        freeSlotsId.Remove (id);
        GameObject g = Instantiate (prefab, p.position, Quaternion.identity) as GameObject;
        // The seed always gets a flower, lifted to y 0.02 with sortingOrder 2 so it draws above
        // the water; it is not parented under obstaclesRoot.
        GameObject g1 = Instantiate (waterFlower, new Vector3(p.position.x, 0.02f, p.position.z), Quaternion.identity) as GameObject;
        MeshRenderer mr = g1.GetComponent<MeshRenderer>();
        mr.renderer.sortingOrder = 2;

        g.transform.parent = obstaclesRoot.transform;

        waterSprites.Add (g.transform.GetChild (0).GetComponent<SpriteRenderer> ());

        int amount = Random.Range (minAmount, maxAmount);
        cloudPositions.Add (p);
        // Each pass either adds a tile and decrements amount or removes a tile from the lists, so
        // the loop always ends.
        while (amount > 1) {
            // Every tile of this lake was removed as enclosed, so growth stops with a smaller
            // lake.
            if (cloudPositions.Count == savedCount) {
                print ("there are no slots to generate cloud");
                break;
            }
            // The upper bound is excluded: with savedCount 3 and Count 6 this returns 3 or 4, so
            // the newest tile is skipped unless it is the only one, since Range(3,3) returns 3.
            int index = Random.Range (savedCount, cloudPositions.Count - 1);
            pst currentP = cloudPositions[index];
            if (cloudPositions[index] == null) {
                print (index + " " + cloudPositions.Count);
            }
            int listSize = 0;
            // Only free neighbours count; off-grid (null) and occupied ones do not.
            if (currentP.left != null && currentP.left.isFree)
                listSize++;
            if (currentP.right != null && currentP.right.isFree)
                listSize++;
            if (currentP.top != null && currentP.top.isFree)
                listSize++;
            if (currentP.bottom != null && currentP.bottom.isFree)
                listSize++;

            if (listSize == 0) {
                int randAm = Random.Range (0, 4);
                if (randAm == 1) {
                  GameObject waterFlowerClone = Instantiate (waterFlower, new Vector3(currentP.position.x, 0.02f, currentP.position.z), Quaternion.identity) as GameObject;
                  MeshRenderer mrClone = waterFlowerClone.GetComponent<MeshRenderer>();
                  mrClone.renderer.sortingOrder = 2;
                }
                // Remove and RemoveAt must drop the same entry to keep the two lists aligned;
                // currentP is the entry at index.
                cloudPositions.Remove (currentP);
                waterSprites[index].sprite = waterFull;
                waterSprites.RemoveAt(index);
                continue;
            }
            // Picks which free neighbour to take by counting them in the order bottom, top, right,
            // left. Range excludes listSize, so ran is 1..listSize-1, or 1 when listSize is 1, and
            // some free neighbour always brings it to zero. Example: bottom occupied, others free,
            // listSize 3, ran 2: top takes ran to 1 and right to 0, so right becomes water.
            int ran = Random.Range (1, listSize);
            if (currentP.bottom != null && currentP.bottom.isFree) {
                ran--;
                if (ran == 0) {
                    CheckAndCreateWater (currentP.bottom, prefab, ref cloudPositions, ref waterSprites);
                    amount--;
                    continue;
                }
            }
            if (currentP.top != null && currentP.top.isFree) {
                ran--;
                if (ran == 0) {
                    CheckAndCreateWater (currentP.top, prefab, ref cloudPositions, ref waterSprites);
                    amount--;
                    continue;
                }
            }
            if (currentP.right != null && currentP.right.isFree) {
                ran--;
                if (ran == 0) {
                    CheckAndCreateWater (currentP.right, prefab, ref cloudPositions, ref waterSprites);
                    amount--;
                    continue;
                }
            }

            if (currentP.left != null && currentP.left.isFree) {
                ran--;
                if (ran == 0) {
                    CheckAndCreateWater (currentP.left, prefab, ref cloudPositions, ref waterSprites);
                    amount--;
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Treats an off-grid (null) slot the same as a free one; it returns false only for an existing
    /// occupied slot.
    /// </summary>
    private bool pstIsFreeOrNull (pst p) {
        if (p == null)
            return true;
        else if (p.isFree)
            return true;
        return false;
    }

    /// <summary>
    /// Grows one tree or stone cluster the same way CreateWater grows a lake, but with its own list
    /// starting at the seed, no sprites and no flowers. Enclosed tiles are simply dropped from the
    /// list, and the method returns early once every tile has been dropped.
    /// </summary>
    private void CreateObstacles (GameObject prefab, int minAmount, int maxAmount) {
        List<pst> cloudPositions = new List<pst>();
        // Throws if no free slot remains.
        int id = freeSlotsId[Random.Range (0, freeSlotsId.Count)];
        pst p = gameSlots[id];
        p.isFree = false;
        freeSlotsId.Remove (id);
        (Instantiate (prefab, p.position, Quaternion.identity) as GameObject).transform.parent = obstaclesRoot.transform;

        int amount = Random.Range (minAmount, maxAmount);
        cloudPositions.Add (p);
        while (amount > 1) {
            if (cloudPositions.Count == 0) {
                print ("there are no slots to generate cloud");
                return;
            }
            // Same exclusive upper bound as in CreateWater: the newest tile is skipped unless it
            // is the only one left.
            int index = Random.Range (0, cloudPositions.Count - 1);
            pst currentP = cloudPositions[index];
            int listSize = 0;
            if (currentP.left != null && currentP.left.isFree)
                listSize++;
            if (currentP.right != null && currentP.right.isFree)
                listSize++;
            if (currentP.top != null && currentP.top.isFree)
                listSize++;
            if (currentP.bottom != null && currentP.bottom.isFree)
                listSize++;

            if (listSize == 0) {
                cloudPositions.Remove (currentP);
                continue;
            }
            // Same neighbour pick as in CreateWater, counting in the order bottom, top, right,
            // left.
            int ran = Random.Range (1, listSize);
            if (currentP.bottom != null && currentP.bottom.isFree) {
                ran--;
                if (ran == 0) {
                    CheckAndCreateObstacle (currentP.bottom, prefab, ref cloudPositions);
                    amount--;
                    continue;
                }
            }
            if (currentP.top != null && currentP.top.isFree) {
                ran--;
                if (ran == 0) {
                    CheckAndCreateObstacle (currentP.top, prefab, ref cloudPositions);
                    amount--;
                    continue;
                }
            }
            if (currentP.right != null && currentP.right.isFree) {
                ran--;
                if (ran == 0) {
                    CheckAndCreateObstacle (currentP.right, prefab, ref cloudPositions);
                    amount--;
                    continue;
                }
            }

            if (currentP.left != null && currentP.left.isFree) {
                ran--;
                if (ran == 0) {
                    CheckAndCreateObstacle (currentP.left, prefab, ref cloudPositions);
                    amount--;
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Serializable so entries of levels can be edited in the Unity inspector; the field
    /// initializers are the defaults for newly created entries.
    /// </summary>
    [System.Serializable]
    public class LevelInfo {
        /// <summary>
        /// Selects which case InstantiateBonus applies.
        /// </summary>
        public bonus bonus;
        public int numOfMountains;
        /// <summary>
        /// Each min/max pair is passed to Random.Range(min, max), so max is never reached; min 2
        /// and max 20 give 2..19 tiles.
        /// </summary>
        public int minMountainSize = 2;
        public int maxMountainSize = 20;

        public int numOfForests = 10;
        public int minForestSize = 2;
        public int maxForestSize = 20;

        public int numOfLakes = 3;
        public int minLakeSize = 5;
        public int maxLakeSize = 40;

        /// <summary>
        /// Sets both the finish's z and the grid's exclusive top row; with the default bottom z of
        /// -10, a value of 40 gives 50 rows.
        /// </summary>
        public int distanceToFinishLine;
    }

}
