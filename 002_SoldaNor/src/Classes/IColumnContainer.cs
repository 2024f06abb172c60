using System.Collections.Generic;

namespace SoldaNor.Classes
{
    /// <summary>
    /// A database element whose columns the tree can show. LoadColumns reads them and raises a
    /// Replace for the element in its list, which makes the tree show them.
    /// </summary>
    public interface IColumnContainer : IDatabaseElement
    {
        IEnumerable<ColumnElement> Columns { get; }

        bool ColumnsLoaded { get; }

        void LoadColumns();
    }
}
