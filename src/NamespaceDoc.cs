using System.Runtime.CompilerServices;

namespace Alrinor.Sprout.Extensions
{
	/// <summary>
	/// Namespace level documentation for the <see cref="N:Alrinor.Sprout.Extensions"/> namespace.
	/// </summary>
	/// 
	/// <referencetype>root</referencetype>
	[CompilerGenerated]
	internal class NamespaceDoc
	{
	}
}
