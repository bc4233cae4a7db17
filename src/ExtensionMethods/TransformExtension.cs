/*
 * Sets or resets parts of a Transform's position and scale, one axis or a group of axes at a time.
 * The position methods work in world space through transform.position. The scale methods work on
 * localScale, so any parent scale still multiplies the result. Each setter copies the current
 * vector, changes only the named components and writes the copy back.
 */
using UnityEngine;

namespace VelraVel.Common.Runtime.ExtensionMethods
{
    public static class TransformExtension
    {
        /// <summary>
        /// When there is a parent, this moves to the world origin, not to the parent's origin.
        /// </summary>
        public static void ResetPosition(this Transform transform)
        {
            transform.position = Vector3.zero;
        }

        /// <summary>
        /// Sets world rotation to identity, so a rotated parent does not leave this transform
        /// rotated.
        /// </summary>
        public static void ResetRotation(this Transform transform)
        {
            transform.rotation = Quaternion.identity;
        }

        /// <summary>
        /// Resets only local scale, so the apparent size still includes any parent scale.
        /// </summary>
        public static void ResetScale(this Transform transform)
        {
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// The z component is kept as it was; only x and y change.
        /// </summary>
        public static void SetPosition(this Transform transform, Vector2 position)
        {
            // Vector3 is a struct returned by value, so its components must be changed on a copy
            // and the copy assigned back.
            Vector3 newPosition = transform.position;
            newPosition.x = position.x;
            newPosition.y = position.y;
            transform.position = newPosition;
        }

        /// <summary>
        /// Sets all three components, which gives the same result as assigning the position
        /// directly.
        /// </summary>
        public static void SetPosition(this Transform transform, Vector3 position)
        {
            Vector3 newPosition = transform.position;
            newPosition.x = position.x;
            newPosition.y = position.y;
            newPosition.z = position.z;
            transform.position = newPosition;
        }

        public static void SetXPosition(this Transform transform, float xPosition)
        {
            Vector3 newPosition = transform.position;
            newPosition.x = xPosition;
            transform.position = newPosition;
        }

        public static void SetYPosition(this Transform transform, float yPosition)
        {
            Vector3 newPosition = transform.position;
            newPosition.y = yPosition;
            transform.position = newPosition;
        }

        public static void SetZPosition(this Transform transform, float zPosition)
        {
            Vector3 newPosition = transform.position;
            newPosition.z = zPosition;
            transform.position = newPosition;
        }

        /// <summary>
        /// Sets x and y to the same factor and keeps z, e.g. 2 gives a localScale of (2, 2, z).
        /// </summary>
        public static void Set2DScale(this Transform transform, float scale)
        {
            Vector3 newScale = transform.localScale;
            newScale.x = scale;
            newScale.y = scale;
            transform.localScale = newScale;
        }

        public static void Set2DScale(this Transform transform, Vector2 scale)
        {
            Vector3 newScale = transform.localScale;
            newScale.x = scale.x;
            newScale.y = scale.y;
            transform.localScale = newScale;
        }

        /// <summary>
        /// Scales uniformly on all three axes, e.g. 0.5 halves the local size along each axis.
        /// </summary>
        public static void SetScale(this Transform transform, float scale)
        {
            Vector3 newScale = transform.localScale;
            newScale.x = scale;
            newScale.y = scale;
            newScale.z = scale;
            transform.localScale = newScale;
        }

        public static void SetScale(this Transform transform, Vector3 scale)
        {
            Vector3 newScale = transform.localScale;
            newScale.x = scale.x;
            newScale.y = scale.y;
            newScale.z = scale.z;
            transform.localScale = newScale;
        }

        public static void SetXScale(this Transform transform, float xScale)
        {
            Vector3 newScale = transform.localScale;
            newScale.x = xScale;
            transform.localScale = newScale;
        }

        public static void SetYScale(this Transform transform, float yScale)
        {
            Vector3 newScale = transform.localScale;
            newScale.y = yScale;
            transform.localScale = newScale;
        }

        public static void SetZScale(this Transform transform, float zScale)
        {
            Vector3 newScale = transform.localScale;
            newScale.z = zScale;
            transform.localScale = newScale;
        }
    }
}
