using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using DRASANEX.Domain;
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.Data
{
    public class NodeUtilRepository : INodeUtil
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NodeUtilRepository()
        { }

        /// <summary>
        /// Output from the NodeUtil that needs to be examinde.
        /// </summary>
        private string matchThisLine = "Display device (L)ist";

        /// <summary>
        /// The directory for the data output.
        /// </summary>
        private string directoryWhereOutIsLocated = "Output";

        /// <summary>
        /// Input script file for antoher run.
        /// </summary>
        private string directoryWhereInputIsLocated = "Script";

        /// <summary>
        /// Where the NodeUtil is running.
        /// </summary>
        private string directoryWhereRunProcess = @"C:\EasyAutomation\NodeUtil";

        /// <summary>
        /// Where is the process file.
        /// </summary>
        private string batchFileName = "NodeUtil_Find_Existing_Devices.txt";

        /// <summary>
        /// Where is the result.
        /// </summary>
        private string fileNameDeviceList = "ExistingDevices.log";

        /// <summary>
        /// Used to ensure the directory still exist.
        /// </summary>
        /// <exception cref="DirectoryNotFoundException"></exception>
        private void checkProcessPath()
        {
            if (Directory.Exists(directoryWhereRunProcess) == false)
                throw new DirectoryNotFoundException(directoryWhereRunProcess);
        }

        /// <summary>
        /// Given the result in the file log.
        /// </summary>
        /// <param name="justDirectory"></param>
        private string checkOutputPath(bool justDirectory)
        {
            string outputPath = Path.Combine(directoryWhereRunProcess, directoryWhereOutIsLocated);
            if (Directory.Exists(outputPath) == false)
                throw new DirectoryNotFoundException(outputPath);

            string file = Path.Combine(outputPath, fileNameDeviceList);
            if (!justDirectory && !File.Exists(file))
                throw new FileNotFoundException(file);

            return file;
        }

        /// <summary>
        /// Is the input file correct.
        /// </summary>
        /// <returns></returns>
        private string checkNodeUtilProcessFile()
        {
            string inputPath = Path.Combine(directoryWhereRunProcess, directoryWhereInputIsLocated);
            if (Directory.Exists(inputPath) == false)
                throw new DirectoryNotFoundException(inputPath);

            string file = Path.Combine(inputPath, batchFileName);
            if (File.Exists(file) == false)
                throw new FileNotFoundException(file);

            return file;
        }


        /// <summary>
        /// Parse the log file for the list of existing
        /// devices.
        /// </summary>
        /// <returns></returns>
        public List<DBTableNodeUtilDevice> BuildExistingDeviceList()
        {
            var result = new List<DBTableNodeUtilDevice>();

            checkProcessPath();
            using (System.IO.StreamReader outputData = new System.IO.StreamReader(checkOutputPath(false)))
            {
                string dataLine;
                bool foundListHeader = false;
                while ((dataLine = outputData.ReadLine()) != null)
                {
                    if (foundListHeader)
                    {
                        //Stop at E(E)xit pattern...
                        if (dataLine.IndexOf(@"E(E)xit", StringComparison.OrdinalIgnoreCase) > -1)
                            break;

                        var node = parseLine(dataLine);
                        if (node != null)
                            result.Add(node);
                    }
                    else
                    {
                        foundListHeader = dataLine.StartsWith(matchThisLine,
                                            StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Break each line into the devices...
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private DBTableNodeUtilDevice parseLine(string line)
        {
            if (string.IsNullOrWhiteSpace(line))
                return null;

            // 0             1       2    3    4    5    6    7    8    
            //  Index      Neuron ID    T    M  Clas/Subc State Version
            //1  04e6cdf86001cc7e   Q9    0  02  00  00  01  05
            string index = string.Empty;
            string neuronId = string.Empty;
            string programId = string.Empty;

            if (line.Length > 3)
                index = line.Substring(0, 4).Trim();
            if (line.Length > 17)
                neuronId = line.Substring(4, 14).Trim();
            if (line.Length > 35)
                programId = line.Substring(18, 18).Trim();

            if (programId.Length != 16)
                return null;

            var result = new DBTableNodeUtilDevice();
            if (index.Length > 0)
            {
                int i = 0;
                Int32.TryParse(index, out i);
                result.Index = i;
            }
            result.NeuronId = neuronId;
            result.ProgramId = programId;
            return result;
        }

        /// <summary>
        /// Run the process....
        /// </summary>
        public void RunNodeUtil()
        {
            string nodeUtilBatchFile = checkNodeUtilProcessFile();
            string nodeUtilOutputFile = checkOutputPath(true);

            var startInfo = new ProcessStartInfo();
            startInfo.CreateNoWindow = false;
            startInfo.UseShellExecute = false;
            startInfo.FileName = Path.Combine(directoryWhereRunProcess, "NodeUtil.exe");
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            startInfo.Arguments = $"-s -I{nodeUtilBatchFile} -O{nodeUtilOutputFile}";

            using (Process exeProcess = Process.Start(startInfo))
            {
                exeProcess.WaitForExit();
            }
        }

        /// <summary>
        /// Clean the output path of old file....
        /// </summary>
        public void CleanDirectory()
        {
            var directory = new System.IO.DirectoryInfo(
                System.IO.Path.Combine(directoryWhereRunProcess,
                                        directoryWhereOutIsLocated));
            foreach (var file in directory.GetFiles())
            {
                file.Delete();
            }
        }


    }
}
