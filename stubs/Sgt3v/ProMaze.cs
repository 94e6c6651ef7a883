// Stand-in for Pro Maze's generator and builder: a grid maze carved by a depth-first walk, and a maze root object holding the cell positions; walls are not instantiated.
using System.Collections.Generic;
using UnityEngine;

namespace Sgt3v.ProMaze
{
    public class Cell
    {
        public int X, Y;
        public bool WallNorth = true, WallSouth = true, WallEast = true, WallWest = true;
        public bool Visited;
        public Cell(int x, int y) { X = x; Y = y; }
    }

    [System.Serializable]
    public class MazeObject
    {
        public GameObject Prefab;
        public int Count;
    }

    public class MazeGenerator
    {
        public Cell[,] Generate(Vector2Int size)
        {
            int w = Mathf.Max(1, size.x), h = Mathf.Max(1, size.y);
            var cells = new Cell[w, h];
            for (int x = 0; x < w; x++) for (int y = 0; y < h; y++) cells[x, y] = new Cell(x, y);
            var stack = new Stack<Cell>();
            cells[0, 0].Visited = true;
            stack.Push(cells[0, 0]);
            var next = new List<Cell>(4);
            while (stack.Count > 0)
            {
                var c = stack.Peek();
                next.Clear();
                if (c.X > 0 && !cells[c.X - 1, c.Y].Visited) next.Add(cells[c.X - 1, c.Y]);
                if (c.X < w - 1 && !cells[c.X + 1, c.Y].Visited) next.Add(cells[c.X + 1, c.Y]);
                if (c.Y > 0 && !cells[c.X, c.Y - 1].Visited) next.Add(cells[c.X, c.Y - 1]);
                if (c.Y < h - 1 && !cells[c.X, c.Y + 1].Visited) next.Add(cells[c.X, c.Y + 1]);
                if (next.Count == 0) { stack.Pop(); continue; }
                var n = next[Random.Range(0, next.Count)];
                if (n.X < c.X) { c.WallWest = false; n.WallEast = false; }
                else if (n.X > c.X) { c.WallEast = false; n.WallWest = false; }
                else if (n.Y < c.Y) { c.WallSouth = false; n.WallNorth = false; }
                else { c.WallNorth = false; n.WallSouth = false; }
                n.Visited = true;
                stack.Push(n);
            }
            return cells;
        }
    }

    public class MazeBuilder
    {
        public GameObject[] InnerWallPrefabs = new GameObject[0], OuterWallPrefabs = new GameObject[0], FloorPrefabs = new GameObject[0], PillarPrefabs = new GameObject[0], CeilingPrefabs = new GameObject[0];
        public MazeObject[] MazeObjectPrefabs = new MazeObject[0];
        public float MazeScale = 1f;
        public GameObject Maze { get; private set; }
        public Cell[,] Cells { get; private set; }

        public GameObject BuildMaze(Cell[,] cells)
        {
            Cells = cells;
            Maze = new GameObject("Maze");
            return Maze;
        }

        // Local position of a cell's centre at the given height.
        public Vector3 GetPosition(int x, int y, float height) => new Vector3((x + 0.5f) * MazeScale, height, (y + 0.5f) * MazeScale);

        public Vector3 GetRandomPosition(int fromX, int fromY, int toX, int toY, float height) =>
            GetPosition(Random.Range(fromX, Mathf.Max(fromX + 1, toX)), Random.Range(fromY, Mathf.Max(fromY + 1, toY)), height);
    }
}
