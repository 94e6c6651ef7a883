/*
 * Runs the maze trippy event. CalculateRequirements sizes the grid, and StartEvent builds a maze
 * of that size from the prefab arrays. OnStart places the maze around the player and tweens it up
 * to y 60 over 3 seconds. Once the tween finishes, the goal goes in the far corner cell and
 * reqCount pickups are scattered inside. TrippyMazeGoal stops the event with success when reached.
 * OnStop lowers the maze, then destroys it and finishes the base stop. Screen effects are turned
 * off through "OnDisableFX" while the maze is up.
 */
using Sgt3v.ProMaze;
using System;
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Random = UnityEngine.Random;

namespace almost
{
    public class TrippyEventMaze : TrippyEvent
    {
        public BoxCollider spawnArea;
        public LayerMask layerMask;
        public TrippyMazeGoal goal;

        public Vector2Int gridBase;

        public GameObject[] wallPrefabs;
        public GameObject[] floorPrefabs;
        public GameObject[] pillarPrefabs;

        MazeBuilder mazeBuilder = new MazeBuilder();
        MazeGenerator mazeGenerator = new MazeGenerator();
        Vector2Int curGrid;

        GameObject mazeObject;

        /// <summary>
        /// Replaces #Q# with reqCount minus curCount, as in the dolphin event.
        /// </summary>
        public override string Description { get => base.Description.Replace("#Q#", (reqCount - curCount).ToString()); }

        public override void StartEvent()
        {
            base.StartEvent();
            GenerateMaze();
        }

        public override void OnStart()
        {
            base.OnStart();
            PositionMaze();
            RaiseMaze();

            EventHandler.ExecuteEvent<bool>("OnDisableFX", true);
        }

        public override void OnStop(bool isSuccess)
        {
            EventHandler.ExecuteEvent<bool>("OnDisableFX", false);
            DestroyMaze(isSuccess);
            goal.gameObject.SetActive(false);
            MasterAudio.PlaySound3DAtTransformAndForget("maze", goal.transform);
        }

        public override void CalculateRequirements()
        {
            base.CalculateRequirements();
            // GenerateMaze reads curGrid, so this must run before StartEvent. With gridBase (5,5)
            // and data.s 3, the grid is (8,5).
            curGrid = new Vector2Int(gridBase.x + data.s, gridBase.y);
        }

        void GenerateMaze()
        {
            Cell[,] cells = mazeGenerator.Generate(curGrid);

            mazeBuilder.InnerWallPrefabs = wallPrefabs;
            mazeBuilder.OuterWallPrefabs = wallPrefabs;
            mazeBuilder.FloorPrefabs = floorPrefabs;
            mazeBuilder.PillarPrefabs = pillarPrefabs;
            mazeBuilder.CeilingPrefabs = new GameObject[0];
            mazeBuilder.MazeObjectPrefabs = new MazeObject[0];
            // The prefab arrays are assigned before BuildMaze, and no ceiling or extra maze
            // objects are used.
            mazeBuilder.MazeScale = 2f;

            mazeBuilder.BuildMaze(cells);

            mazeObject = mazeBuilder.Maze;
            // Stretches the built maze to 1.5 times its height.
            mazeObject.transform.localScale = new Vector3(1f, 1.5f, 1f);
        }

        void RaiseMaze()
        {
            var sound = MasterAudio.PlaySound3DFollowTransform("raiseMaze", player.transform);
            // Moves to world y 60. The goal and pickups are placed only after the rise, so they
            // spawn at the maze's final height.
            mazeObject.transform.DOMoveY(60f, 3f).OnComplete(() =>
            {
                if (sound != null && sound.ActingVariation != null)
                {
                    sound.ActingVariation.Stop();
                }

                PositionGoal();
                GeneratePickups();
            });
        }

        void GeneratePickups()
        {
            for (int i = 0; i < reqCount; i++)
            {
                // Each pickup goes to a random position anywhere in the grid and is parented to
                // the maze.
                BO pickup = SpawnRandomReward(mazeBuilder.GetRandomPosition(0, 0, curGrid.x, curGrid.y, .1f));
                pickup.transform.parent = mazeObject.transform;
            }
        }

        void PositionMaze()
        {
            // Offsets by the grid size plus one on X and Z and 3 units down. A player at (10, 0,
            // 10) with grid (8,5) gives (1, -3, 4).
            Vector3 pos = player.transform.position - new Vector3(curGrid.x + 1, 3, curGrid.y + 1);

            mazeObject.transform.position = pos;
        }

        void PositionGoal()
        {
            // The goal is placed in the last cell, converted from maze-local to world space.
            Vector3 exitPosition = mazeObject.transform.TransformPoint(mazeBuilder.GetPosition(curGrid.x - 1, curGrid.y - 1, 1f));
            goal.Setup(this, exitPosition);
        }

        public void DestroyMaze(bool isSuccess)
        {
            var sound = MasterAudio.PlaySound3DFollowTransform("raiseMaze", player.transform);
            // base.OnStop waits until the maze has moved to y 50, and only then is the maze
            // destroyed.
            mazeObject.transform.DOMoveY(50f, 2f).OnComplete(() =>
            {
                base.OnStop(isSuccess);
                Destroy(mazeObject);

                if (sound != null && sound.ActingVariation != null)
                {
                    sound.ActingVariation.Stop();
                }
            });
        }

        public RaycastHit GetRandomPointInsideCollider(BoxCollider boxCollider)
        {
            Vector3 extents = boxCollider.size / 2f;
            Vector3 point = new Vector3(
                Random.Range(-extents.x, extents.x),
                Random.Range(-extents.y, extents.y),
                Random.Range(-extents.z, extents.z)
            );

            RaycastHit hit;
            // Casts 50 units down from 10 above the random point, ignoring trigger colliders. On a
            // miss, the method calls itself again with a new random point until a ray hits.
            if (Physics.Raycast(boxCollider.transform.TransformPoint(point) + Vector3.up * 10f, -Vector3.up, out hit, 50f, layerMask, QueryTriggerInteraction.Ignore))
            {
                return hit;
            }

            return GetRandomPointInsideCollider(boxCollider);
        }

        public override BO SpawnRandomReward(Vector3 atPosition)
        {
            BO obj = base.SpawnRandomReward(atPosition);
            obj.transform.SetParent(null);
            obj.IsDropped = true;
            obj.IsPickedUp = false;

            // The pickup is initialised with no Shop and the maze transform.
            obj.Init((Shop)null, obj.itemData, mazeObject.transform);

            return obj;
        }
    }
}
