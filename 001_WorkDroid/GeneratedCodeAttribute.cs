// The four src/Resource*.Designer.cs files are fragments of one generated partial class, and each
// carries [GeneratedCode]; the framework's attribute may appear only once on a class. This copy,
// defined in source, takes precedence over the framework's (warning CS0436) and allows repeats, so
// the fragments compile as they are.
namespace System.CodeDom.Compiler
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    sealed class GeneratedCodeAttribute : Attribute
    {
        public GeneratedCodeAttribute(string tool, string version) { }
    }
}
