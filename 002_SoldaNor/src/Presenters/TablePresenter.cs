/*
 * Fills the tables tree from the database proxy's filtered table list, picking an icon for each
 * table type and loading a table's columns when its node is expanded. When filtering goes below
 * the root level, the columns of all filtered tables load on a background task, with a wait icon
 * shown meanwhile. Refreshes and filter changes are ignored once the application status is
 * Closing.
 */
using SoldaNor.Classes;
using SoldaNor.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Aga.Controls.Tree;

namespace SoldaNor.Presenters
{
    internal class TablePresenter : TreeViewDatabasePresenter
    {
        private IAppStatus _AppStatus;

        /// <summary>
        /// Every table type that reaches SetNodeImage must have an entry here. SetNodeImage indexes
        /// this map directly, and a missing key throws KeyNotFoundException.
        /// </summary>
        Dictionary<TableType, string> _TableImages = new Dictionary<TableType, string>
        {
            { TableType.dBASE, "table_dbase" },
            { TableType.Excel, "table_excel" },
            { TableType.Exchange, "table_exchange" },
            { TableType.HTML, "table_html" },
            { TableType.Linked, "table_linked" },
            { TableType.Lotus, "table_lotus" },
            { TableType.Normal, "table_normal" },
            { TableType.ODBC, "table_odbc" },
            { TableType.Paradox, "table_paradox" },
            { TableType.Text, "table_text" },
            { TableType.Unknown, "table_unknown" }
        };

        public TablePresenter(DatabaseProxy proxy,
                              FilteredTreeModel model,
                              ITreeView view,
                              IIconLoader iconLoader,
                              IAppStatus appStatus) :
            base(proxy, model, view, iconLoader)
        {
            _AppStatus = appStatus;
            _View.WindowText = SoldaNor.Properties.Resources.Tables;
            _DatabaseProxy.FilteredTables.CollectionChanged += CollectionChangedHandler;
            _View.NodeExpanded += _View_NodeExpanded;
        }

        protected override string DefaultColumnIcon
        {
            get
            {
                return "table_column_normal";
            }
        }

        private void _View_NodeExpanded(object sender, TreeViewAdvEventArgs e)
        {
            // The node's text serves as the table name. ColumnsLoaded keeps a table's columns from
            // being loaded again.
            var table = _DatabaseProxy.GetTableElement(e.Node.ToString());

            if (table != null && !table.ColumnsLoaded)
                table.LoadColumns();
        }

        #region base class overrides

        protected override void UpdateView()
        {
            // While the status is Closing, neither the table list nor the tree is refreshed.
            if (_AppStatus.Status == AppStatusEnums.AppStatusEnum.Closing)
                return;

            // Tables are re-read before the column preload and the base rebuild. The preload runs
            // only when filtering is not root-only and the filter text is neither empty nor equal
            // to DefaultFilter, ignoring case. For example, an empty filter skips it.
            _DatabaseProxy.RefreshTables();

            // only load columns on level 2 filtering
            if (!FilterRootOnly && !(String.IsNullOrEmpty(FilterText) || FilterText.Equals(DefaultFilter, StringComparison.CurrentCultureIgnoreCase)))
                BeginLoadingColumns();

            base.UpdateView();
        }

        protected override void SetNodeImage(IDatabaseElement table, Node listNode)
        {
            var tableElement = (TableElement)table;

            string iconName = _TableImages[tableElement.TableType];

            // Example: an Excel table uses table_excel. If the loader yields null for that key,
            // table_normal is used.
            listNode.Image = _IconLoader[iconName] ?? _IconLoader["table_normal"];
        }

        #endregion

        protected async void BeginLoadingColumns()
        {
            // Set on the calling thread before the task starts. The finally block below clears it
            // on the worker thread.
            _View.SetWaitIcon(true);
            await Task.Run(() =>
                {
                    try
                    {
                        foreach (TableElement table in _DatabaseProxy.FilteredTables)
                        {
                            // TryEnter does not wait: a table already locked by another thread is
                            // skipped on this pass.
                            if (System.Threading.Monitor.TryEnter(table))
                            {
                                try
                                {
                                    if (!table.ColumnsLoaded)
                                        table.LoadColumns();
                                }
                                finally
                                {
                                    // Releases the lock even when LoadColumns throws, so a later
                                    // pass can take it.
                                    System.Threading.Monitor.Exit(table);
                                }
                            }
                        }
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        // A COMException ends the whole loop without a report. Tables not yet
                        // reached keep their columns unloaded until their nodes are expanded.
                        return;
                    }
                    finally
                    {
                        _View.SetWaitIcon(false);
                    }
                });
        }

        protected override void OnFilterTextChanged(EventClasses.TextChangedEventArgs args)
        {
            if (_AppStatus.Status == AppStatusEnums.AppStatusEnum.Closing)
                return;

            if (!FilterRootOnly)
                BeginLoadingColumns();
            base.OnFilterTextChanged(args);
        }

        /// <summary>
        /// Left empty, so the base implementation is not run when the table tree's top-level nodes
        /// finish loading.
        /// </summary>
        protected override void OnTopLevelNodesLoadComplete(EventArgs e)
        {
        }
    }
}
