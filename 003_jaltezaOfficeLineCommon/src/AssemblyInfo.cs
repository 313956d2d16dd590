using System.Reflection;
[assembly: AssemblyVersion("9.0.0.188")]
