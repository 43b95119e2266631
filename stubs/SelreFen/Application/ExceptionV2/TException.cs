// Stands in for SelreFen.Application.ExceptionV2.TException of the SelreFen framework.
namespace SelreFen.Application.ExceptionV2
{
    /// <summary>
    /// A device fault by code, raised (Active) or cleared.
    /// </summary>
    public class TException
    {
        /// <summary>
        /// A cleared fault of the code.
        /// </summary>
        public TException(ushort errorCode)
            : this(errorCode, TExceptionOption.None, false, string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// A fault of the code with its option, state and texts.
        /// </summary>
        public TException(ushort errorCode, TExceptionOption option, bool active, string cause, string solution, string note)
        {
            ErrorCode = errorCode;
            Option = option;
            Active = active;
            Cause = cause;
        }

        /// <summary>
        /// The fault's code.
        /// </summary>
        public ushort ErrorCode { get; private set; }

        /// <summary>
        /// True when the fault is raised, false when it is cleared.
        /// </summary>
        public bool Active { get; private set; }

        internal TExceptionOption Option { get; private set; }

        internal string Cause { get; private set; }
    }
}
