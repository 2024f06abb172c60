/*
 * Grid view with double buffering switched on as soon as it is constructed.
 */
using System.Windows.Forms;

namespace SoldaNor.DerivedControls
{
    class DoubleBufferingDataGridView : DataGridView
    {
        public DoubleBufferingDataGridView()
        {
            DoubleBuffered = true;
        }
    }
}
