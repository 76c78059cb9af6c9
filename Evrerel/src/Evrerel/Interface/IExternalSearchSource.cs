/*
 * Search source started and stopped per query text, reporting results through the Found event.
 */
using System.Collections.Generic;

namespace Evrerel.Interface
{
    public interface IExternalSearchSource
    {
        event System.Action<IEnumerable<SearchItem>> Found;
        bool IsSearching { get; }
        void StartSearching(string searchText);
        void StopSearching();
    }
}
