/*
 * Builds a grid dungeon from tile prefabs, and FStart runs Init, Gen and Place in that order. Init
 * creates the parent transform and an empty map keyed by tile centre. Gen fills a mapSize by
 * mapSize grid with fully walled corridor tiles and carves a random walk of corridorLength steps
 * from the entrance tile by opening shared walls. It then puts a door on the entrance's back side.
 * Place instantiates a wall, floor, ceiling or door prefab for every flagged side of every tile.
 * Side indices 0 to 5 mean forward, right, back, left, floor and ceiling throughout.
 */
using System.Collections.Generic;
using UnityEngine;

public class dungeonGeneratorScript : MonoBehaviour
{
    /// <summary>
    /// The enum value indexes tiles, so tiles needs one entry per tileTipus in this order.
    /// </summary>
    public enum tileTipus{cellar, corridor, room};
    [System.Serializable]
    public class tilePrefabclass{
        public GameObject wall;
        public GameObject door;
        public GameObject floor;
        public GameObject ceiling;
    }
    [System.Serializable]
    public class tileClass{
        public tileTipus tipus;
        public bool[] wall;
        public bool[] door;
        // 0: forward
        // 1: right
        // 2: back
        // 3: left
        // 4: floor
        // 5: ceiling
        public tileClass(){
            // New tiles start closed: every side has a wall and no side has a door.
            wall = new bool[6];
            for(int i = 0; i < wall.Length; i++){
                wall[i] = true;
            }
            door = new bool[6];
            for(int i = 0; i < door.Length; i++){
                door[i] = false;
            }
        }
    }
    public mapSettingScript mapSetting;
    public List<tilePrefabclass> tiles;
    public float tileSize;
    public int mapSize;
    public int corridorLength;
    public Transform parent;

    /// <summary>
    /// Keyed by tile centre in world units, so neighbouring tiles differ by tileSize along x or z.
    /// </summary>
    public Dictionary<Vector3d, tileClass> map;
    /// <summary>
    /// Cursor for Gen's walk; lcpos holds the previous cell.
    /// </summary>
    Vector3d cpos;
    Vector3d lcpos;
    tileClass current;
    Vector3 pos;
    Quaternion rot;
    GameObject prefab;

    public void FStart(mapSettingScript _mapSetting){
        mapSetting = _mapSetting;
        Init();
        Gen();
        Place();
    }

    public void Init(){
        if(parent == null){
            parent = new GameObject().transform;
            parent.name = "DungeonParent";
        }
        map = new Dictionary<Vector3d, tileClass>();
    }

    public void Gen(){
        Vector3d dir;
        // INIT GRID
        for(int i = 0; i < mapSize; i++){
            // Columns run from -mapSize/2 up to below mapSize/2, centred on x 0. For mapSize 5, j
            // runs from -2 to 2 and rows sit at z from tileSize to 5 times tileSize.
            for(int j = -mapSize / 2; j < mapSize * 0.5f; j++){
                cpos.x = j * tileSize;
                // A half-tile y, combined with Place's half-tile offsets, puts floors at 0 and
                // ceilings at tileSize.
                cpos.y = tileSize * 0.5f;
                cpos.z = (i + 1) * tileSize;
                current = new tileClass();
                current.tipus = tileTipus.corridor;
                map.Add(cpos, current);
            }
        }
        // GEN CORRIDOR      
        cpos.x = 0;
        // The walk starts at x 0 in the first row, and y keeps the half-tile value from the grid
        // loop.
        cpos.z = tileSize;  
        dir = Vector3d.forward;
        for(int i = 0; i < corridorLength; i++){
            lcpos = cpos;
            // Half of the steps pick a fresh random direction out of four, which can send the walk
            // back over cells it already opened.
            if(Random.Range(0, 2) == 0){
                dir = RandomDir();
            }
            // If the next cell is outside the grid the walk turns the opposite way; heading left
            // at the left edge, it steps right instead.
            if(!map.ContainsKey(cpos + dir * (double)tileSize)){
                dir = -dir;
            }
            cpos += dir * (double)tileSize;
            // Opens the shared side on both the previous and the new tile.
            Open(lcpos, cpos);
        }            
        // ADD DOOR   
        cpos.x = 0;
        // Back at the entrance cell, side 2 (back, toward the origin) becomes a door.
        cpos.z = tileSize;  
        map[cpos].wall[2] = false;
        map[cpos].door[2] = true;
    }

    public void Open(Vector3d _t1, Vector3d _t2){
        // state1 is the side of _t1 facing _t2 and state2 is the matching side of _t2. If _t2 is
        // one tile forward, _t1 opens side 0 and _t2 opens side 2. A tile missing from the map is
        // skipped, so only the tile that exists changes.
        int state1 = VectorToInt(_t2 - _t1);
        int state2 = InvertInt(state1);
        if(map.ContainsKey(_t1)){
            map[_t1].wall[state1] = false;
            map[_t1].door[state1] = false;
        }
        if(map.ContainsKey(_t2)){
            map[_t2].wall[state2] = false;
            map[_t2].door[state2] = false;
        }
    }

