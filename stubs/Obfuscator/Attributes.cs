// Stand-in for Obfuscator.Attribute (code obfuscator package): the marker attributes, which do nothing here.
namespace Obfuscator.Attribute
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct)]
    public class DoNotObfuscateClassAttribute : System.Attribute { }

    [System.AttributeUsage(System.AttributeTargets.All)]
    public class DoNotRenameAttribute : System.Attribute { }
}
