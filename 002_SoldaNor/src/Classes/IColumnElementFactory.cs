using SoldaNor.Classes;

namespace SoldaNor
{
    /// <summary>
    /// Makes column elements; bound with ToFactory, so the arguments go to the element's
    /// constructor by parameter name.
    /// </summary>
    public interface IColumnElementFactory
    {
        ColumnElement Create(DatabaseProxy proxy, string name);
    }
}
