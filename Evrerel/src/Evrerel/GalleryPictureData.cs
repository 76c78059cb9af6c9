using System;
using System.Collections.Generic;
using Evrerel.MathLib;

namespace Evrerel {
	/**
	 * Repräsentiert ein PuG-Bild mit allen darin enthaltenen Attachments
	 */
	public class GalleryPictureData {
		public string id;				// ID dieses Bildes innerhalb des Repositories
		public Vector2I[] sizes;		// alle Größen dieses Bildes

		public Dictionary<string, string> types;		// alle im Repository existenten Typen von Dateien zu diese Bild

		public string name;			// Name/Überschrift des Bildes

		public string description;		// Beschreibung des Bildes

		public string copyright;

		/// <summary>
		/// sizes and types are copied, so later changes to the caller's array or dictionary do not
		/// reach this record. Both must be non-null, or the constructor throws.
		/// </summary>
		public GalleryPictureData(string id, Vector2I[] sizes, Dictionary<string, string> types, string name, string description, string copyrightURL) {
			this.id = id;
			this.sizes = new Vector2I[sizes.Length];
			for (int i = 0; i < sizes.Length; i++) {
				this.sizes[i] = sizes[i];
			}

			this.types = new Dictionary<string, string>();
			foreach (string attId in types.Keys) {
				this.types[attId] = types[attId];
			}

			this.name = name;
			this.description = description;
            this.copyright = copyrightURL;
		}

		/**
		 * Gibt die Endung des Typen in RFC.4288 zurück, der hinter dem angegebenen Attachment steht.
		 *  
		 * image/jpeg => ".jpeg"
		 */
		public string Extension(string attachmentId) {
			string extension = string.Empty;

			// Throws KeyNotFoundException for an unknown attachment id. A null mime type throws on
			// StartsWith.
			string mimeType = types[attachmentId];
			if (mimeType.StartsWith("video/")) {
				extension = mimeType.Replace("video/", ".");
			}
			else if (mimeType.StartsWith("image/")) {
				extension = mimeType.Replace("image/", ".");
			}
			else if (mimeType.Equals(string.Empty)) {
				extension = ".jpeg";
			}

			return extension;
		}

		/**
		 * Gibt den Typen nach RFC.4288 zurück, wie er für WWW-Requests benötigt wird.
		 */
		public string ContentType(string attachmentId) {
			// A missing attachment id throws here as well. Null and empty both fall back to JPEG.
			if (string.IsNullOrEmpty(types[attachmentId])) {
				return "image/jpeg";
			}
			else {
				return types[attachmentId];
			}
		}
	}

}
