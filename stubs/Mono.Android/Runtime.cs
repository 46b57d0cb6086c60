// Stand-in for the two Android.Runtime members that the generated Resource designer files call.
using System;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // On Android this fills in the resource ids of referenced libraries; off Android there
        // are no packaged resources, so there is nothing to update.
        public static void UpdateIdValues()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) => FullName = fullName;

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}
