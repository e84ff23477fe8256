using System.Runtime.CompilerServices;

// The tests call the licence engine's internal classes directly.
[assembly: InternalsVisibleTo("PELRIMEX.SysUpdate.Tests")]
