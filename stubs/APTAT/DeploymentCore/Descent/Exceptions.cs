// Stand-in for the APTAT.DeploymentCore.Descent.Exceptions types.
using System;

namespace APTAT.DeploymentCore.Descent.Exceptions
{
    /// <summary>
    /// A job ended with this status.
    /// </summary>
    public class DescentException : Exception
    {
        public DescentException(DescentStatus status, string message, int win32Error = 0)
            : base(message)
        {
            Status = status;
            Win32Error = win32Error;
        }

        public DescentStatus Status { get; private set; }

        public int Win32Error { get; private set; }
    }

    /// <summary>
    /// The user stopped the job.
    /// </summary>
    public class ScanCanceledException : Exception
    {
    }

    /// <summary>
    /// The agent's response file has no content yet.
    /// </summary>
    public class StatusFileEmptyException : Exception
    {
        public StatusFileEmptyException() : base("The status file is empty.") { }
    }

    /// <summary>
    /// The agent's response file header is malformed.
    /// </summary>
    public class ResponseFileHeaderInvalidException : Exception
    {
        public ResponseFileHeaderInvalidException() : base("The status file header is invalid.") { }
    }
}
