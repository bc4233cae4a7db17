using UnityEngine;

namespace VelraVel.Common.Runtime.Attributes
{
    /// <summary>
    /// Marks a field that must be assigned, with the message to show when it is not.
    /// </summary>
    public class RequiredAttribute : PropertyAttribute
    {
        public string Message { get; set; }
    }
}
