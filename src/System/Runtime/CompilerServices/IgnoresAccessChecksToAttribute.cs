/*
 * Declares an assembly-level attribute, usable several times, that names an assembly by string;
 * the constructor keeps nothing.
 */
namespace System.Runtime.CompilerServices;

[AttributeUsage(
    AttributeTargets.Assembly, 
    AllowMultiple = true)]
internal sealed class IgnoresAccessChecksToAttribute : Attribute
{
    public IgnoresAccessChecksToAttribute(string assemblyName)
    {
    }
}
