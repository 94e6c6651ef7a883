/*
 * Context contracts whose members are settable delegates, so the owner can plug in functions that
 * answer scroll size, spacing, cell size and group count.
 */
using System;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    public interface IFancyScrollRectContext
    {
        ScrollDirection ScrollDirection { get; set; }
        Func<(float scrollPosition, float scrollSize)> CalculateScrollSize { get; set; }
    }

    /// <summary>
    /// Implementers must also provide every member of both inherited contexts.
    /// </summary>
    public interface IFancyGridViewContext : IFancyScrollRectContext, IFancyCellGroupContext
    {
        Func<float> GetStartAxisSpacing { get; set; }
        Func<float> GetCellSize { get; set; }
    }

    public interface IFancyCellGroupContext
    {
        GameObject CellTemplate { get; set; }
        Func<int> GetGroupCount { get; set; }
    }
}
