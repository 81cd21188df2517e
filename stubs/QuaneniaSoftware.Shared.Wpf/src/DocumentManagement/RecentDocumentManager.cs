// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the shell's recent file manager (part 008) calls.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace QuaneniaSoftware.Windows.DocumentManagement {

	/// <summary>
	/// A most-recently-opened list of documents: the last opened first, at most
	/// <see cref="MaxDocumentCount"/> entries; saved to and read from XML text.
	/// </summary>
	public class RecentDocumentManager {

		private int maxDocumentCount = 10;

		public ObservableCollection<IDocumentReference> Documents { get; } = new ObservableCollection<IDocumentReference>();

		public int MaxDocumentCount {
			get { return maxDocumentCount; }
			set {
				maxDocumentCount = value;
				Trim();
			}
		}

		/// <summary>
		/// Records that the document at <paramref name="location"/> was opened: its entry (made when new)
		/// moves to the top with the current time.
		/// </summary>
		public IDocumentReference NotifyDocumentOpened(Uri location, string name) {
			IDocumentReference document = Documents.FirstOrDefault(d => d.Location == location);
			if (document == null)
				document = new DocumentReference { Location = location, Name = name };
			else
				Documents.Remove(document);

			document.LastOpenedDateTime = DateTime.Now;
			Documents.Insert(0, document);
			Trim();
			return document;
		}

		public string Serialize() {
			return new XElement("RecentDocuments",
				Documents.Select(d => new XElement("Document",
					new XAttribute("Location", d.Location),
					new XAttribute("Name", d.Name ?? string.Empty),
					new XAttribute("Description", d.Description ?? string.Empty),
					new XAttribute("LastOpened", d.LastOpenedDateTime.ToString("o", CultureInfo.InvariantCulture))))).ToString();
		}

		public void Deserialize(string data) {
			Documents.Clear();
			foreach (XElement element in XElement.Parse(data).Elements("Document")) {
				Documents.Add(new DocumentReference {
					Location = new Uri((string)element.Attribute("Location")),
					Name = (string)element.Attribute("Name"),
					Description = (string)element.Attribute("Description"),
					LastOpenedDateTime = DateTime.Parse((string)element.Attribute("LastOpened"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
				});
			}
			Trim();
		}

		private void Trim() {
			while (Documents.Count > maxDocumentCount)
				Documents.RemoveAt(Documents.Count - 1);
		}
	}
}
