/*
 * Exposes icon lookup through a designer component, so forms can fetch bitmaps by name at design
 * time. Each instance builds its own IconLoader, and the indexer passes the name straight to it.
 */
using SoldaNor.Classes;
using SoldaNor.Interfaces;
using System.ComponentModel;
using System.Drawing;

namespace SoldaNor.DerivedControls
{
    /// <summary>
    /// Only use this class in the designer view of WinForms
    /// </summary>
    public partial class DesignTimeIconLoader : Component
    {
        IIconLoader _IconLoader = new IconLoader();
        public DesignTimeIconLoader()
        {
            InitializeComponent();
        }

        public DesignTimeIconLoader(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public Bitmap this[string index]
        {
            get
            {
                return _IconLoader[index];
            }
        }

    }
}
