namespace SoldaNor.Interfaces
{
    /// <summary>
    /// A window of the program itself (Queries, Tables, Status, Results), docked in the main
    /// control and hidden rather than closed.
    /// </summary>
    public interface ISystemWindow : IDockView
    {
    }
}
