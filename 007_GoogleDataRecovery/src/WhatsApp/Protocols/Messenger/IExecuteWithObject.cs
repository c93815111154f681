namespace WhatsApp.Protocols.Messenger
{
    /// <summary>
    /// Defines the methods to be called when a message is broadcasted.
    /// </summary>
    public interface IExecuteWithObject
    {
        /// <summary>
        /// Gets the target of the WeakAction.
        /// </summary>
        object Target { get; }

        /// <summary>
        /// Executes an action targeting an unknown object type.
        /// </summary>
        /// <param name="parameter">A parameter passed as an object,
        /// to be casted to the appropriate type.</param>
        void ExecuteWithObject(object parameter);
        /// <summary>
        /// Sets the reference to its target as null, so that the garbage collector
        /// can reclaim the source object.
        /// </summary>
        void MarkForDeletion();
    }
}
