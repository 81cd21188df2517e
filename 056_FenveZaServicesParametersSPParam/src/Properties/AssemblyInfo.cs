using System.Runtime.CompilerServices;

// The legacy file reader (LegacyParameterFileXml) is internal; its conversion is tested without the review window.
[assembly: InternalsVisibleTo("FileServices.Tests")]
