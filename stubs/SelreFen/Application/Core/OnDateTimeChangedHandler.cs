// Stands in for SelreFen.Application.Core.OnDateTimeChangedHandler of the SelreFen framework.
namespace SelreFen.Application.Core
{
    /// <summary>
    /// The device clock's new time.
    /// </summary>
    public delegate void OnDateTimeChangedHandler(object sender, DateTimeEx dateTime);
}
