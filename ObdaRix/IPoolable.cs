namespace ObdaRix {
    /// <summary>
    /// Implemented by objects that are reused rather than recreated.
    /// </summary>
    public interface IPoolable {
        /// <summary>
        /// Resets the object so it is in a usable state
        /// </summary>
        void Reset();
    }
}
