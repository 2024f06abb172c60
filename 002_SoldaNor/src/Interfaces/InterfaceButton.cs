namespace SoldaNor.Interfaces
{
    /// <summary>
    /// The buttons of the main menu and of the editor tab menu.
    /// </summary>
    public enum InterfaceButton
    {
        Open,
        Save,
        New,
        Find,
        FindReplace,
        Undo,
        Redo,
        Run,
        Options,
        Comment,
        Uncomment,
        InstallLicense,
        Help,
        Tools,
        Properties,
        Rename,
        Close,
        CloseAllButThis
    }
}
