/*
 * Copies any sequence into a new ObservableCollection, for bindings that need change notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LANTENOR.IDBAnalyzer.Contracts.Extensions
{
    public static class CollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
