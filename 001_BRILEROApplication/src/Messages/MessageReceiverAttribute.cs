using System;

namespace BRILERO.Application.Messages
{
    /// <summary>
    /// Marks a method that MessageManager calls with messages of its one parameter's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MessageReceiverAttribute : Attribute
    {
    }
}
