using System.Drawing;

using SoldaNor.Interfaces;

namespace SoldaNor.Classes
{
    /// <summary>
    /// Loads the program's icons from its resources by name.
    /// </summary>
    public class IconLoader : IIconLoader
    {
        public Bitmap this[string name]
        {
            get
            {
                return Properties.Resources.ResourceManager.GetObject(name, Properties.Resources.Culture) as Bitmap;
            }
        }
    }
}
