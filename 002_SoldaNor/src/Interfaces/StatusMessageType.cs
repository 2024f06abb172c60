namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Kinds of message shown to the user.
    /// </summary>
    public enum StatusMessageType
    {
        Error,
        Warning,
        Information,
        Question,
        SaveError
    }
}
