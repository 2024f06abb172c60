/*
 * Drives one SQL editor window. Text, title, the modified flag, undo/redo, commenting and
 * find/replace are delegated to the view's editor control, fetched anew through GetEditorTarget on
 * each call. Toolbar clicks arrive as one view event carrying an InterfaceButton and are fanned
 * out to a separate event per button. Drops completed on the view are re-raised as DragDrop, with
 * this presenter as sender. The presenter also carries the query's property values and a
 * DeletingQuery flag for its callers.
 */
using System;
using System.Windows.Forms;

using SoldaNor.Interfaces;
using SoldaNor.EventClasses;
using Ninject;

namespace SoldaNor.Presenters
{
    class SQLEditorPresenter : PresenterBase, ISQLEditorPresenter
    {
        /// <summary>
        /// Property values for the query shown in this editor. They are set from the constructor
        /// and can be replaced through QueryProperties, but this class never reads them itself.
        /// </summary>
        private IQueryPropertyValues _QueryProperties;

        private ISQLEditorView _View
        {
            get
            {
                return (ISQLEditorView)_BaseView;
            }
        }

        public IQueryPropertyValues QueryProperties
        {
            get
            {
                return _QueryProperties;
            }
            set
            {
                _QueryProperties = value;
            }
        }

        /// <summary>
        /// Plain flag held for callers; nothing in this class reads or sets it.
        /// </summary>
        public bool DeletingQuery
        { 
            get;
            set;
        }

        public SQLEditorPresenter(ISQLEditorView view, IQueryPropertyValues queryProperties)
        {
            // View is assigned before the _View subscriptions, since _View casts the stored base
            // view and would be null before.
            View = view;
            _QueryProperties = queryProperties;
            _View.MenuButtonClicked += new EventHandler<MainMenuButtonClickedArgs>(_View_MenuButtonClicked);
            // The view's CompleteDrop is what surfaces here as DragDrop.
            _View.CompleteDrop += new EventHandler<DragEventArgs>(_View_DragDrop);
        }

        public void InsertText(String text)
        {
            _View.InsertText(text);
        }

        void _View_DragDrop(object sender, DragEventArgs e)
        {
            OnDragDrop(e);
        }

        private void _View_MenuButtonClicked(object sender, EventClasses.MainMenuButtonClickedArgs e)
        {
            CallButtonHandler(e.ButtonClicked);
        }

        #region events
        /// <summary>
        /// event raised when the Open button is clicked
        /// </summary>
        public event EventHandler<EventArgs> OpenClicked;
        /// <summary>
        /// event raised when the Save button is clicked
        /// </summary>
        public event EventHandler<EventArgs> SaveClicked;
        /// <summary>
        /// event raised when the New button is clicked
        /// </summary>
        public event EventHandler<EventArgs> NewClicked;
        /// <summary>
        /// event raised when the Find button is clicked
        /// </summary>
        public event EventHandler<EventArgs> FindClicked;
        /// <summary>
        /// event raised when the Find/Replace button is clicked
        /// </summary>
        public event EventHandler<EventArgs> FindReplaceClicked;
        /// <summary>
        /// event raised when the Undo button is clicked
        /// </summary>
        public event EventHandler<EventArgs> UndoClicked;
        /// <summary>
        /// event raised when the Redo button is clicked
        /// </summary>
        public event EventHandler<EventArgs> RedoClicked;
        /// <summary>
        /// event raised when the Run button is clicked
        /// </summary>
        public event EventHandler<EventArgs> RunClicked;
        /// <summary>
        /// event raised when the Options button is clicked
        /// </summary>
        public event EventHandler<EventArgs> OptionsClicked;
        /// <summary>
        /// event raised when the Comment button is clicked
        /// </summary>
        public event EventHandler<EventArgs> CommentClicked;
        /// <summary>
        /// event raised when the Uncomment button is clicked
        /// </summary>
        public event EventHandler<EventArgs> UncommentClicked;
        /// <summary>
        /// Raised for the InstallLicense, Rename, Properties, Close and CloseAllButThis buttons
        /// through CallButtonHandler.
        /// </summary>
        public event EventHandler<EventArgs> InstallLicenseClicked;
        public event EventHandler<EventArgs> RenameClicked;
        public event EventHandler<EventArgs> PropertiesClicked;
        public event EventHandler<EventArgs> CloseClicked;
        public event EventHandler<EventArgs> CloseAllButThisClicked;
        /// <summary>
        /// Carries the view's DragEventArgs unchanged, so subscribers see the original drop data.
        /// </summary>
        public event EventHandler<DragEventArgs> DragDrop;
        #endregion

