using System.Runtime.CompilerServices;

// The parsers and database internals are tested from the test assembly.
[assembly: InternalsVisibleTo("Tests")]
