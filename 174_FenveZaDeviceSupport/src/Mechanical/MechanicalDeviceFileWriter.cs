/*
 * Serializes mechanical devices of one type into XML database files, one for system entries and
 * one for custom entries. The public Write filters entries by type and by IsCustom, and builds
 * each file name. The generic Write then handles each subset. For an empty subset it deletes the
 * file. Otherwise it builds a CreateHeader root, appends one CreateXElement element per device,
 * wraps the root with CreateDocument and saves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenveZa.Mechanical;

namespace FenveZa.DeviceSupport.Mechanical
{
   internal static class MechanicalDeviceFileWriter
   {
      private static XDocument CreateDocument(XElement body)
      {
         return new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("FenveZa motor database file."), body);
      }

      private static XElement CreateHeader(MechanicalDeviceType entryType, int scheme, Version dataVersion)
      {
         // Only scheme values above 4 are refused; any lower value, including zero or negative,
         // passes and is written as given.
         if (scheme > 4)
         {
            throw new NotSupportedException(string.Format("Scheme {0} is not supported", scheme));
         }

         // The "u" format gives a universal sortable timestamp ending in Z, taken at save time, so
         // every save changes this attribute even when the data is identical.
         XElement result = new XElement("Entries", new XAttribute("Created", DateTime.UtcNow.ToString("u")), new XAttribute("EntryType", entryType.ToString()));
         result.Add(new XAttribute("SchemeVersion", scheme));
         if (dataVersion != null)
         {
            result.Add(new XAttribute("DataVersion", dataVersion));
         }
         return result;
      }

      private static XElement CreateXElement(IMechanicalDevice entry)
      {
         XElement info = new XElement(MechanicalDeviceItem.RootNodeIdentifier);
         foreach (IMechanicalDeviceItem item in entry.Items)
         {
            // This test must come before the numeric test because a parameter item is also a
            // MechanicalDeviceInfoNumericItem; reversing them would write parameters as
            // InfoNumeric and drop ParameterName.
            if (item is MechanicalDeviceParameterItem)
            {
               MechanicalDeviceParameterItem options = (MechanicalDeviceParameterItem)item;
               XElement parameter = new XElement(MechanicalDeviceParameterItem.NodeIdentifier);
               parameter.SetAttributeValue("Name", options.Name);
               parameter.SetAttributeValue("ParameterName", options.ParameterName);
               if (!string.IsNullOrEmpty(options.GroupName))
               {
                  parameter.SetAttributeValue("GroupName", options.GroupName);
               }
               // The raw string is written untouched, unlike numeric items, so a parameter value
               // that does not parse still survives a round trip.
               parameter.Value = options.RawValue;
               info.Add(parameter);
            }
            else if (item is MechanicalDeviceInfoNumericItem)
            {
               MechanicalDeviceInfoNumericItem options = (MechanicalDeviceInfoNumericItem)item;
               XElement numericInfo = new XElement(MechanicalDeviceInfoNumericItem.NodeIdentifier);
               numericInfo.SetAttributeValue("Name", options.Name);
               if (!string.IsNullOrEmpty(options.DisplayName))
               {
                  numericInfo.SetAttributeValue("DisplayName", options.DisplayName);
               }
               if (!string.IsNullOrEmpty(options.GroupName))
               {
                  numericInfo.SetAttributeValue("GroupName", options.GroupName);
               }
               // Value reparses RawValue, and on failure it logs and yields -1, so a malformed
               // stored number is written out as "-1". Invariant culture keeps the decimal point
               // whatever the machine locale, so 1.5 never becomes "1,5".
               numericInfo.Value = options.Value.ToString(CultureInfo.InvariantCulture);
               info.Add(numericInfo);
            }
            else if (item is MechanicalDeviceInfoStringItem)
            {
               MechanicalDeviceInfoStringItem options = (MechanicalDeviceInfoStringItem)item;
               XElement stringInfo = new XElement(MechanicalDeviceInfoStringItem.NodeIdentifier);
               stringInfo.SetAttributeValue("Name", options.Name);
               if (!string.IsNullOrEmpty(options.DisplayName))
               {
                  stringInfo.SetAttributeValue("DisplayName", options.DisplayName);
               }
               if (!string.IsNullOrEmpty(options.GroupName))
               {
                  stringInfo.SetAttributeValue("GroupName", options.GroupName);
               }
               stringInfo.Value = options.Value;
               info.Add(stringInfo);
            }
            else if (item is MechanicalDeviceStringCollectionItem)
            {
               MechanicalDeviceStringCollectionItem options = (MechanicalDeviceStringCollectionItem)item;

               XElement stringCollection = new XElement(MechanicalDeviceStringCollectionItem.NodeIdentifier);
               stringCollection.SetAttributeValue("Name", options.Name);
               if (!string.IsNullOrEmpty(options.GroupName))
               {
                  stringCollection.SetAttributeValue("GroupName", options.GroupName);
               }

               // Each string becomes its own String child in enumeration order; an empty
               // collection gives an element with no children.
               foreach (string s in options)
               {
                  XElement stringNode = new XElement("String", s);

                  stringCollection.Add(stringNode);
               }

               info.Add(stringCollection);
            }
            else
            {
               // Any other item type aborts the whole write; this happens while elements are
               // built, before Save, so the target file is left as it was.
               throw new NotSupportedException("Can not write database entry " + item.Name);
            }
         }
         return info;
      }

      /// <summary>
      /// Any specification other than User or System selects nothing.
      /// </summary>
      private static bool FilterForDeviceSpecification<T>(T motor, MechanicalDeviceSpecification motorSpecification) where T : IMechanicalDevice
      {
         bool useThisEntry;
         switch (motorSpecification)
         {
            case MechanicalDeviceSpecification.User:
               useThisEntry = motor.IsCustom;
               break;
            case MechanicalDeviceSpecification.System:
               useThisEntry = !motor.IsCustom;
               break;
            default:
               useThisEntry = false;
               break;
         }
         return useThisEntry;
      }

      private static void Write<T>(IEnumerable<T> devicesToSave, string filename, MechanicalDeviceType deviceType, MechanicalDeviceFileWriterOptions request, Func<T, XElement> getXElement) where T : IMechanicalDevice
      {
         List<T> devices = devicesToSave.ToList();
         // An empty subset removes any existing file instead of writing a document with no
         // entries, so stale entries from an earlier save do not remain.
         if (!devices.Any())
         {
            if (File.Exists(filename))
            {
               File.Delete(filename);
            }

            return;
         }

         XElement info = CreateHeader(deviceType, request.Scheme, request.DataVersion);
         foreach (T entry in devices)
         {
            info.Add(getXElement(entry));
         }
         XDocument document = CreateDocument(info);
         document.Save(filename);
      }

      public static void Write(IEnumerable<IMechanicalDevice> entries, MechanicalDeviceFileWriterOptions request, MechanicalDeviceType databaseEntryType)
      {
         var entitiesOfInterest = entries.Where(e => e.Type == databaseEntryType).ToList();
         if (request.WriteSystem)
         {
            // The system file gets entries with IsCustom false and is named System_ plus the enum
            // name, e.g. System_X.xml for a type X.
            var entriesToWrite = entitiesOfInterest.Where(d => FilterForDeviceSpecification(d, MechanicalDeviceSpecification.System)).ToList();
            string systemFileName = Path.Combine(request.SystemPath, string.Format("System_{0}.xml", databaseEntryType));

            Write(entriesToWrite, systemFileName, databaseEntryType, request, CreateXElement);
         }

         // This branch runs independently of the system one, so a call can refresh either file or
         // both; a disabled branch leaves its file untouched.
         if (request.WriteCustom)
         {
            List<IMechanicalDevice> entriesToWrite = entitiesOfInterest.Where(d => FilterForDeviceSpecification(d, MechanicalDeviceSpecification.User)).ToList();

            // With identifier "A" and type X the file is Custom_X_A.xml; a null or empty
            // identifier drops the underscore and gives Custom_X.xml.
            string deviceIdentifier = string.IsNullOrEmpty(request.CustomFileNameIdentifier) ? string.Empty : "_" + request.CustomFileNameIdentifier;

            string customFileName = Path.Combine(request.CustomPath, string.Format("Custom_{0}{1}.xml", databaseEntryType, deviceIdentifier));

            Write(entriesToWrite, customFileName, databaseEntryType, request, CreateXElement);
         }
      }
   }
}
