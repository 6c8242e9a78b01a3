/*
 * Builds and runs a grid dungeon. Initialize maps the child Room components onto a dungeonSize
 * grid, joins random neighbouring rooms with door instances, builds every room, prepares the start
 * room, pre-collects items and places the chaser. Doors are stored in xDoors and yDoors at the
 * higher of the two cells they join, and each room also keeps them in its four-slot doors array.
 * While puzzle rooms remain, Update counts down to ChangeDungeon, which re-randomizes unfinished
 * rooms, toggles random doors and reports the changed rooms through OnRoomsChanged. Pools recycle
 * shattered door and wall pieces and hole hiders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class DungeonGenerator : MonoSingleton<DungeonGenerator>
{
    /// <summary>
    /// Invoked from CollectItem with the number of collected entries and _itemsNeeded.
    /// </summary>
    public delegate void d_pickItem(int collected, int total);

    public delegate void d_roomsChanged(List<Room> changedRooms);

    [Header("Dungeon settings")] public Vector2Int dungeonSize;
    /// <summary>
    /// Decremented each time RandomizeRoom sets up a puzzle; Update stops triggering dungeon
    /// changes once it is zero or below.
    /// </summary>
    public int puzzleRoomsCount;
    /// <summary>
    /// Grid coordinates of the room the game starts in; they must lie inside dungeonSize.
    /// </summary>
    public Vector2Int startingRoom;
    /// <summary>
    /// A door is placed between two neighbouring rooms when a uniform draw in 0 to 1 is at most
    /// this value.
    /// </summary>
    [Range(0, 1)] public float initialDoorChance;

    public Vector2 roomMinMaxSize;

    public AnimationCurve firstSizeCurve;
    public AnimationCurve secondSizeCurve;

    public Vector2 doorSize;
    public float doorSidestep;

    public float wallThickness;
    public float wallHeight;
    public float tileSize;
    public float wallGraffityChance;

    [Header("In-game changes")] public Vector2 timeBetweenChangesMinMax;
    /// <summary>
    /// Both ranges go to Random.Range(int, int), so y itself is never drawn: 2 and 5 give 2, 3 or
    /// 4.
    /// </summary>
    public Vector2Int changedDoorsMinMax;
    public Vector2Int changedRoomsMinMax;

    [Header("Puzzles settings")] public Vector2 timeBetweenShowingPuzzleIndicators;
    /// <summary>
    /// Chance in 0 to 1 that RandomizeRoom sets up a puzzle in a room.
    /// </summary>
    public float puzzleIndicatorChance;

    [Header("Links")] public Transform player;
    public Chaser chaser;
    [SerializeField] private CollectableItem[] _itemsDatabase;
    [SerializeField] private CollectableItem[] _weaponsDatabase;
    [Header("Materials")] public Material ceilingMaterial;

    [Header("Prefabs")]
    public GameObject roomAdditionalPrefab;

    public GameObject breakablePartOfWallPrefab;
    public Door doorPrefab;
    public GameObject[] wallGraffities;
    public GameObject[] obstaclePrefabs;
    public GameObject[] puzzleNearbyIndicator;
    public ShatteredObject shatteredDoor;
    public ShatteredObject shatteredWall;

    [Tooltip("In rooms with broken walls (not doors) AI can see through holes to outer walls, so we need to hide it with specific objects")]
    public GameObject holeHiderObject;

    [Header("Debug settings")]
    public float[] debugDoors;


    [Header("Audio settings")] public AudioClip dungeonChangeSound;
    public AudioSource audioSource;

    /// <summary>
    /// Rooms matrix
    /// </summary>
    [NonSerialized]
    public Room[,] dungeon;

    /// <summary>
    /// xDoors[i, j] joins rooms (i-1, j) and (i, j), and yDoors[i, j] joins (i, j-1) and (i, j).
    /// Cells without a door stay null, so xDoors[0, j] and yDoors[i, 0] are never filled.
    /// </summary>
    [NonSerialized] public Door[,] xDoors;
    [NonSerialized] public Door[,] yDoors;

    public Room currentRoom;
    [SerializeField] [Header("Items")] [Space]
    private int _itemsNeeded;

    /// <summary>
    /// An entry marked collected counts as taken, and room records where RandomizeRoom placed it;
    /// Initialize removes the entries it pre-collects.
    /// </summary>
    public List<ItemInstanceData>
        _itemInstances;

    protected Quaternion xDoorRotation;
    protected Quaternion yDoorRotation;

    /// <summary>
    /// Keyed by the shatteredDoor and shatteredWall prefabs; each list holds released, inactive
    /// instances ready for reuse.
    /// </summary>
    protected Dictionary<ShatteredObject, List<ShatteredObject>> shatteredObjectsPool;
    protected List<GameObject> holeHiderPool;

    private List<CollectableItem> _collectedItems = new List<CollectableItem>();
    private List<Room> _changedRooms = new List<Room>();
    protected float timeToNextPuzzleIndicator;
    protected float timeToNextChange;

    /// <summary>
    /// Counts the rooms re-randomized by the ChangeDungeon call that is running; ChanginRoom reads
    /// it.
    /// </summary>
    private int _changingRoom;
    [NonSerialized] public Door currentDoor = null;
    public d_pickItem OnItemPicked;
    public Room.d_room OnRoomVisualized;
    public d_roomsChanged OnRoomsChanged;

    private bool _moveWorld = false;

    public Room CurrentRoom => currentRoom;
    public ReadOnlyCollection<CollectableItem> CollectedItems => _collectedItems.AsReadOnly();
    public bool ChanginRoom => _changingRoom > 0;
    public int ItemsNeeded => _itemsNeeded;


    /// <summary>
    /// Redraws random indices until one lands on an uncollected entry, so at least one must exist
    /// or the loop never ends.
    /// </summary>
    public int GetRandomNonCollectedItem()
    {
        int res;
        do
        {
            res = Random.Range(0, _itemInstances.Count);
        } while (_itemInstances[res].collected);

        return res;
    }

    /// <summary>
    /// Rejection sampling over the whole grid. A room is accepted only if it is not visualized,
    /// lies at least 50 units from currentRoom and, when puzzlePresent is true, holds a puzzle;
    /// &amp;&amp; binds tighter than ||, so the puzzle test applies only when requested.
    /// currentRoom must already be set, and the loop never ends if no room qualifies.
    /// </summary>
    public Room GetRandomNonVisualizedRoom(bool puzzlePresent = false)
    {
        Room res;
        do
        {
            Vector2Int coords = new Vector2Int(Random.Range(0, dungeonSize.x), Random.Range(0, dungeonSize.y));
            res = dungeon[coords.x, coords.y];
        } while (res.Visualized || puzzlePresent && !res.hasPuzzle ||
                 Vector3.Distance(res.gameObject.transform.position, currentRoom.transform.position) < 50);

        return res;
    }

    /// <summary>
    /// Marks the first uncollected entry whose key flag equals isKey and reports it through
    /// CollectItem. Nothing happens when none match, and the entry's room is left unset.
    /// </summary>
    public void CollectedItem(bool isKey)
    {
        for (int i = 0; i < _itemInstances.Count; i++)
        {
            if (!_itemInstances[i].collected && isKey == _itemInstances[i].item.isKey)
            {
                CollectItem(_itemInstances[i].item);
                _itemInstances[i].collected = true;
                break;
            }
        }
    }

    /// <summary>
    /// Appends without a duplicate check and notifies listeners with the new count against
    /// _itemsNeeded.
    /// </summary>
    public void CollectItem(CollectableItem item)
    {
        _collectedItems.Add(item);
        OnItemPicked?.Invoke(_collectedItems.Count, _itemsNeeded);
    }

    public void Win()
    {
        SceneManager.LoadScene("WinScene");
    }

    /// <summary>
    /// Clears the dictionary and starts the dungeon generation.
    /// </summary>
    public void Initialize()
    {
        // Parks the chaser far above the map until chaser.Initialize places it at the end of this
        // method.
        chaser.transform.position = Vector3.up * 1000;
        dungeon = null;
        _collectedItems = new List<CollectableItem>();

        // reset counters
        timeToNextPuzzleIndicator =
            Random.Range(timeBetweenShowingPuzzleIndicators.x, timeBetweenShowingPuzzleIndicators.y);
        timeToNextChange =
            Random.Range(timeBetweenChangesMinMax.x, timeBetweenChangesMinMax.y);
        _changingRoom = 0;
        xDoorRotation = Quaternion.identity;
        yDoorRotation = Quaternion.Euler(0, 90, 0);

        //reset rooms and doors pools
        shatteredObjectsPool = new Dictionary<ShatteredObject, List<ShatteredObject>>()
        {
            {shatteredDoor, new List<ShatteredObject>()},
            {shatteredWall, new List<ShatteredObject>()}
        };

        holeHiderPool = new List<GameObject>();

        // that is a room matrix, that we use to generate a dungeon. It simply sets all rooms finish state to false
        Room[] rooms = GetComponentsInChildren<Room>(true);
        // The child Room list, inactive ones included, must hold at least dungeonSize.x *
        // dungeonSize.y rooms in CoordsToInt order. In a 4x3 grid, room (1, 2) takes rooms[2 * 4 +
        // 1], that is rooms[9].
        dungeon = new Room[dungeonSize.x, dungeonSize.y];
        xDoors = new Door[dungeonSize.x, dungeonSize.y];
        yDoors = new Door[dungeonSize.x, dungeonSize.y];
        for (int i = 0; i < dungeonSize.x; i++)
        {
            for (int j = 0; j < dungeonSize.y; j++)
            {
                dungeon[i, j] = rooms[CoordsToInt(new Vector2Int(i, j))];
                dungeon[i, j].SetFinished(false);
                dungeon[i, j].coords = new Vector2Int(i, j);
                dungeon[i, j].doors = new Door[4];
                // Each room's own event is forwarded to this generator's OnRoomVisualized, which
                // Awake has subscribed to RoomVisualized.
                dungeon[i, j].OnRoomVisualized += (visualizedRoom, visualized) => OnRoomVisualized?.Invoke(visualizedRoom, visualized);
            }
        }

        Room room;

        // Puts doors between neighbouring rooms
        for (int i = 0; i < dungeonSize.x; i++)
        {
            for (int j = 0; j < dungeonSize.y; j++)
            {
                // The door between (i, j) and (i+1, j) sits at the midpoint of the two rooms,
                // raised by half the wall height. ConnectRooms puts it in slot 2 of the lower room
                // and slot 3 of the upper one.
                if (i + 1 < dungeonSize.x && xDoors[i + 1, j] == null)
                {
                    float rand = Random.Range(0f, 1f);
                    if (rand <= initialDoorChance)
                    {
                        xDoors[i + 1, j] = Instantiate(doorPrefab);
                        xDoors[i + 1, j].Initialize(
                            (dungeon[i, j].transform.position + dungeon[i + 1, j].transform.position) / 2, Vector3.back,
                            xDoorRotation,
                            new Vector3(0, wallHeight / 2, 0));
                        ConnectRooms(xDoors[i + 1, j], dungeon[i, j], dungeon[i + 1, j], 2);
                    }
                }

                // A y-door works the same way along j, turned 90 degrees and using slots 0 and 1.
                if (j + 1 < dungeonSize.y && yDoors[i, j + 1] == null)
                {
                    float rand = Random.Range(0f, 1f);
                    if (rand <= initialDoorChance)
                    {
                        yDoors[i, j + 1] = Instantiate(doorPrefab);
                        yDoors[i, j + 1].RotateDoor(90f);
                        yDoors[i, j + 1].Initialize(
                            (dungeon[i, j].transform.position + dungeon[i, j + 1].transform.position) / 2, Vector3.left,
                            yDoorRotation,
                            new Vector3(0, wallHeight / 2, 0));
                        ConnectRooms(yDoors[i, j + 1], dungeon[i, j], dungeon[i, j + 1], 0);
                    }
                }
            }
        }

        // Builds every room around its doors with this level's materials
        Material wallMaterial = GameManager.Instance.GetLevelMaterial(GraphicSettings.materialPairType.Wall);
        Material floorMaterial = GameManager.Instance.GetLevelMaterial(GraphicSettings.materialPairType.Floor);
        // All doors exist before this loop, so each room's doors array is complete when PlaceDoors
        // and Initialize run.
        foreach (Room levelRoom in dungeon)
        {
            levelRoom.PlaceDoors();
            levelRoom.Initialize(wallMaterial, floorMaterial, ceilingMaterial, roomAdditionalPrefab);
        }

        // Sets the starting room of the game - using coordinates provided by developer
        room = dungeon[startingRoom.x, startingRoom.y];
        // The start room is randomized, then marked finished so ChangeDungeon never re-randomizes
        // it, then visualized with a flag that is true only when no player is linked.
        RandomizeRoom(room);
        room.SetFinished(true);
        room.VisualizeRoom(player == null);

        currentRoom = room; //starting room

        // One item per row plus one per column, so a 4x3 grid needs 7.
        _itemsNeeded = dungeonSize.x + dungeonSize.y;
        // One random instance other than the key is granted up front and removed, so the remaining
        // list no longer contains it; a list without such an instance never leaves this loop.
        int randomItemIndex;
        do
        {
            randomItemIndex = Random.Range(0, _itemInstances.Count);
        } while (_itemInstances[randomItemIndex].item.isKey);
        _itemInstances[randomItemIndex].collected = true;
        CollectItem(_itemInstances[randomItemIndex].item);
        _itemInstances.RemoveAt(randomItemIndex);
        // Each pass draws up to 100 random indices looking for an uncollected entry. When a draw
        // finds one, the pass changes nothing. Only when all 100 draws hit collected entries does
        // the scan collect and remove the first uncollected entry, if there is one.
        for (int i = 0; i < _itemsNeeded; i++)
        {
            int loop = 0;
            do
            {
                randomItemIndex = Random.Range(0, _itemInstances.Count);
                loop++;
            } while (_itemInstances[randomItemIndex].collected && loop < 100);

            if (_itemInstances[randomItemIndex].collected)
            {
                for (int j = 0; j < _itemInstances.Count; j++)
                {
                    if (!_itemInstances[j].collected)
                    {
                        _itemInstances[j].collected = true;
                        CollectItem(_itemInstances[j].item);
                        _itemInstances.RemoveAt(j);
                        break;
                    }
                }
            }
        }

        // This runs last because GetRandomNonVisualizedRoom measures distance from currentRoom,
        // which was set above.
        chaser.Initialize(GetRandomNonVisualizedRoom());
    }

    /// <summary>
    /// Hands door to the rooms it joins: wall (0 Z+ or 2 X+) of room1 and the opposite wall of
    /// room2.
    /// </summary>
    private void ConnectRooms(Door door, Room room1, Room room2, int wall)
    {
        door.room1 = room1;
        door.room2 = room2;
        // Index records the slot used in room1, and room2 uses the next slot, so wall must be 0 or
        // 2.
        door.Index = wall;
        room1.doors[wall] = door;
        room2.doors[wall + 1] = door;
    }


    /// <summary>
    /// Subscribed in Awake. ChangeDungeon skips finished rooms, so a room that has been visualized
    /// is not re-randomized.
    /// </summary>
    private void RoomVisualized(Room room, bool visualized)
    {
        if (visualized)
            room.SetFinished(true);
    }

    public void RandomizeRoom(Room room)
    {
        int rand;
        bool itemPlaced = false;

        // Forces out a key once the cells left can no longer exceed what is still needed. In a 4x3
        // grid with 5 entries collected and 7 needed, 12 - 5 = 7 is not above 7, so
        // CollectedItem(true) runs.
        if ((dungeonSize.x * dungeonSize.y - _collectedItems.Count) <= _itemsNeeded)
        {
            CollectedItem(true);
        }

        // Random.Range(int, int) returns 0 to 99 here, so this test passes on every call.
        if (Random.Range(0, 100) <= 101)
        {
            // The int overload is used, so itemRandom is a whole number from 0 to 99. The first
            // entry without a room whose minChance to maxChance band contains it is placed and
            // counted as collected.
            float itemRandom = Random.Range(0, 100);
            for (int i = 0; i < _itemInstances.Count; i++)
            {
                if (itemRandom >= _itemInstances[i].item.minChance && itemRandom <= _itemInstances[i].item.maxChance &&
                    _itemInstances[i].room 
                    == null)
                {
                    room.InstantiateItem(_itemInstances[i].item);
                    _itemInstances[i].room = room;
                    _itemInstances[i].collected = true;
                    CollectItem(_itemInstances[i].item);
                    itemPlaced = true;
                    break;
                }
            }


            // When no item was placed and there are fewer than 3 entries, a weapon whose band
            // matches a new draw is spawned and appended as a collected entry. Unlike items, it is
            // not passed to CollectItem.
            if (itemPlaced == false && _itemInstances.Count < 3)
            {
                float weaponRandom = Random.Range(0, 100);
                for (int i = 0; i < _weaponsDatabase.Length; i++)
                {
                    if (
                        weaponRandom >= _weaponsDatabase[i].minChance &&
                        weaponRandom <= _weaponsDatabase[i].maxChance)
                    {
                        room.InstantiateItem(_weaponsDatabase[i]);
                        _itemInstances.Add(new DungeonGenerator.ItemInstanceData
                        {
                            item = _weaponsDatabase[i],
                            collected = true,
                            room = room
                        });
                        break;
                    }
                }
            }
        }

        // rand is 0 to 99, so with puzzleIndicatorChance 0.3 the values 0 to 30 pass, 31 chances
        // in 100.
        rand = Random.Range(0, 100);
        if (rand <= puzzleIndicatorChance * 100)
        {
            room.SetupPuzzle(GetRandomPuzzleIndicatorPrefab());
            puzzleRoomsCount--;
        }
    }

    /// <summary>
    /// The room the player left is devisualized and the entered one visualized.
    /// </summary>
    public void PlayerEntersRoom(Room room)
    {
        // When room is already current, it is not devisualized first and is only visualized again.
        if (currentRoom != room)
            currentRoom.DevisualizeRoom();
        currentRoom = room;
        room.VisualizeRoom();
        chaser.PlayerSawRoom(room);
        chaser.PlayerEnteredRoom(room);
    }

    /// <summary>
    /// Toggles random doors and re-randomizes random unfinished rooms
    /// </summary>
    protected void ChangeDungeon()
    {
        audioSource.PlayOneShot(dungeonChangeSound);
        
        int changedDoorsNumber = Random.Range(changedDoorsMinMax.x, changedDoorsMinMax.y);
        int changedRoomsNumber = Random.Range(changedRoomsMinMax.x, changedRoomsMinMax.y);


        List<int> xChanges = new List<int>();
        List<int> yChanges = new List<int>();
        List<int> changedRooms = new List<int>();
        _changedRooms.Clear();
        _changingRoom = 0;

        for (int i = 0; i < changedDoorsNumber; i++)
        {
            // Each pass samples one grid cell and records its flat index in xChanges or yChanges
            // when that cell holds an x-door or y-door. A cell with neither adds nothing, so the
            // lists can be shorter than changedDoorsNumber.
            int xIndex = RandomIntWithException(0, dungeonSize.x, xChanges);
            int yIndex = RandomIntWithException(0, dungeonSize.y, yChanges);

            if (xDoors[xIndex, yIndex] != null)
                xChanges.Add(CoordsToInt(new Vector2Int(xIndex, yIndex)));

            if (yDoors[xIndex, yIndex] != null)
                yChanges.Add(CoordsToInt(new Vector2Int(xIndex, yIndex)));
        }

        for (int i = 0; i < changedRoomsNumber; i++)
        {
            // Flat indices start at 1, so room (0, 0) is never picked here. Finished rooms are
            // skipped without being recorded, so they can be drawn again, and fewer rooms than
            // changedRoomsNumber may change.
            Vector2Int coords = IntToCoords(RandomIntWithException(1, dungeon.Length, changedRooms));

            if (!dungeon[coords.x, coords.y].isFinished)
            {
                RandomizeRoom(dungeon[coords.x, coords.y]);
                changedRooms.Add(CoordsToInt(coords));
                _changedRooms.Add(dungeon[coords.x, coords.y]);
                // While this is above zero, ChanginRoom is true and Update pauses the change
                // timer; the change ends once OnRoomsChanged has run below.
                _changingRoom++;
            }
        }

        // close the open doors of the first room
        foreach (Door door in dungeon[0, 0].doors)
        {
            // Each open door of room (0, 0) is closed; the random toggles below can open it again.
            if (door != null && door.doorIsOpen)
                door.ToggleDoor();
        }

        // Each of the two passes flips a fresh coin per recorded slot: 0 toggles the x-door at
        // xChanges[i], 1 toggles the y-door at yChanges[i], and indices past a list's end are
        // skipped. A door toggled in both passes ends as it began. Flat indices decode like
        // IntToCoords, so with dungeonSize.x 4 the index 9 gives (1, 2).
        for (int i = 0; i < changedDoorsNumber; i++)
        {
            int coordinate = Random.Range(0, 2);
            if (coordinate == 0 && i < xChanges.Count && xDoors[xChanges[i] % dungeonSize.x, xChanges[i] / dungeonSize.x] != null)
            {
                xDoors[xChanges[i] % dungeonSize.x, xChanges[i] / dungeonSize.x].ToggleDoor();
            }
            else if (coordinate == 1 && i < yChanges.Count && yDoors[yChanges[i] % dungeonSize.x, yChanges[i] / dungeonSize.x] != null)
            {
                yDoors[yChanges[i] % dungeonSize.x, yChanges[i] / dungeonSize.x].ToggleDoor();
            }
        }

        for (int i = 0; i < changedDoorsNumber; i++)
        {
            int coordinate = Random.Range(0, 2);
            if (coordinate == 0 && i < xChanges.Count && xDoors[xChanges[i] % dungeonSize.x, xChanges[i] / dungeonSize.x] != null)
            {
                xDoors[xChanges[i] % dungeonSize.x, xChanges[i] / dungeonSize.x].ToggleDoor();
            }
            else if (coordinate == 1 && i < yChanges.Count && yDoors[yChanges[i] % dungeonSize.x, yChanges[i] / dungeonSize.x] != null)
            {
                yDoors[yChanges[i] % dungeonSize.x, yChanges[i] / dungeonSize.x].ToggleDoor();
            }
        }

        // Listeners receive the shared _changedRooms list, which the next ChangeDungeon clears.
        OnRoomsChanged?.Invoke(_changedRooms);
        _changingRoom = 0;
    }

    /// <summary>
    /// Row-major flat index: (x, y) maps to y * dungeonSize.x + x, and IntToCoords reverses it.
    /// </summary>
    private int CoordsToInt(Vector2Int coords)
    {
        return coords.y * dungeonSize.x + coords.x;
    }

    private Vector2Int IntToCoords(int i)
    {
        return new Vector2Int(i % dungeonSize.x, i / dungeonSize.x);
    }

    /// <summary>
    /// Redraws until the value is not in exceptions. max is exclusive, and if the exceptions cover
    /// the whole range the loop never ends.
    /// </summary>
    private int RandomIntWithException(int min, int max, List<int> exceptions)
    {
        int res;
        do
        {
            res = Random.Range(min, max);
        } while (exceptions.Contains(res));

        return res;
    }

    /// <summary>
    /// The prefab must be one of the two keys set in Initialize, or the dictionary lookup throws.
    /// New instances remember their prefab so release finds the right list. Pooled ones come back
    /// still inactive, so callers activate them.
    /// </summary>
    public ShatteredObject GetShatteredObjectFromPool(ShatteredObject prefab)
    {
        List<ShatteredObject> shatteredObjects = shatteredObjectsPool[prefab];
        if (shatteredObjects.Count == 0)
        {
            ShatteredObject obj = Instantiate(prefab);
            obj.prefab = prefab;
            return obj;
        }
        else
        {
            ShatteredObject obj = shatteredObjects[0];
            shatteredObjects.RemoveAt(0);
            return obj;
        }
    }

    /// <summary>
    /// Null is ignored; the object is hidden and queued for GetShatteredObjectFromPool.
    /// </summary>
    public void ReleaseShatteredObjectToPool(ShatteredObject shatteredObject)
    {
        if (shatteredObject != null)
        {
            shatteredObject.gameObject.SetActive(false);
            shatteredObjectsPool[shatteredObject.prefab].Add(shatteredObject);
        }
    }

    /// <summary>
    /// Follows the same pattern as the shattered pool: it reuses the oldest released hider, which
    /// is still inactive, or instantiates a new one.
    /// </summary>
    public GameObject GetHoleHider()
    {
        GameObject res;
        if (holeHiderPool.Count == 0)
        {
            res = Instantiate(holeHiderObject);
        }
        else
        {
            res = holeHiderPool.First();
            holeHiderPool.RemoveAt(0);
        }
        return res;
    }

    public void ReleaseHoleHider(GameObject holeHider)
    {
        if (holeHider != null)
        {
            holeHider.SetActive(false);
            holeHiderPool.Add(holeHider);
        }
    }

    /// <summary>
    /// Update clamps the countdown to exactly 0, so this equality becomes true once the timer has
    /// run out.
    /// </summary>
    public bool CanShowIndicator()
    {
        return timeToNextPuzzleIndicator == 0;
    }

    public GameObject GetRandomPuzzleIndicatorPrefab()
    {
        return puzzleNearbyIndicator[Random.Range(0, puzzleNearbyIndicator.Length)];
    }

    public GameObject GetRandomObstaclePrefab()
    {
        return obstaclePrefabs[Random.Range(0, obstaclePrefabs.Length)];
    }

    public GameObject GetRandomWallGraffityPrefab()
    {
        return wallGraffities[Random.Range(0, wallGraffities.Length)];
    }

    private void MoveWorld()
    {
    }

    void Update()
    {
        if (timeToNextPuzzleIndicator > 0f)
        {
            timeToNextPuzzleIndicator -= Time.deltaTime;

            if (timeToNextPuzzleIndicator < 0f)
                timeToNextPuzzleIndicator = 0f;
        }

        if (!ChanginRoom)
        {
            // Dungeon changes stop once puzzleRoomsCount is zero or below, and a timer drawn as
            // zero or less does not count down.
            if (puzzleRoomsCount > 0 && timeToNextChange > 0)
            {
                timeToNextChange -= Time.deltaTime;

                if (timeToNextChange <= 0f)
                {
                    ChangeDungeon();

                    // A new interval is drawn only after a change has run.
                    timeToNextChange =
                        Random.Range(timeBetweenChangesMinMax.x, timeBetweenChangesMinMax.y);
                }
            }
        }
    }

    void LateUpdate()
    {
    }

    void FixedUpdate()
    {
    }


    /// <summary>
    /// Starts class / game initialization.
    /// </summary>
    void Start()
    {
        // Start runs after the Awake calls of objects loaded with it, so the singleton and the
        // OnRoomVisualized subscription are in place before Initialize.
        Initialize();
    }


    /// <summary>
    /// Registers class instance as a singleton in a project.
    /// </summary>
    new void Awake()
    {
        base.Awake();
        // Subscribing here, before Start runs Initialize, lets the room events forwarded there
        // reach RoomVisualized.
        OnRoomVisualized += RoomVisualized;

        Shader.SetGlobalColor("ambientSoundColor", Color.black);
        RenderSettings.fog = true;
        Shader.SetGlobalFloat("dissolveStrenght", 6);
    }

    [Serializable]
    public class ItemInstanceData
    {
        public CollectableItem item;
        public bool collected;
        public Room room;
        public int index;
    }
}
