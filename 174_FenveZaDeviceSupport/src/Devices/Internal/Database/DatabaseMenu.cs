/*
 * Builds a menu description from XML. The constructor first runs the private one so every list
 * starts empty, then reads Properties, Groups and Parameters in that order. Each loader replaces
 * or fills its list only when the matching child element exists. After parameters are read, Image
 * and MetaData string properties are added when the XML did not supply them, so callers can count
 * on both being present.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using TraceEventType = System.Diagnostics.TraceEventType;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
	internal record DatabaseMenu
	{
		private string _name;
		private List<DatabaseProperty> _Properties;
		private readonly List<DatabaseParameterStub> _Parameters;
		private List<DatabaseGroup> _Groups;



		internal string Name { get { return _name; } private set { _name = value; } }

		internal List<DatabaseProperty> Properties {
			get { return _Properties; }
			private set { _Properties = value; }
		}

		internal List<DatabaseParameterStub> Parameters {
			get { return _Parameters; }
		}

		internal List<DatabaseGroup> Groups {
			get { return _Groups; }
			private set { _Groups = value; }
		}



		internal DatabaseMenu (string name, XElement element) : this ()
		{
			Name = name;
			// Must run before LoadParameters. LoadProperties replaces the Properties list, so any
			// defaults added before it would be discarded.
			LoadProperties (element);
			LoadGroups (element);
			LoadParameters (element);
		}



		private void LoadProperties (XElement document)
		{
			var propertiesElement = document.Element ("Properties");

			if (propertiesElement != null) {

				var properties = propertiesElement.Elements ("Property").ToList ();

				Properties = new List<DatabaseProperty> (properties.Count ());

				foreach (var propertyDom in properties) {
					Properties.Add (DatabaseProperty.GetProperty (propertyDom, false));
				}
			}
		}

		private void LoadGroups (XElement document)
		{
			var groupsElement = document.Element ("Groups");

			if (groupsElement != null) {

				var groups = groupsElement.Elements ("Group").ToList ();

				Groups = new List<DatabaseGroup> (groups.Count ());

				foreach (var groupDom in groups) {

					// A Group without a Name attribute stops construction of the whole menu with a
					// loading error.
					var attribute = groupDom.Attribute ("Name") ?? throw new DeviceServicesException ("Name attribute missing", TraceEventType.Error, DeviceServicesException.EventId.Loading);

					// Only the name is taken, so each group keeps the empty Properties list from
					// its name-only constructor.
					Groups.Add (new DatabaseGroup (attribute.Value));
				}
			}
		}

		private void LoadParameters (XElement document)
		{
			var parametersElement = document.Element ("Parameters");

			if (parametersElement != null) {
				var parameters = parametersElement.Elements ("Parameter").ToList ();

				foreach (var parameterDom in parameters) {
					Parameters.Add (new DatabaseParameterStub (parameterDom));
				}
			}

			// Runs even when there is no Parameters element, so the defaults are checked for every
			// menu.
			AddDefaultParameters ();
			Parameters.TrimExcess ();
		}

		private DatabaseMenu ()
		{
			Properties = new List<DatabaseProperty> (0);
			_Parameters = new List<DatabaseParameterStub> (0);
			Groups = new List<DatabaseGroup> (0);
		}

		private void AddDefaultParameters ()
		{
			var imageValue = Properties.Find (DatabaseProperty.ByName ("Image"));

			// For example, if the XML lists Image but not MetaData, only the MetaData property is
			// added, with an empty string value.
			if (imageValue == null) {
				Properties.Add (DatabaseProperty.GetProperty ("Image", FenveZa.Properties.PropertyType.String, string.Empty, true));
			}

			var metaDataValue = Properties.Find (DatabaseProperty.ByName ("MetaData"));

			if (metaDataValue == null) {
				Properties.Add (DatabaseProperty.GetProperty ("MetaData", FenveZa.Properties.PropertyType.String, string.Empty, true));
			}
		}
	}
}
