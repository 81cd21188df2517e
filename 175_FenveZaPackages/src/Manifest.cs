/*
 * Reads a package's descriptive metadata from its info XML file into a plain object holding four
 * settable values.
 */
using System;
using System.Xml.Linq;

namespace FenveZa.Packages
{
    public class Manifest
    {
        public int PackageScheme { get; set; }
        public string PackageVersion { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public Manifest(int packageScheme, string packageVersion,  string title, string description)
        {
            PackageScheme = packageScheme;
            PackageVersion = packageVersion;
            Title = title;
            Description = description;
        }

        public static Manifest ParseFromXml(string xmlPath)
        {
            var doc = XDocument.Load(xmlPath);
            // The document root itself must be named PackageInfo. Each value comes from a required
            // child element: a missing child throws MissingElementException, and a non-integer
            // PackageScheme throws ValueParsingException.
            var packageInfo = doc.Element("PackageInfo") ?? throw new Exception("No package info node found in package.info file.");
            var packageScheme = ParsingUtility.ParseIntElementValue(packageInfo, Strings.Element.PackageScheme);
            // PackageVersion is kept as raw text and is not parsed as a version.
            var packageVersion = ParsingUtility.ParseStringElementValue(packageInfo, Strings.Element.PackageVersion);
            var title = ParsingUtility.ParseStringElementValue(packageInfo, Strings.Element.Title);
            var description = ParsingUtility.ParseStringElementValue(packageInfo, Strings.Element.Description);

            return new Manifest(packageScheme, packageVersion, title, description);
        }
    }
}
