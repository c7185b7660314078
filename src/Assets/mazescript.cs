/*
 * Builds a width-by-height grid maze with a randomized depth-first search and spawns wall and
 * corner prefabs under this object. GenerateMaze marks every inner wall present, then carves a
 * passage each time the walk steps to a random unvisited neighbour, backtracking through the stack
 * when stuck. AddWalls then spawns the walls left standing plus an outer frame, and AddCorners
 * puts a post at every grid vertex. F4 destroys everything spawned and generates again.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class mazescript : MonoBehaviour
{

    public int width;
    public int height;

    public float size;
    public float halfSize;

    public int count;
    public int Hwidth;//horizontal
    public int Hheight;
    public int Vwidth;//vertical
    public int Vheight;

    public bool[] visited; //visited cell data
    public int visitedcount;
    public List<int> stack;

    public bool[] wallsH;
    public bool[] wallsV;

    public Vector2[] coordsH;
    public Vector2[] coordsV;

    public GameObject Gcorner;
    public GameObject Gwall;
    public List<GameObject> walls;
    public List<GameObject> corners;
    GameObject sg;
    /// <summary>
    /// Shared scratch index, reused by the fill loops in GenerateMaze and by CalculateConnections,
    /// so each fill loop resets it to 0.
    /// </summary>
    int d;
    // Start is called before the first frame update
    void Start()
    {
        GenerateMaze();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F4))
        {
            DestroyMaze();
            DestroyCorners();
            GenerateMaze();
        }
    }

    public void DestroyMaze()
    {
        // Destroy is deferred, but the list is emptied at once so regeneration can refill it.
        while (walls.Count > 0)
        {
            Destroy(walls[0]);
            walls.RemoveAt(0);
        }

    }

    public void GenerateMaze()
    {
        halfSize = size * 0.5f;
        // Cells are numbered row by row, s = y * width + x; with width 4, cell 6 is column 2 of
        // row 1.
        count = height * width;
        Hwidth = width - 1;
        Hheight = height;
        Vwidth = width;
        Vheight = height - 1;


        wallsH = new bool[Hheight * Hwidth];
        wallsV = new bool[Vheight * Vwidth];

        coordsH = new Vector2[Hheight * Hwidth];
        coordsV = new Vector2[Vheight * Vwidth];

        visited = new bool[count];

        d = 0;
        for (int y = 0; y < Hheight; y++)
        {
            for (int x = 0; x < Hwidth; x++)
            {
                wallsH[d] = true;
                coordsH[d] = new Vector2(x * size + halfSize, y * size - halfSize);
                d++;
            }
        }

        d = 0;
        for (int y = 0; y < Vheight; y++)
        {
            for (int x = 0; x < Vwidth; x++)
            {
                wallsV[d] = true;
                coordsV[d] = new Vector2(x * size, y * size);
                d++;
            }
        }


        // The walk starts at cell 0 and ends once every cell has been visited.
        stack.Add(0);
        visited[0] = true;
        visitedcount = 1;

        int result; //last stack
        int s;   //new iteration
        int ls = 0; //found last stack
        List<int> validcells;

        while (visitedcount < count)
        {
            // Only the cell on top of the stack is expanded; the out list is the same list that is
            // returned.
            validcells = GetNeighbors(stack[stack.Count - 1], out _);
            if (validcells.Count > 0)
            {
                result = validcells[Random.Range(0, validcells.Count)];
                visited[result] = true;
                visitedcount++;
                stack.Add(result);

                s = result;

                // ls is the cell stepped from and s the one stepped to, so they are always grid
                // neighbours.
                CalculateConnections(ls, s);

                ls = s;


            }
            else
            {
                stack.RemoveAt(stack.Count - 1);
                // After backtracking, the new top becomes the cell the next step is carved from.
                ls = stack[stack.Count - 1];
            }
        }
        AddWalls();
        AddCorners();
    }

    public List<int> GetNeighbors(int s, out List<int> R)
    {
        R = new List<int>();
        // Neighbours are tried up, right, down, left; the modulo tests stop wrapping across rows,
        // so with width 4 cell 7 has no right neighbour.
        if (s >= width && visited[s - width] == false)
            R.Add(s - width);

        if (s < count - 1 && s % width != width - 1 && visited[s + 1] == false)
            R.Add(s + 1);

        if (s < count - width && visited[s + width] == false)
            R.Add(s + width);

        if (s > 0 && s % width != 0 && visited[s - 1] == false)
            R.Add(s - 1);

        return R;
    }

    public void CalculateConnections(int s1, int s2)
    {
        // A difference of ±1 is a side step; the wall index is row * Hwidth + column of the left
        // cell, so with width 4, cells 5 and 6 clear wallsH[1 * 3 + 1] = wallsH[4].
        if (s1 - s2 == -1)//right
        {
            wallsH[s1 / width * Hwidth + s1 % width] = false;
            return;
        }
        if (s1 - s2 == 1)//left
        {
            wallsH[s2 / width * Hwidth + s2 % width] = false;
            return;
        }
        // For a step between rows the wall is stored at the lower cell's index, because Vwidth
        // equals width; with width 4, cells 2 and 6 clear wallsV[2].
        d = Mathf.Min(s1, s2);
        if (d < wallsV.Length)
            wallsV[d] = false; //bot/top wall (not corner) - 0 bot, +1 = top



    }

    public void AddWalls()
    {
        for (int i = 0; i < wallsH.Length; i++)
        {
            if (wallsH[i])
            {
                sg = Spawn(Gwall, new Vector3(coordsH[i].x, 0, coordsH[i].y), Quaternion.Euler(0, -90, 0), transform);
                walls.Add(sg);
                sg.name = "MazeWall_H_" + i;
            }
        }
        for (int i = 0; i < wallsV.Length; i++)
        {
            if (wallsV[i])
            {
                sg = Spawn(Gwall, new Vector3(coordsV[i].x, 0, coordsV[i].y), Quaternion.Euler(0, 0, 0), transform);
                walls.Add(sg);
                sg.name = "MazeWall_V_" + i;
            }
        }

       
        // Four loops add the outer frame, left and right along rows, bottom and top along columns.
        for (int i = 0; i < height; i++)
        {
            sg = Spawn(Gwall, new Vector3(-halfSize,  0, i * size - halfSize), Quaternion.Euler(0, 90, 0), transform); //спавним слева
            walls.Add(sg);
            sg.name = "MazeBorder_H1_" + i;
        }
        for (int i = 0; i < height; i++)
        {
            sg = Spawn(Gwall, new Vector3(width * size - halfSize, 0, i * size - halfSize), Quaternion.Euler(0, 90, 0), transform); //спавним справа
            walls.Add(sg);
            sg.name = "MazeBorder_H2_" + i;
        }
        for (int i = 1; i < width; i++)
        {
            sg = Spawn(Gwall, new Vector3(i * size, 0, -size), Quaternion.Euler(0, 0, 0), transform); //снизу
            walls.Add(sg);
            sg.name = "MazeBorder_V1_" + i;
        }
        for (int i = 0; i < width; i++)
        {
            sg = Spawn(Gwall, new Vector3(i * size, 0, height * size - size), Quaternion.Euler(0, 0, 0), transform); //сверху
            walls.Add(sg);
            sg.name = "MazeBorder_V2_" + i;
        }
    }

    public void DestroyCorners()
    {
        while (corners.Count > 0)
        {
            Destroy(corners[0]);
            corners.RemoveAt(0);
        }
    }

    public void AddCorners()
    {
        // (width + 1) * (height + 1) posts; a 4 by 3 maze gets 20.
        for (int i = 0; i < height + 1; i++)
        {
            for (int j = 0; j < width + 1; j++)
            {
                sg = Spawn(Gcorner, new Vector3(j * size - halfSize, 0, i * size - size), Quaternion.Euler(0, 0, 0), transform);
                corners.Add(sg);
            }
        }
    }

    public GameObject Spawn(GameObject GO, Vector3 POS, Quaternion ROT, Transform PARENT)
    {
        // POS is converted from this object's local space, so the maze follows its transform,
        // while ROT is applied as a world rotation.
        return Instantiate(GO, PARENT.TransformPoint(POS), ROT, PARENT);
    }


}
