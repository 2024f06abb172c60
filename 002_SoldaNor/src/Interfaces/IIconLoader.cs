using System.Drawing;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Looks up the program's icons by name.
    /// </summary>
    public interface IIconLoader
    {
        /// <summary>
        /// the icon with this name, or null when there is none
        /// </summary>
        Bitmap this[string name] { get; }
    }
}
