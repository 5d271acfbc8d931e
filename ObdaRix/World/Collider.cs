using Microsoft.Xna.Framework;

namespace ObdaRix.World
{
    /// <summary>
    /// Attach a collider to an object to implement basic collision.
    /// 
    /// The implementation is intended to work similarly to XNA's
    /// intersect implementation.  Outside of the colliders (bounding boxes and spheres)
    /// themselves, the collider does not have insight as to what is the definition of
    /// what is inside.
    /// </summary>
    public class Collider : IPoolable
    {
        // not the greatest idea to save both,
        // but we really don't know what the object
        // expects so we save both ...

        BoundingBox box;
        BoundingSphere sphere;
        ColliderType type;

        public ColliderType ColliderType
        {
            get { return type; }
        }

        public Collider()
        {
            Reset();
        }

        /// <summary>
        /// Resetting clears the type to None, so a pooled collider never reports a hit until its
        /// bounds are set again.
        /// </summary>
        public void Reset()
        {
            type = ColliderType.None;
            box = new BoundingBox();
            sphere = new BoundingSphere();
        }

        public void SetBounds(BoundingBox _box)
        {
            type = ColliderType.Box;
            box = _box;
        }

        public void SetBounds(BoundingSphere _sphere)
        {
            type = ColliderType.Sphere;
            sphere = _sphere;
        }

        /// <summary>
        /// With another collider implementing a box or sphere collider, are these two objects
        /// intersecting.
        /// </summary>
        public bool Intersects(Collider collider)
        {
            if (collider == null)
                return false;

            // This uses double dispatch: our own shape is handed to the other collider, which
            // tests it against its own shape, so all four box and sphere pairs are covered.
            switch (ColliderType)
            {
                case ColliderType.Box:
                    return collider.Intersects(ref box);

                case ColliderType.Sphere:
                    return collider.Intersects(ref sphere);
            }
            
            // A collider whose type is None never intersects anything, on either side.
            return false;
        }

        /// <summary>
        /// The shape is passed by ref to avoid copying the struct; it is not modified.
        /// </summary>
        private bool Intersects(ref BoundingSphere otherSphere)
        {
            switch (ColliderType)
            {
                case ColliderType.Box:
                    return box.Intersects(otherSphere);

                case ColliderType.Sphere:
                    return sphere.Intersects(otherSphere);
            }
            
            return false;
        }

        private bool Intersects(ref BoundingBox otherBox)
        {
            switch (ColliderType)
            {
                case ColliderType.Box:
                    return box.Intersects(otherBox);

                case ColliderType.Sphere:
                    return sphere.Intersects(otherBox);
            }
            
            return false;
        }
    }
}
