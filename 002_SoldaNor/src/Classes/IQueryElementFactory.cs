using SoldaNor.Classes;

namespace SoldaNor
{
    /// <summary>
    /// Makes query elements; bound with ToFactory, so the arguments go to the element's constructor
    /// by parameter name.
    /// </summary>
    public interface IQueryElementFactory
    {
        QueryElement Create(DatabaseProxy proxy, string name);
    }
}
