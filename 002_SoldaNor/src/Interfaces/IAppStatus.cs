using SoldaNor.AppStatusEnums;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// The state of the application, shared by the presenters.
    /// </summary>
    public interface IAppStatus
    {
        AppStatusEnum Status { get; set; }
    }
}
