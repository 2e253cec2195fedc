/*
 * Contract for a disposable completion data source: it exposes the data, column and filter lists,
 * a settable string handler and editor factory, lets callers add hard and soft filter functions,
 * tests membership and raises OnDataChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brarovo.Framework.Common;

namespace Brarovo.Framework.UI.Common
{
    public interface ICompletionDataModel : IDisposable
    {
        IList Data { get; }

        ToStringHandler StringHandler { get; set; }

        List<CompletionDataFilter> HardFilters { get; }

        List<CompletionDataFilter> SoftFilters { get; }

        List<CompletionColumn> Columns { get; }

        IEntityEditFactoryNoGen EditorFactory { get; set; }

        void AddSoftFilter(CompletionDataFilter.FilterFunction filter);

        void AddHardFilter(CompletionDataFilter.FilterFunction filter);

        bool Contains(Object value);

        event ModelDataChanged OnDataChanged;
    }
}
