using System;
using System.IO;
using System.Text.RegularExpressions;
using Melmedex.Utilities;

namespace CADConfigurationUtility
{
    //------------------------------------------------------------------------
    public partial class CadEnvironment
    {
        //------------------------------------------------------------------------
        public string getExistingEnvironmentVariableValueFromLinuxScript(string environmentVariableName, string filePath, StreamWriter errorLogWriter)
        {
            errorLogWriter.WriteLine("getExistingEnvironmentVariableValueFromLinuxScript");
            try
            {
                StreamReader fileReader = null;
                // If the file cannot be opened, the reader stays null and ReadToEnd throws, so the
                // outer catch returns null after the exception has been logged.
                try
                {
                    errorLogWriter.WriteLine("creating stream reader");
                    fileReader = new System.IO.StreamReader(filePath);
                }
                catch (Exception ex)
                {
                    errorLogWriter.WriteLine("Exception {0}", ex.ToString());
                }

                // Read the entire file
                String content = fileReader.ReadToEnd();
                errorLogWriter.WriteLine("read to end");

                // Close StreamReader
                fileReader.Close();
                errorLogWriter.WriteLine("closed");

                // The first line that assigns the name is used; a comment or a longer variable
                // name does not count. If there is none, the index is -1 and indexing throws,
                // which the outer catch turns into null.
                Match assignment = Regex.Match(content, "(?m)^\\s*" + Regex.Escape(environmentVariableName) + "=");
                int index = assignment.Success ? assignment.Index : -1;
                while (content[index++] != '=') ;

                int valueEnd = index;

                // The value ends at the next occurrence of export
                bool exportTriggered = false;
                while (!exportTriggered)
                {
                    // Scans forward from just after '=' to the first "export" anywhere after it,
                    // so the value runs up to the next export statement, not the end of the line.
                    if ((content[valueEnd] == 'e') && (content[valueEnd + 1] == 'x') && (content[valueEnd + 2] == 'p') && (content[valueEnd + 3] == 'o') && (content[valueEnd + 4] == 'r') && (content[valueEnd + 5] == 't'))
                        exportTriggered = true;
                    else
                        valueEnd++;
                }

                // move back to last white space
                valueEnd--;

                // The length excludes the character just before "export". For example, with '='
                // followed by "abc\nexport", the value is "abc" and the newline is dropped.
                string returnEnvVarValue = content.Substring(index, valueEnd - index);

                errorLogWriter.WriteLine("done");
                return returnEnvVarValue;
            }
            catch
            {
                // Any failure, including a missing '=' or "export" that runs past the end of the
                // content, yields null rather than an exception.
                return null;
            }
        }

