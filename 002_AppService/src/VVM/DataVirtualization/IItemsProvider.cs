/*
 * Virtualized item source: it reports a total count and fetches items by start index and count.
 */
using System.Collections;
using System.Collections.Generic;

namespace AppService.VVM.DataVirtualization
{
    public interface IItemsProvider<T>
    {
        int FetchCount();

        IList<T> FetchRange(int startIndex, int count);
    }
}
