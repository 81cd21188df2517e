using System.ComponentModel.Composition.Hosting;
using System.IO;

namespace FenveZa.Core.MEF
{
    /// <summary>
    /// The assemblies of a folder and of all its subfolders. A folder that does not exist gives an
    /// empty catalog.
    /// </summary>
    public class RecursiveDirectoryCatalog : AggregateCatalog
    {
        public RecursiveDirectoryCatalog(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            Catalogs.Add(new DirectoryCatalog(path));
            foreach (string directory in Directory.GetDirectories(path, "*", SearchOption.AllDirectories))
            {
                Catalogs.Add(new DirectoryCatalog(directory));
            }
        }
    }
}
