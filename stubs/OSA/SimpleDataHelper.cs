// Stand-in for OSA's SimpleDataHelper<T>: holds the list of models shown by an adapter and tells the adapter when the list changes.
using System.Collections.Generic;
using Com.TheFallenGames.OSA.Core;

namespace Com.TheFallenGames.OSA.DataHelpers
{
    public class SimpleDataHelper<T>
    {
        readonly IOSA adapter;
        readonly bool keepVelocityOnCountChange;
        public List<T> List { get; } = new List<T>();

        public SimpleDataHelper(IOSA adapter, bool keepVelocityOnCountChange = true)
        {
            this.adapter = adapter;
            this.keepVelocityOnCountChange = keepVelocityOnCountChange;
        }

        public int Count => List.Count;
        public T this[int index] => List[index];

        public void InsertItems(int index, IList<T> models, bool freezeEndEdge = false)
        {
            List.InsertRange(index, models);
            adapter.InsertItems(index, models.Count, freezeEndEdge, keepVelocityOnCountChange);
        }

        public void InsertItemsAtStart(IList<T> models, bool freezeEndEdge = false) => InsertItems(0, models, freezeEndEdge);
        public void InsertItemsAtEnd(IList<T> models, bool freezeEndEdge = false) => InsertItems(List.Count, models, freezeEndEdge);
        public void InsertOne(int index, T model, bool freezeEndEdge = false) => InsertItems(index, new[] { model }, freezeEndEdge);

        public void RemoveItems(int index, int count, bool freezeEndEdge = false)
        {
            List.RemoveRange(index, count);
            adapter.RemoveItems(index, count, freezeEndEdge, keepVelocityOnCountChange);
        }

        public void RemoveOne(int index, bool freezeEndEdge = false) => RemoveItems(index, 1, freezeEndEdge);

        public void ResetItems(IList<T> models, bool freezeEndEdge = false)
        {
            List.Clear();
            if (models != null) List.AddRange(models);
            adapter.ResetItems(List.Count, freezeEndEdge, keepVelocityOnCountChange);
        }

        // After the list was changed directly: the item count is set again and every holder is updated.
        public void NotifyListChangedExternally(bool freezeEndEdge = false) => adapter.ResetItems(List.Count, freezeEndEdge, keepVelocityOnCountChange);
    }
}
