// Stands in for SelreFen.Application.ExceptionV2.TExceptionOption of the SelreFen framework.
namespace SelreFen.Application.ExceptionV2
{
    /// <summary>
    /// What is done with a raised fault besides listing it.
    /// </summary>
    public enum TExceptionOption
    {
        None,
        Log
    }
}