        //------------------------------------------------------------------------
        private string detectProeInstallPoint(string peStartCmd, ProEConfig peConfig, ref bool bUsedPreviousReleaseStartCmd)
        {
            if(String.IsNullOrEmpty(peStartCmd))
            {
                // With no start command, the most recent earlier release's command is used, and
                // the install point is taken two folders up from it. For example,
                // C:\ptc\proe\bin\proe.bat gives C:\ptc\proe.
                peStartCmd = detectProeStartCommand(null, peConfig, true);
                if(!String.IsNullOrEmpty(peStartCmd))
                {
                    string installPoint = peStartCmd.Remove(peStartCmd.LastIndexOf('\\'));
                    installPoint = installPoint.Remove(installPoint.LastIndexOf('\\'));
                    peStartCmd = installPoint;
                }

                // This is set even when no earlier command was found and the returned value is
                // null or empty.
                bUsedPreviousReleaseStartCmd = true;
                return peStartCmd;
            }

            // If the start command points to a valid PE installation point use that	
            String peInstallPoint = null;
            // The folder holding the start command counts only if it contains parametric.exe or
            // proe.exe and is named bin. Its parent is then the install point.
            String peRegPath = peStartCmd.Remove(peStartCmd.LastIndexOf('\\'));
            string lastFolder = peRegPath.Substring(peRegPath.LastIndexOf('\\'));
            if (File.Exists(peRegPath + "\\parametric.exe") || File.Exists(peRegPath + "\\proe.exe"))
            {
                if (lastFolder == "\\bin")
                    peInstallPoint = peRegPath.Remove(peRegPath.LastIndexOf('\\'));
            }

            if (!string.IsNullOrEmpty(peInstallPoint) && Directory.Exists(peInstallPoint))
                return peInstallPoint;

            //	No previous valid start command, let's hunt for pro/engineer executable
            string envVarMainPath = Environment.GetEnvironmentVariable("PATH");
            char[] charsToTrim = { ';' };
            // PATH entries are split on ';'. Each Windows entry that holds proe.exe is treated as
            // a bin folder, whose parent is the candidate.
            string[] ppaths = envVarMainPath.Split(charsToTrim);
            foreach (var ppath in ppaths)
            {
                if (!_bIsUNIX)
                {
                    if (File.Exists(ppath + @"\proe.exe"))
                    {
                        peInstallPoint = ppath.Substring(0, ppath.LastIndexOf('\\'));
                        if (peStartCmd == null)
                            return peInstallPoint;

                        // A candidate is returned early only if the given start command contains
                        // it. Otherwise the last matching candidate, or null, is returned after
                        // the loop.
                        if (peStartCmd.Contains(peInstallPoint))
                            return peInstallPoint;
                    }
                }
            }

            return peInstallPoint;
        }
        //------------------------------------------------------------------------
        private string getPreviousStartCommand(ProEConfig peConfig)
        {
            // The variables are checked from newest to oldest release, and only the first one that
            // is set is examined.
            String[] previousStartCmdVariables = { "PROE_START_CMD172", "PROE_START_CMD171", "PROE_START_CMD170", "PROE_START_CMD162", "PROE_START_CMD161", "PROE_START_CMD160", "PROE_START_CMD151", "PROE_START_CMD150" };
            foreach (String previousStartCmdVariable in previousStartCmdVariables)
            {
                string previousStartCmd = Environment.GetEnvironmentVariable(previousStartCmdVariable);
                if (!String.IsNullOrEmpty(previousStartCmd))    //  Found something
                {
                    // Full path points to the start command, the install path is two levels up
                    string previousPeInstallPath = previousStartCmd.Remove(previousStartCmd.LastIndexOf('\\'));
                    previousPeInstallPath = previousPeInstallPath.Remove(previousPeInstallPath.LastIndexOf('\\'));

                    // Set the version parameters of proeConfig to automatically detect the version of PE defined by the start command
                    string currentInstallPath = peConfig.PEInstallPointLocation;
                    // The config's install location is swapped temporarily so detectPEVersion
                    // reads the earlier release, then restored so the caller's config is left
                    // unchanged.
                    peConfig.PEInstallPointLocation = previousPeInstallPath;
                    peConfig.detectPEVersion(false);
                    Double previousPeInstallPathVersion = peConfig.getPEVersion();
                    peConfig.PEInstallPointLocation = currentInstallPath;
                    // A version below 2.0 stops the search entirely. Older variables are not
                    // tried.
                    if (previousPeInstallPathVersion < 2.0)
                        return null;                      // Unsupported version, meaning no previous start command

                    // Past this point we have found a valid start command
                    return previousStartCmd;
                }
            }

            return null;
        }
        //------------------------------------------------------------------------
        private string detectProeStartCommand(string proeInstallLocation, ProEConfig peConfig, bool bUseMostRecentStartCmd)
        {
            //	First, try and see if we can find the previous version's startup command
            if (proeInstallLocation == null || bUseMostRecentStartCmd)
            {
                string previousPeStartCommand = getPreviousStartCommand(peConfig);
                if (!String.IsNullOrEmpty(previousPeStartCommand))
                    return previousPeStartCommand;
            }

            string startCommand = "";

            DirectoryInfo binFolder = new DirectoryInfo(proeInstallLocation + @"\bin");
            // Without an install location there is no bin folder to search, and the empty
            // command is returned.
            FileInfo[] psffileinfo = binFolder.Exists ? binFolder.GetFiles("*.psf") : new FileInfo[0];
            foreach (FileInfo fileInfo in psffileinfo)
            {
                using (StreamReader psffileReader = fileInfo.OpenText())
                {
                    var fileContents = psffileReader.ReadToEnd();
                    // Only .psf files naming one of these products are considered. The matching
                    // .bat with the same base name in bin is the start command.
                    if (!fileContents.Contains("Creo Parametric") && !fileContents.Contains("Pro/ENGINEER") && !fileContents.Contains("Creo Elements/Direct"))
                        continue;
                }

                startCommand = binFolder + @"\" + fileInfo.Name.Substring(0, fileInfo.Name.LastIndexOf('.')) + ".bat";
                if (File.Exists(startCommand))
                    return startCommand;
            }

            // If no .bat exists, this holds the last candidate path built, or an empty string if
            // no .psf file matched.
            return startCommand;
        }
    }
}
