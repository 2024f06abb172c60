/*
 * Registers the application's services, views and presenters with the Ninject kernel. Load maps
 * each interface or class to its implementation and scope, and Dispose keeps the module from being
 * disposed twice. Most bindings are singletons, so every request shares one instance for the
 * kernel's lifetime. The editor control, SQL editor view and presenter, main menu pair, tree view,
 * tree model and query property values have no scope, so each request creates a new instance.
 */
using SoldaNor.DerivedControls;
using SoldaNor.Interfaces;
using SoldaNor.Presenters;
using System.Windows.Forms;
using Ninject.Extensions.Factory;
using Ninject.Modules;
using SoldaNor.Classes;
using SoldaNor.DockWindows;
using ScintillaNET;
using SoldaNor.Forms;

namespace SoldaNor
{
    /// <summary>
    /// Dependency Injection
    /// </summary>
    class NinjectConfig : NinjectModule
    {
        /// <summary>
        /// Set on the first Dispose call so that later calls skip base.Dispose.
        /// </summary>
        bool _IsDisposed;

        public override void Load()
        {
            // Bound to itself as a singleton, so every consumer that asks for DatabaseProxy shares
            // one proxy.
            Bind<DatabaseProxy>().ToSelf().InSingletonScope();

            // Top level elements use these factories
            Bind<IQueryElementFactory>().ToFactory().InSingletonScope();
            Bind<ITableElementFactory>().ToFactory().InSingletonScope();
            Bind<IColumnElementFactory>().ToFactory().InSingletonScope();

            Bind<IAboutDialog>().To<AboutDialog>().InSingletonScope();
            Bind<IAboutPresenter>().To<AboutPresenter>().InSingletonScope();

            // No scope is given, so each resolution creates a separate editor control.
            Bind<ISQLEditorControl>().To<SQLEditorControl>();

            Bind<FindReplaceDialog>().ToSelf().InSingletonScope()
                // Fix the DPI.  Not sure why this one is independent of the MainForm
                .OnActivation(dialog =>
                {
                    // The dialog is a singleton, so this activation hook runs once, when it is
                    // first created, and pins its scaling to 96 DPI with DPI-based autoscale.
                    dialog.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                    dialog.AutoScaleMode = AutoScaleMode.Dpi;
                });

            Bind<FindReplace>().ToSelf().InSingletonScope();

            Bind<IResultsGridView>().To<ResultsGrid>().InSingletonScope();
            Bind<IResultsGridPresenter>().To<ResultsGridPresenter>().InSingletonScope();

            Bind<IQueryProperties>().To<QueryPropertiesDialog>().InSingletonScope();
            Bind<IQueryPropertiesPresenter>().To<QueryPropertiesPresenter>().InSingletonScope();

            Bind<IEditorOptionsPresenter>().To<EditorOptionsPresenter>().InSingletonScope();
            Bind<IEditorOptionsView>().To<EditorOptions>().InSingletonScope();

            Bind<IQueryCompareDialog>().To<QueryCompareDialog>().InSingletonScope();
            Bind<IQueryComparePresenter>().To<QueryComparePresenter>().InSingletonScope();

            Bind<IQueryPropertyValues>().To<QueryPropertyValues>();

            Bind<IQueryNameDialog>().To<QueryNameDialog>().InSingletonScope();
            Bind<IQueryNameDialogPresenter>().To<QueryNameDialogPresenter>().InSingletonScope();

            Bind<IUserNotificationPresenter>().To<UserNotificationPresenter>().InSingletonScope();

            // This binding matches only when the target being injected is exactly
            // UserNotificationPresenter, not a derived type, so other IWin32Window requests do not
            // resolve to the notification dialog.
            Bind<System.Windows.Forms.IWin32Window>()
                .To<DialogLibrary.NotificationDialog>().WhenInjectedExactlyInto<UserNotificationPresenter>();

            // SQLEditorView is resolvable both as itself and, below, through ISQLEditorView; both
            // are unscoped, so each request gets a fresh view.
            Bind<SQLEditorView>().ToSelf();

            Bind<IMainMenuView>().To<MainMenuView>();
            Bind<IMainMenuPresenter>().To<MainMenuPresenter>();

            Bind<SoldaNor.Interfaces.ITreeView>().To<SoldaNor.DockWindows.TreeView>();
            Bind<Classes.FilteredTreeModel>().ToSelf();

            // Two bindings share ITreeViewPresenter: injecting or requesting all of them yields
            // both presenters, while a plain single Get of the interface fails with multiple
            // matching bindings.
            Bind<ITreeViewPresenter>().To<QueryPresenter>().InSingletonScope();
            Bind<ITreeViewPresenter>().To<TablePresenter>().InSingletonScope();

            Bind<IStatusView>().To<StatusWindow>().InSingletonScope();
            Bind<IStatusPresenter>().To<StatusPresenter>().InSingletonScope();

            // Editor2Presenter is shared, while each ISQLEditorPresenter request creates a new
            // presenter.
            Bind<IEditor2Presenter>().To<Editor2Presenter>().InSingletonScope();
            Bind<ISQLEditorPresenter>().To<SQLEditorPresenter>();
            Bind<ISQLEditorView>().To<SQLEditorView>();

            Bind<IIconLoader>().To<IconLoader>().InSingletonScope();
            Bind<IAppStatus>().To<AppStatus>().InSingletonScope();
        }

        /// <summary>
        /// Ninject calls this
        /// </summary>
        /// <param name="disposing"></param>
        public override void Dispose(bool disposing)
        {
            // Guards against a second call reaching base.Dispose.
            if (!_IsDisposed)
            {
                _IsDisposed = true;
                base.Dispose(disposing);
            }
        }
    }
}
