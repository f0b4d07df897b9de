using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Pritebex Network Library")]
[assembly: AssemblyDescription("Pritebex Network Library")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Talvavan Pritebex Inc.")]
[assembly: AssemblyProduct("5XX Network Library")]
[assembly: AssemblyCopyright("Copyright © 2011 Talvavan Pritebex Inc.")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("f1b16b9b-22dc-4d72-8c88-9f522ac18d33")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
