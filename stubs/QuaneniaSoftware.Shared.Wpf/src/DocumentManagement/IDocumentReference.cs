// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the shell's recent file manager (part 008) calls.
using System;

namespace QuaneniaSoftware.Windows.DocumentManagement {

	/// <summary>An entry of a <see cref="RecentDocumentManager"/>.</summary>
	public interface IDocumentReference {
		Uri Location { get; set; }
		string Name { get; set; }
		string Description { get; set; }
		// An image (ImageSource) in the vendor's library; typed object here so that the stand-in also
		// loads where WPF's PresentationCore is absent (Mono, where the recent file list is tested).
		object ImageSourceLarge { get; set; }
		DateTime LastOpenedDateTime { get; set; }
	}

	/// <summary>The plain <see cref="IDocumentReference"/>.</summary>
	public class DocumentReference : IDocumentReference {
		public Uri Location { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public object ImageSourceLarge { get; set; }
		public DateTime LastOpenedDateTime { get; set; }
	}
}
