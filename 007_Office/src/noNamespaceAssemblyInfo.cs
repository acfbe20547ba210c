using System.Reflection;
using System.Runtime.CompilerServices;
[assembly: System.CLSCompliant(true)]
[assembly: AssemblyTitle("melrorio")]
[assembly: AssemblyProduct("melrorio.Office")]
