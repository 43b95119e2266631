using System;

namespace BRILERO.Module.Functions
{
    /// <summary>
    /// A stability check that StabilizationManager runs periodically (name spelled as the callers use it).
    /// </summary>
    public class StabilzingTask
    {
        #region Fields
        private readonly Action action;
        #endregion

        #region Properties
        /// <summary>
        /// The owner's state object (may be null).
        /// </summary>
        public object State { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// A task running the action.
        /// </summary>
        public StabilzingTask(object state, Action action)
        {
            State = state;
            this.action = action;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs the check once.
        /// </summary>
        public void Run()
        {
            if (action != null) action();
        }
        #endregion
    }
}