        /// <summary>
        /// A null handler means there is no subscriber or the button is unmapped, and the click is
        /// ignored.
        /// </summary>
        protected void OnButtonEvent(EventHandler<EventArgs> handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected void OnDragDrop(DragEventArgs args)
        {
            if (DragDrop != null)
                DragDrop(this, args);
        }

        /// <summary>
        /// Calls the appropriate handler based on the button type passe.d
        /// </summary>
        /// <param name="button"></param>
        private void CallButtonHandler(InterfaceButton button)
        {
            // The chosen event's delegate is copied into this local, so the null check and the
            // call in OnButtonEvent use the same handler list.
            EventHandler<EventArgs> localHandler = null;

            // Buttons without a case, such as Help, leave localHandler null. Example:
            // InterfaceButton.Rename selects RenameClicked, which OnButtonEvent raises with
            // EventArgs.Empty.
            switch (button)
            {
                case InterfaceButton.Open: localHandler = OpenClicked;
                    break;
                case InterfaceButton.Save: localHandler = SaveClicked;
                    break;
                case InterfaceButton.New: localHandler = NewClicked;
                    break;
                case InterfaceButton.Find: localHandler = FindClicked;
                    break;
                case InterfaceButton.FindReplace: localHandler = FindReplaceClicked;
                    break;
                case InterfaceButton.Undo: localHandler = UndoClicked;
                    break;
                case InterfaceButton.Redo: localHandler = RedoClicked;
                    break;
                case InterfaceButton.Run: localHandler = RunClicked;
                    break;
                case InterfaceButton.Options: localHandler = OptionsClicked;
                    break;
                case InterfaceButton.Comment: localHandler = CommentClicked;
                    break;
                case InterfaceButton.Uncomment: localHandler = UncommentClicked;
                    break;
                case InterfaceButton.InstallLicense: localHandler = InstallLicenseClicked;
                    break;
                case InterfaceButton.Properties: localHandler = PropertiesClicked;
                    break;
                case InterfaceButton.Rename: localHandler = RenameClicked;
                    break;
                case InterfaceButton.Close: localHandler = CloseClicked;
                    break;
                case InterfaceButton.CloseAllButThis: localHandler = CloseAllButThisClicked;
                    break;
            }

            OnButtonEvent(localHandler);
        }


        /// <summary>
        /// Each call reads the view's Editor property again, so every delegating member below acts
        /// on whatever editor the view currently exposes.
        /// </summary>
        public ISQLEditorControl GetEditorTarget()
        {
            return _View.Editor;
        }


        public void Undo()
        {
            GetEditorTarget().Undo();
        }

        public void Redo()
        {
            GetEditorTarget().Redo();
        }

        /// <summary>
        /// Resolves from NinjectKernel.Instance. Whether the result is a new instance depends on
        /// how ISQLEditorPresenter is bound there.
        /// </summary>
        public static ISQLEditorPresenter NewPresenter()
        {
            return NinjectKernel.Instance.Get<ISQLEditorPresenter>();
        }


        /// <summary>
        /// Reading returns the editor's full text. Writing replaces it through SetText, with false
        /// as the second argument.
        /// </summary>
        public string SQL
        {
            get
            {
                return GetEditorTarget().Text;
            }
            set
            {
                GetEditorTarget().SetText(value, false);
            }
        }

        public string Title
        {
            get
            {
                return ((ISQLEditorView)View).Title;
            }
            set
            { 
                ((ISQLEditorView)View).Title = value;
            }
        }

        /// <summary>
        /// Backed by the editor's own Modified flag, so edits in the control show up here without
        /// the presenter tracking them.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return GetEditorTarget().Modified;
            }
            set
            {
                GetEditorTarget().Modified = value;
            }
        }

        public void Close()
        {
            _View.Close();
        }

        /// <summary>
        /// toggleComments is passed to the editor unchanged; the editor decides how
        /// already-commented lines are treated.
        /// </summary>
        public void CommentSelectedLines(bool toggleComments)
        {
            GetEditorTarget().CommentSelectedLines(toggleComments);
        }

        public void UncommentSelectedLines()
        {
            GetEditorTarget().UncommentSelectedLines();
        }


        /// <summary>
        /// Goes straight to the editor's FindReplace component through View rather than through
        /// GetEditorTarget; both reach the same Editor.
        /// </summary>
        public void ShowFind()
        {
            ((ISQLEditorView)View).Editor.FindReplace.ShowFind();
        }

        public void ShowFindReplace()
        {
            ((ISQLEditorView)View).Editor.FindReplace.ShowReplace();
        }
    }
}
