/*
 * Turns the XIF files in a chosen folder into a list of firmware descriptions. Callers set the
 * folder with ChangeDirectory and then call Search. Search checks the folder, collects the files
 * whose names contain "Switch", and passes them to parseXifFiles. That method reads each file's
 * first header lines into one DTOFirmwareItem.
 */
namespace DRASANEX.Data.Factories {

	using DRASANEX.Domain.ViewModels.Web.DTO;

	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;

	public class FirmwareDataFactory {
		#region public constructor

		public FirmwareDataFactory() {
		}

		#endregion public constructor

		#region public methods

		/// <summary>
		/// After Reset, Search throws until ChangeDirectory sets a new folder.
		/// </summary>
		public void Reset() {
			this.ChangeDirectory(string.Empty);
			this.XifFilesFound = null;
			this.FirmwareList = new List<DTOFirmwareItem>();
		}

		#endregion public methods

		#region public properties

		public string DirectoryPath { get; private set; }

		public string[] XifFilesFound { get; private set; }

		public List<DTOFirmwareItem> FirmwareList { get; private set; }

		#endregion public properties

		#region public methods

		public void ChangeDirectory(string directory) {
			this.DirectoryPath = directory;
		}

        public void Search() {
			if (string.IsNullOrWhiteSpace(this.DirectoryPath)) {
				throw new Exception("DirectoryPath was not specified.");
			}
			if (!Directory.Exists(this.DirectoryPath)) {
				throw new DirectoryNotFoundException(this.DirectoryPath);
			}
			this.XifFilesFound = Directory.GetFiles(this.DirectoryPath, "*Switch*.xif");
			// When nothing matches, the method throws before parsing, so FirmwareList keeps its
			// earlier items.
			if (this.XifFilesFound.Length < 1) {
				throw new FileNotFoundException(string.Format("No 'XIF' files found in: {0}", this.DirectoryPath));
			}
			this.parseXifFiles();
        }

        #endregion public methods

        private void parseXifFiles() {
			this.FirmwareList = new List<DTOFirmwareItem>();
			var idx = 0;
			foreach (var file in this.XifFilesFound) {
				idx = 0;
				var item = new DTOFirmwareItem();

				item.Name = Path.GetFileNameWithoutExtension(file);
				item.Created = File.GetCreationTime(file);

				//Reads first 7 lines of file.
				foreach (var line in File.ReadLines(file)) {
					// idx counts lines read, so at most seven lines are read per file.
					if (idx > 6) {
						break;
					}
					idx++;
					if (line.StartsWith("File:")) {
						// This gives the length from index 6, just past "File: ", to the end of
						// ".XIF". For "File: ABC.XIF", 9+4-6=7, so Substring(6,7) is "ABC.XIF".
						// Without ".XIF" the result is -3 and the line is skipped.
						var trim = line.IndexOf(".XIF", StringComparison.OrdinalIgnoreCase) + 4 - 6;
						if (trim > 0 && line.Length > trim) {
							item.CompiledName = line.Substring(6, trim);
						}
					}
					else {
						var runOnIdx = line.IndexOf("Run on", StringComparison.OrdinalIgnoreCase);
						if (runOnIdx > -1) {
							// The text after "Run on" must match the fixed English date pattern,
							// or ParseExact throws and Search fails.
							var trim = runOnIdx + 6;
							var builtOn = line.Substring(trim, (line.Length) - trim);
							item.BuiltOn = DateTime.ParseExact(builtOn.Trim(), "ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture);
						}
						else if (idx == 5) {
							item.ProgrammIDRaw = line.Trim();
                            break;
						}
					}
				}
				this.FirmwareList.Add(item);
			}
		}
	}
}
