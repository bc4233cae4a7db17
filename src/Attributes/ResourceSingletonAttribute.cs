using System;

namespace VelraVel.Common.Runtime.Attributes
{
    /// <summary>
    /// Where a resource singleton's asset lies: by type name in a Resources root when
    /// SaveInScriptFolder is set, otherwise under SavePath.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ResourceSingletonAttribute : Attribute
    {
        public bool SaveInScriptFolder { get; set; }
        public string SavePath { get; set; }
    }
}
