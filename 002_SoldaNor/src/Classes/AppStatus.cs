using SoldaNor.AppStatusEnums;
using SoldaNor.Interfaces;

namespace SoldaNor.Classes
{
    /// <summary>
    /// The application's state, one instance shared through the kernel.
    /// </summary>
    public class AppStatus : IAppStatus
    {
        public AppStatusEnum Status { get; set; }
    }
}