    public int VectorToInt(Vector3d _v){
        // Checks forward, right, back and left in that order and returns the first whose Dot with
        // the step exceeds 0.5. If none does, it returns -1.
        if(Vector3d.Dot(_v, Vector3d.forward) > 0.5f){
            return 0;
        }else if(Vector3d.Dot(_v, Vector3d.right) > 0.5f){
            return 1;
        }else if(Vector3d.Dot(_v, Vector3d.back) > 0.5f){
            return 2;
        }else if(Vector3d.Dot(_v, Vector3d.left) > 0.5f){
            return 3;
        }
        return -1;
    }

    public Vector3d IntToVector(int _i){
        switch(_i){
            case 0:
                return Vector3d.forward;
            case 1:
                return Vector3d.right;
            case 2:
                return Vector3d.back;
            case 3:
                return Vector3d.left;
        }
        // Any index outside 0 to 3 gives Vector3d.zero.
        return Vector3d.zero;
    }

    public Vector3d RandomDir(){
        return IntToVector(Random.Range(0, 4));
    }

    /// <summary>
    /// Returns the opposite horizontal side (0 and 2, 1 and 3); any other value gives -1.
    /// </summary>
    public int InvertInt(int _i){
        switch(_i){
            case 0:
                return 2;
            case 1:
                return 3;
            case 2:
                return 0;
            case 3:
                return 1;
        }
        return -1;
    }

    /// <summary>
    /// Works like Open but marks both facing sides as doors, so Place puts a door prefab there
    /// instead of leaving the gap empty.
    /// </summary>
    public void SetDoor(Vector3d _t1, Vector3d _t2){
        int state1 = VectorToInt(_t2 - _t1);
        int state2 = InvertInt(state1);
        if(map.ContainsKey(_t1)){
            map[_t1].wall[state1] = false;
            map[_t1].door[state1] = true;
        }
        if(map.ContainsKey(_t2)){
            map[_t2].wall[state2] = false;
            map[_t2].door[state2] = true;
        }
    }

    public void Place(){
        // Walls and doors are handled in separate passes per tile, so a side flagged in both
        // arrays gets both prefabs.
        foreach(KeyValuePair<Vector3d, tileClass> TKeyVal in map){
            for(int i = 0; i < TKeyVal.Value.wall.Length; i++){
                if(TKeyVal.Value.wall[i]){
                    // The four side prefabs sit at the tile centre, turned by GetRot. Floor (4)
                    // and ceiling (5) are moved half a tile down or up.
                    pos = (Vector3)TKeyVal.Key;
                    rot = GetRot(i);
                    switch(i){
                        case 0:
                            // The prefab set is chosen by the tile's tipus.
                            prefab = tiles[(int)TKeyVal.Value.tipus].wall;
                            break;
                        case 1:
                            prefab = tiles[(int)TKeyVal.Value.tipus].wall;
                            break;
                        case 2:
                            prefab = tiles[(int)TKeyVal.Value.tipus].wall;
                            break;
                        case 3:
                            prefab = tiles[(int)TKeyVal.Value.tipus].wall;
                            break;
                        case 4:
                            prefab = tiles[(int)TKeyVal.Value.tipus].floor;
                            pos += -Vector3.up * tileSize * 0.5f;
                            break;
                        case 5:
                            pos += Vector3.up * tileSize * 0.5f;
                            prefab = tiles[(int)TKeyVal.Value.tipus].ceiling;
                            break;
                    }
                    Instantiate(prefab, pos, rot, parent);
                }
            }
            for(int i = 0; i < TKeyVal.Value.door.Length; i++){
                if(TKeyVal.Value.door[i]){
                    pos = (Vector3)TKeyVal.Key;
                    rot = GetRot(i);
                    switch(i){
                        case 0:
                            prefab = tiles[(int)TKeyVal.Value.tipus].door;
                            break;
                        case 1:
                            prefab = tiles[(int)TKeyVal.Value.tipus].door;
                            break;
                        case 2:
                            prefab = tiles[(int)TKeyVal.Value.tipus].door;
                            break;
                        case 3:
                            prefab = tiles[(int)TKeyVal.Value.tipus].door;
                            break;
                        case 4:
                            // A door flag on the floor or ceiling side places the floor or ceiling
                            // prefab rather than a door.
                            prefab = tiles[(int)TKeyVal.Value.tipus].floor;
                            pos += -Vector3.up * tileSize * 0.5f;
                            break;
                        case 5:
                            pos += Vector3.up * tileSize * 0.5f;
                            prefab = tiles[(int)TKeyVal.Value.tipus].ceiling;
                            break;
                    }
                    Instantiate(prefab, pos, rot, parent);
                }
            }
        }
    }

    /// <summary>
    /// Side prefabs face inward: forward looks back, right looks left, back looks forward and left
    /// looks right. Floor, ceiling and any other index keep the forward rotation.
    /// </summary>
    public Quaternion GetRot(int _i){
        Quaternion r = Quaternion.LookRotation(Vector3.forward);
        switch(_i){
            case 0:
                r = Quaternion.LookRotation(Vector3.back);
                break;
            case 1:
                r = Quaternion.LookRotation(Vector3.left);
                break;
            case 2:
                r = Quaternion.LookRotation(Vector3.forward);
                break;
            case 3:
                r = Quaternion.LookRotation(Vector3.right);
                break;
            case 4:
                r = Quaternion.LookRotation(Vector3.forward);
                break;
            case 5:
                r = Quaternion.LookRotation(Vector3.forward);
                break;
        }
        return r;
    }
}
