// The plug-in files import these namespaces but use none of their types; declared here so the
// imports resolve.
namespace FenveZa.Vars { }
namespace FenveZa.AppData { }
namespace FenveZa.Logger { }
