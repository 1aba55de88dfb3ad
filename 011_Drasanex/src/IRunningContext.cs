namespace Drasanex {
    /// <summary>
    /// The context that a piece of work runs in.
    /// </summary>
    public interface IRunningContext {
        /// <summary>
        /// The kernel of the application.
        /// </summary>
        Kernel Kernel { get; }
    }
}
