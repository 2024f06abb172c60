using SoldaNor.Classes;

namespace SoldaNor
{
    /// <summary>
    /// Makes table elements; bound with ToFactory, so the arguments go to the element's constructor
    /// by parameter name.
    /// </summary>
    public interface ITableElementFactory
    {
        TableElement Create(DatabaseProxy proxy, string name);
    }
}
