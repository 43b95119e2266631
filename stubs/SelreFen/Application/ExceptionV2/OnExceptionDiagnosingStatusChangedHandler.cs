// Stands in for the SelreFen.Application.ExceptionV2 fault state event's delegate.
namespace SelreFen.Application.ExceptionV2
{
    /// <summary>
    /// Whether any fault is raised now.
    /// </summary>
    public delegate void OnExceptionDiagnosingStatusChangedHandler(bool diagnosed);
}
