/*
 * A dockable tool window that opens docked at the bottom. It shows whatever DataSource is assigned
 * in a double-buffered grid, where rows cannot be added, deleted or edited. The property passes
 * straight through to the grid.
 */
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using SoldaNor.DerivedControls;
using SoldaNor.Interfaces;

namespace SoldaNor.DockWindows
{
    /// <summary>
    /// The Results window: a read-only grid of the rows a query returned.
    /// </summary>
    public class ResultsGrid : ToolWindow, IResultsGridView
    {
        public ResultsGrid()
        {
            InitializeComponent();
        }

        public object DataSource
        {
            get { return Grid.DataSource; }
            set { Grid.DataSource = value; }
        }

        #region Windows Designer Generated Code
        private void InitializeComponent()
        {
            this.Grid = new DoubleBufferingDataGridView();
            this.SuspendLayout();
            // 
            // Grid
            // 
            this.Grid.AllowUserToAddRows = false;
            this.Grid.AllowUserToDeleteRows = false;
            this.Grid.Dock = DockStyle.Fill;
            this.Grid.Name = "Grid";
            this.Grid.ReadOnly = true;
            // 
            // ResultsGrid
            // 
            this.ClientSize = new Size(500, 200);
            this.Controls.Add(this.Grid);
            this.Name = "ResultsGrid";
            this.ShowHint = DockState.DockBottom;
            this.Text = "Results";
            this.ResumeLayout(false);
        }

        private DoubleBufferingDataGridView Grid;
        #endregion
    }
}
