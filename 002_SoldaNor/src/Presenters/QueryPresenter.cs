/*
 * Fills the queries tree from the database proxy's filtered query list, choosing an icon for each
 * query type. Queries of column-returning types get a placeholder child so they can be expanded.
 * Expanding a node loads that query's columns on demand. A refresh re-reads the query list before
 * the base class rebuilds the tree. Column loading for every filtered query starts in the
 * background only when filtering reaches below the root level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Aga.Controls.Tree;
using SoldaNor.Classes;
using SoldaNor.Interfaces;

namespace SoldaNor.Presenters
{
    class QueryPresenter : TreeViewDatabasePresenter, IQueryPresenter
    {
        /// <summary>
        /// Maps each query type to an icon key. Types missing here get the query_normal icon in
        /// SetNodeImage.
        /// </summary>
        private Dictionary<QueryType, string> _QueryImages = new Dictionary<QueryType, string>
        {
            { QueryType.ACTION, "query_action" },
            { QueryType.APPEND, "query_append" },
            { QueryType.COMPOUND, "query_compound" },
            { QueryType.CROSSTAB, "query_crosstab" },
            { QueryType.DDL, "query_ddl" },
            { QueryType.DELETE, "query_delete" },
            { QueryType.MAKE, "query_make" },
            { QueryType.NORMAL, "query_normal" },
            { QueryType.PASSTHROUGH, "query_passthrough" },
            { QueryType.PASSTHROUGHNORETURN, "query_passthrough_noreturn" },
            { QueryType.PROCEDURE, "query_procedure" },
            { QueryType.SELECT, "query_select" },
            { QueryType.SETOPERATION, "query_setoperation" },
            { QueryType.SPTBULK, "query_sptbulk" },
            { QueryType.UPDATE, "query_update" }
        };

        public QueryPresenter(DatabaseProxy proxy, FilteredTreeModel model, ITreeView view, IIconLoader iconLoader) :
            base(proxy, model, view, iconLoader)
        {
            _View.NameEditEnabled = true;
            _View.WindowText = SoldaNor.Properties.Resources.Queries;
            _IconLoader = iconLoader;
            _View.NodeExpanded += _View_NodeExpanded;
            // With root-only filtering on, OnFilterTextChanged skips loading all columns, so
            // columns load only as nodes are expanded.
            FilterRootOnly = true;
            // Changes to the filtered query list are routed to the base CollectionChangedHandler.
            _DatabaseProxy.FilteredQueryNames.CollectionChanged += CollectionChangedHandler;
        }

        private void _View_NodeExpanded(object sender, TreeViewAdvEventArgs e)
        {
            // The node's text is used as the query name for the lookup. A null result, or columns
            // that are already loaded, leave the node as it is.
            var query = _DatabaseProxy.GetQueryElement(e.Node.ToString());

            if (query != null && !query.ColumnsLoaded)
                query.LoadColumns();
        }

        protected override string DefaultColumnIcon
        {
            get
            {
                return "table_column_normal";
            }
        }

        protected override void UpdateView()
        {
            // The query list is re-read first so the base rebuild works on current data.
            _DatabaseProxy.RefreshQueries();
            base.UpdateView();
        }

        public IEnumerable<TreeNodeAdv> SelectedQueries
        {
            get
            {
                return _View.SelectedNodes;
            }
        }

        public void AddNode(QueryElement query)
        {
            base.AddNode(query);
        }

        public void DeleteNode(QueryElement query)
        {
            base.DeleteNode(query, true);
        }

        public void RenameNode(QueryElement oldQuery, QueryElement newQuery)
        {
            // A rename deletes the old node with false as the flag, where DeleteNode(QueryElement)
            // passes true, and then adds the new element.
            DeleteNode(oldQuery, false);
            AddNode(newQuery);
        }

        protected override void SetNodeImage(IDatabaseElement query, Node listNode)
        {
            var queryElement = (QueryElement)query;
            // Example: a DDL query looks up query_ddl. If the loader yields null for that key, the
            // query_normal icon is used instead.
            if (_QueryImages.ContainsKey(queryElement.QueryType))
                listNode.Image = _IconLoader[_QueryImages[queryElement.QueryType]] ?? _IconLoader["query_normal"];
            else
                listNode.Image = _IconLoader["query_normal"];

        }

        protected override Node AddNode(IDatabaseElement query)
        {
            var retVal = base.AddNode(query);

            var queryElement = (QueryElement)query;

            // Only these six types get a Loading... child, which gives the node an expander;
            // expanding it then runs LoadColumns through _View_NodeExpanded.
            if (new QueryType[] { QueryType.COMPOUND, QueryType.CROSSTAB, QueryType.PASSTHROUGH, QueryType.NORMAL, QueryType.SELECT, QueryType.SETOPERATION }.Contains(queryElement.QueryType))
            {
                Node node = new Node("Loading...");
                retVal.Nodes.Add(node);
            }

            return retVal;
        }

        protected async void BeginLoadingColumns()
        {
            // The loop runs on a thread-pool thread and the caller returns at the await, so the
            // calling thread is not held while columns load.
            await Task.Run(() =>
            {
                foreach (QueryElement query in _DatabaseProxy.FilteredQueryNames)
                {
                    if (!query.ColumnsLoaded)
                        query.LoadColumns();
                }
            });
        }

        protected override void OnFilterTextChanged(EventClasses.TextChangedEventArgs args)
        {
            if (!FilterRootOnly)
                BeginLoadingColumns();
            base.OnFilterTextChanged(args);
        }

    }
}
