namespace SoldaNor.AppStatusEnums
{
    /// <summary>
    /// States of the application.
    /// </summary>
    public enum AppStatusEnum
    {
        Starting,
        Running,
        Closing
    }
}
