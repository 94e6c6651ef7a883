/*
 * Builds a size-by-size grid of shelf prefabs under a parent transform and lays them out using the
 * first shelf's sprite bounds. Each shelf is given a spot number from the SpotGrid table by row
 * and column. The returned container lists the shelves sorted by spot, records the first shelf's
 * left edge and keeps the top-right shelf as last. CalculateSpacing runs first and derives the
 * vertical gap from the screen's aspect ratio.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace almost.WF
{
    public class ShelfGenerator : MonoBehaviour
    {
        public CameraFocus focus;
        public GameObject shefPrefab;
        Vector2 spacing, padding;

        public SpotGrid spots;
        /// <summary>
        /// spots.spotGrid needs at least size rows, each with at least size entries, or
        /// CalculateSpot goes out of range.
        /// </summary>
        public ShelfContainer GenerateShelfGrid(Transform shelfParent, int size = 3)
        {
            //get required size
            Bounds bounds = new Bounds();

            ShelfContainer container = new ShelfContainer();
            CalculateSpacing(size);

            for (int h = 0; h < size; h++)
            {
                List<int> randomSpots = new List<int>();
                for (int l = 0; l < size; l++)
                {
                    randomSpots.Add(l);
                }

                for (int i = 0; i < size; i++)
                {
                    GameObject shelf = Instantiate(shefPrefab);

                    //need bounds
                    if (h == 0 && i == 0)
                    {
                        // The bounds are taken on the very first iteration, before any position is
                        // computed. Every shelf is laid out as if it had the first one's size.
                        bounds = shelf.GetComponent<SpriteRenderer>().bounds;
                    }

                    // With spacing.x at 0, as CalculateSpacing sets it, this is half the row
                    // width. Size 3 with width 2 gives 3, so the x positions are −2, 0 and 2,
                    // centered on the parent.
                    float xWidth = (size * (bounds.size.x + spacing.x) * 0.5f) - spacing.x;
                    float yWidth = 0;

                    float x = (-xWidth + bounds.extents.x) + (i * (bounds.size.x + spacing.x));
                    // Rows stack upward from local y 0. Row h's center is at extents.y plus h
                    // times the shelf height plus the vertical spacing.
                    float y = (-yWidth + bounds.extents.y) + (h * (bounds.size.y + spacing.y));

                    Vector3 position = new Vector3(x, y, 0);

                    shelf.transform.parent = shelfParent;
                    shelf.transform.localPosition = position;

                    ShelfScript shelfBase = shelf.GetComponent<ShelfScript>();
                    if (i == 0 && h == 0)
                    {
                        // Read after the shelf is placed, so this is the world-space left edge of
                        // the first shelf.
                        container.minMax.x = shelfBase.mainRenderer.bounds.min.x;
                    }
                    if (i == (size - 1) && h == (size - 1))
                    {
                        // The last shelf created is the top-right one, with column and row both at
                        // size − 1.
                        container.last = shelfBase;
                    }

                    int random = randomSpots[Random.Range(0, randomSpots.Count)];
                    randomSpots.Remove(random);

                    // CalculateSpot indexes the row by h and the column by i, so the table is
                    // written bottom row first.
                    shelfBase.spot = CalculateSpot(i, h);
                    container.shelves.Add(shelfBase);
                }
            }

            // The result is ordered by spot rather than creation order. OrderBy is stable, so
            // shelves with the same spot keep their creation order.
            container.shelves = container.shelves.OrderBy(s => s.spot).ToList();
            return container;
        }

        int CalculateSpot(int x, int y)
        {
            int spot = spots.spotGrid[y].spots[x];
            return spot;
        }

        void CalculateSpacing(int gridSize)
        {
            float ar = (float)UnityEngine.Screen.height / (float)UnityEngine.Screen.width;
            // The vertical gap is the ratio minus 1.3. For 16:9 (1.778) it is 0.478; for 4:3
            // (1.333) it is 0.033; below 1.3 it is negative and the rows overlap.
            spacing = new Vector2(0, ar - 1.3f);

            // For 16:9, (2.2 − 1.778) × 6 ≈ 2.53. At a ratio of 2.1 the result is 0.6, which
            // becomes 2 for a 3×3 grid.
            float padx = (2.2f - ar) * 6;
            if (padx < 1 && gridSize == 3)
            {
                padx = 2;
            }

            int maxSize = 3;
            int gridDifference = (-gridSize + maxSize);
            float pady = gridDifference;

            padding = new Vector2(padx, pady);
        }
    }

    [System.Serializable]
    public class ShelfContainer
    {
        public ShelfScript first, last;
        public List<ShelfScript> shelves = new List<ShelfScript>();
        public Vector2 minMax = Vector3.zero;
    }


    [System.Serializable]
    public class SpotGrid
    {
        public List<GridRow> spotGrid;

        [System.Serializable]
        public class GridRow
        {
            public int[] spots;
        }
    }

}
