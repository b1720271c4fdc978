using System.Runtime.CompilerServices;

// The tests reach the program's internal helpers (obraVan, Code) directly.
[assembly: InternalsVisibleTo("BackEnd.Tests")]
