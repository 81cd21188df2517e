using System;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

[assembly: AssemblyVersion("3.1.4.0")]
[assembly: AssemblyFileVersion("3.1.08.002")]
[assembly: AssemblyInformationalVersion("0.1.0.0")]
[assembly: AssemblyCompany("Contoso Motion")]
[assembly: AssemblyProduct("Virgo")]
[assembly: AssemblyCopyright("Copyright © Contoso Motion 2008-2024")]
[assembly: AssemblyTrademark("Virgo")]
[assembly: NeutralResourcesLanguage("en-US")]
// Rules applied to all assemblies
[assembly: ComVisible(false)]
[assembly: CLSCompliant(false)]
[assembly: AllowPartiallyTrustedCallers]
