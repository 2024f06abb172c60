/*
 * Declares sixteen parameterless commands without results, so a plug-in can trigger editor actions
 * through this one contract; nothing here reports whether a command succeeded.
 */
namespace SoldaNor.Interfaces
{
    /// <summary>
    /// The editor commands offered to version-two plugins.
    /// </summary>
    public interface IASECommand
    {
        void Comment();
        void Uncomment();
        void Run();
        void Delete();
        void Find();
        void FindReplace();
        void Help();
        void NewQuery();
        void Open();
        void Options();
        void OpenProperties();
        void Undo();
        void Redo();
        void Save();
        void SaveAs();
        void Rename();
    }
}
