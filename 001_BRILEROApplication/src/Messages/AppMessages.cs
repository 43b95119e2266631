/*
 * Lists the screens the application can switch to and defines a typed screen-change message. The
 * Send helpers wrap a screen, a callback and an optional transition direction into that message
 * and publish it through the shared message manager.
 */
using System;

namespace BRILERO.Application.Messages
{
    public enum ChangeScreenTypes
    {
        EULA,
        Packages,
        DiscoveryTargets,
        ActiveDirectoryCredentials,
        WorkgroupCredentials,
        ActiveDirectory,
        Workgroup,
        NetworkAddresses,
        DeploymentCredentials,
        DeploymentResults,
        Report,
        Options,
        About,
        StopConfirmation,
        None
    }

    /// <summary>
    /// Carries the target screen, an action taking T and an optional direction. All three are set
    /// only by the constructor.
    /// </summary>
    public sealed class ChangeScreen<T>
    {
        public ChangeScreenTypes Screen { get; private set; }
        public Action<T> Action { get; private set; }
        /// <summary>
        /// Null means no direction was given.
        /// </summary>
        public Transitions.Direction? Direction { get; private set; }

        public ChangeScreen(ChangeScreenTypes screen, Action<T> action, Transitions.Direction? direction = null)
        {
            Screen = screen;
            Action = action;
            Direction = direction;
        }
    }

    public static class AppMessages
    {
        public static class ChangeScreenMessage
        {
            public static void Send<T>(ChangeScreenTypes message, Action<T> action, Transitions.Direction? direction = null)
            {
                Messages.MessageManager.Instance.PublishMessage(new ChangeScreen<T>(message, action, direction));
            }

            /// <summary>
            /// This overload publishes ChangeScreen&lt;ChangeScreenTypes&gt;. A message built by
            /// the generic overload with another T is a different closed type.
            /// </summary>
            public static void Send(ChangeScreenTypes message, Action<ChangeScreenTypes> action, Transitions.Direction? direction = null)
            {
                Messages.MessageManager.Instance.PublishMessage(new ChangeScreen<ChangeScreenTypes>(message, action, direction));
            }
        }
    }
}
