using System;
using System.Collections.Generic;

namespace Evrerel {
	/**
	 * Ordner eines Bildarchives, enthält mehrere Bilder
	 */
	public class GalleryFolderData {
		
		public List<string> pathComponents;				// Pfadkomponenten
		public GalleryFolderData parentFolder;				// übergeordneter Ordner (falls vorhanden)
		public List<GalleryFolderData> subFolders;			// Unterordner

		public string id;					// eindeutige ID
		public string sortOrderValue;		// Sortierwert
		public string name;					// Name zur Anzeige
	
		public GalleryFolderData(string id, string sortOrderValue, string name) {
			this.id = id;
			this.sortOrderValue = sortOrderValue;
			this.name = name;
			
			// The parent and subfolders are linked by whoever builds the tree, not by this
			// constructor.
			parentFolder = null;
			subFolders = new List<GalleryFolderData>();
			
			// Unescaping happens before splitting, so an encoded slash in the id also separates
			// components. A leading slash yields an empty first component.
			string unescapedId = Uri.UnescapeDataString(id);
			
			pathComponents = new List<string>(unescapedId.Split('/'));
		}
	}
}
