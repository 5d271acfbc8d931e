namespace ObdaRix.World {
    /// <summary>
    /// Collider type for entity
    /// </summary>
    public enum ColliderType {
        /// <summary>
        /// None means the entity takes no part in collision checks.
        /// </summary>
        None, //No collider
        Sphere, //Sphere collider
        Box //AABB collider
    }
}
