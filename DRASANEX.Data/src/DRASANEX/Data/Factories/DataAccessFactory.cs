/*
 * Keeps one object of type T as JSON text in a single file, using JavaScriptSerializer. Callers
 * set the directory and file name with the Change methods, then call Save, Load, Delete or
 * GetLastWriteTime, each acting on the path set last. Save and Load return quietly when no file
 * name is set, and Load then falls back to a new T.
 */
namespace DRASANEX.Data.Factories {
	using DRASANEX.CrossCutter.Helper;
	using System;
	using System.IO;
	using System.Web.Script.Serialization;

	public class DataAccessFactory<T> where T : new()
	{
		public string DirectoryLocation { get; private set; }

		public string FileName { get; private set; }

		public void ChangeDirectoryLocation(string value) {
			DirectoryLocation = value;
		}

		public void ChangeFileName(string value) {
			FileName = FormatingHelper.CheckIfFileNameHasJsonExtension(value);
		}

		public string FileFullPath() {
			string retValue = FileName;
			if (!string.IsNullOrWhiteSpace(DirectoryLocation)) {
				retValue = Path.Combine(DirectoryLocation, FileName);
			}
			return retValue;
		}

		public void Save(T item) {
            // A null item or a missing file name skips the write without any error.
            if (this.HasFileName() && item != null)
            {
                this.CheckCreatePath();
                var serializer = new JavaScriptSerializer();
                var jsonString = serializer.Serialize(item);
				if (!string.IsNullOrWhiteSpace(jsonString)) {
					jsonString = jsonString.Trim();
					// Only text wrapped in braces or brackets is written, so an item that
					// serializes to a bare scalar such as 42 leaves any existing file untouched.
					if ((jsonString.StartsWith("{") && jsonString.EndsWith("}")) || (jsonString.StartsWith("[") && jsonString.EndsWith("]"))) {
                        File.WriteAllText(FileFullPath(), jsonString);

                    }
				}
            }
            return;
        }

        public T Load()
        {
            var retValue = new T();
            if (this.HasFileName())
            {
                // Any exception from creating the directory, reading or parsing is swallowed, and
                // the new T made above is returned instead.
                try
                {
                    this.CheckCreatePath();
                    if (File.Exists(FileFullPath()))
                    {
                        var jsonString = File.ReadAllText(FileFullPath());
                        var serializer = new JavaScriptSerializer();
                        retValue = serializer.Deserialize<T>(jsonString);
                    }
                }
                catch (Exception)
                {
                }
            }
            return retValue;
        }

        public DateTime? GetLastWriteTime()
        {
            DateTime? date = null;
            // The directory must be set too, so a file named without a directory gives null even
            // when that file exists.
            if (!string.IsNullOrWhiteSpace(FileName) && !string.IsNullOrWhiteSpace(DirectoryLocation) && File.Exists(FileFullPath()))
            {
                date = File.GetLastWriteTime(FileFullPath());
            }
            return date;
        }

		public bool HasFileName() {
			var retValue = false;
			if (string.IsNullOrWhiteSpace(FileName)) {
				retValue = false;
			}
			else {
				retValue = true;
			}
			return retValue;
		}

		public void CheckCreatePath() {
			if (string.IsNullOrWhiteSpace(DirectoryLocation)) { return; }
			if (!Directory.Exists(DirectoryLocation)) {
                Directory.CreateDirectory(DirectoryLocation);
            }
        }

		public void Delete() {
			var filePath = FileFullPath();
			if (File.Exists(filePath)) {
				File.Delete(filePath);
			}
		}
	}
}
