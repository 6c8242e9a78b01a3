/*
 * Spawns a random number of props into a room. Each prop is drawn from _props, set at one of the
 * room's ceiling, wall or floor points, and turned relative to this handler. Every spawned object
 * is added to the base class list, so the next Spawn call destroys it.
 */
using CyviRa.Utilities;
using UnityEngine;

public class PlacedProps : PropHandler
{
    [SerializeField] private PropData[] _props = default;
    [SerializeField] private AdvanceRange _maxProps;

    protected override void OnSpawn(Room room)
    {
        var count = _maxProps.GetRandomInt();
        // The loop count is drawn once from _maxProps, and each spawned prop draws its own entry
        // from _props.
        for(int j = 0; j < count; j++)
        {
            var propData = _props[Random.Range(0, _props.Length)];
            // The flags are checked in order: ceiling, then face-against-wall, then stick-to-wall.
            // With both InCeling and StickToWall set, the prop goes on the ceiling; with none set,
            // it goes on the floor.
            var spawnPosition = propData.InCeling ? room.Ceiling : propData.FaceAgainstWall ? room.WallPosition : propData.StickToWall ? room.Wall : room.Floor;

            var prop = Instantiate(propData.Prefab, transform);
            prop.transform.position = spawnPosition + new Vector3(0, propData.VerticalOffset, 0);
            // LookAt aims the prop at the handler. Rotate then turns it 180 degrees about the
            // handler's up vector, read in the prop's own space.
            prop.transform.LookAt(transform.position, prop.transform.up);
            prop.transform.Rotate(transform.up, 180);

            if(propData.RandomizeRotation)
            {
                // The integer overload yields 0 to 149 degrees, applied about the prop's forward
                // axis in world space.
                var angle = Random.Range(0, 150);
                prop.transform.Rotate(prop.transform.forward, angle, Space.World);
            }

            _spawnedProps.Add(prop);
        }
    }

    [System.Serializable]
    public class PropData
    {
        [SerializeField] private GameObject _prefab = default;
        [Tooltip("Whether the prop goes in ceiling or not")]
        [SerializeField] private bool _inCeling = default;
        [SerializeField] private bool _stickToWall = default;
        [SerializeField] private bool _faceAgainstWall = default;
        [SerializeField] private bool _randomizeRotation = default;
        [SerializeField] private float _verticalOffset = default;

        public GameObject Prefab => _prefab;
        public bool InCeling => _inCeling;
        public bool StickToWall => _stickToWall;
        public bool FaceAgainstWall => _faceAgainstWall;
        public bool RandomizeRotation => _randomizeRotation;
        public float VerticalOffset => _verticalOffset;
    }
}
