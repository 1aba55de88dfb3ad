/*
 * Stores one object of type T as JSON text in a single file, using JavaScriptSerializer. Callers
 * set the directory and file name first and then call Save, Load or Delete. The instance can be
 * repointed between calls, so each call acts on whatever was set last.
 */
using System.IO;

namespace DRASANEX.Data.Mock.Factories
{
    using System.Web.Script.Serialization;
    using DRASANEX.CrossCutter.Helper;

    public class DataAccessFactory<T> where T : new()
    {
        public string DirectoryLocation { get; private set; }
        public string FileName { get; private set; }

        public void ChangeDirectoryLocation(string value)
        {
            this.DirectoryLocation = value;
        }

        public void ChangeFileName(string value)
        {
            this.FileName = FormatingHelper.CheckIfFileNameHasJsonExtension(value);
        }

        /// <summary>
        /// With no directory set, the bare file name is returned and resolves against the current
        /// directory; a directory of "Data" and a name of "x.jsn" give "Data\x.jsn".
        /// </summary>
        public string FileFullPath()
        {
            var fileFullPath = this.FileName;
            if (!string.IsNullOrWhiteSpace(this.DirectoryLocation))
            {
                fileFullPath = Path.Combine(this.DirectoryLocation, this.FileName);
            }
            return fileFullPath;
        }

        /// <summary>
        /// Throws FileNotFoundException before writing anything when no file name is set, creates
        /// the directory if needed, and overwrites any existing file.
        /// </summary>
        public void Save(T item)
        {
            HasFileName();
            CheckCreatePath();
            File.WriteAllText(this.FileFullPath(), new JavaScriptSerializer().Serialize(item));
        }

        /// <summary>
        /// A missing file yields a default-constructed T rather than an error, which is why T needs
        /// a parameterless constructor.
        /// </summary>
        public T Load()
        {
            this.HasFileName();
            this.CheckCreatePath();
            var item = new T();
            if (File.Exists(this.FileFullPath()))
            {
                item = new JavaScriptSerializer().Deserialize<T>(File.ReadAllText(this.FileFullPath()));
            }
            return item;
        }

        /// <summary>
        /// Throws when FileName is null, empty or whitespace; it does not check that the file
        /// exists.
        /// </summary>
        public void HasFileName()
        {
            if (string.IsNullOrWhiteSpace(this.FileName))
            {
                if (string.IsNullOrWhiteSpace(this.FileName))
                {
                    throw new FileNotFoundException("File name was not supplied and is a required item.");
                }

                throw new FileNotFoundException(this.FileName);
            }
        }

        public void CheckCreatePath()
        {
            if (string.IsNullOrWhiteSpace(this.DirectoryLocation))
            {
                return;
            }
            if (!Directory.Exists(this.DirectoryLocation))
            {
                Directory.CreateDirectory(this.DirectoryLocation);
            }
        }

        /// <summary>
        /// A missing file is skipped without error, so repeated calls do no harm.
        /// </summary>
        public void Delete()
        {
            var filePath = this.FileFullPath();
            if(File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
    }
}
