using System;
using System.IO;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;
using System.Diagnostics;
using System.Threading.Tasks;

    namespace CADConfigurationUtility {
    internal class NXConfig : CADConfig
    {
        private double _nxVersion;
        private string _ugiiCustomDirectoryFile;
        private string _ugInspecVersion;

        private bool _bIsUNIX;
        private bool _bIsAdmin;
        private bool _bIsAdminInstall;
        private bool _bConfigForOnlyAdminUser;
        private bool _bIsNetworkInstall;

        private InstalledConfiguredPackages _packageConfigState;

      public NXConfig(bool bIsUNIX, bool bIsAdmin, bool bIsAdminInstall, string customDirsFile, bool bConfigForOnlyAdminUser, bool bIsNetworkInstall, ref InstalledConfiguredPackages packageConfigState)
      {
        _bIsUNIX = bIsUNIX;
        _ugiiCustomDirectoryFile = customDirsFile;
        _bIsAdmin = bIsAdmin;
        _bIsAdminInstall = bIsAdminInstall;
        _bConfigForOnlyAdminUser = bConfigForOnlyAdminUser;
        _bIsNetworkInstall = bIsNetworkInstall;
        _packageConfigState = packageConfigState;
      }

      private bool updateUgiiCustomDirectoryEnvironmentVariable(bool _bIsUNIX, bool bIsAdminInstall, bool bIsAdminUser, ref string configurationResultsStr)
      {
        MessageLogger.WriteMessageLineToLog("UGII_CUSTOM_DIRECTORY_FILE for Machine: "+System.Environment.GetEnvironmentVariable("UGII_CUSTOM_DIRECTORY_FILE", EnvironmentVariableTarget.Machine));
        MessageLogger.WriteMessageLineToLog("UGII_CUSTOM_DIRECTORY_FILE for User: "+System.Environment.GetEnvironmentVariable("UGII_CUSTOM_DIRECTORY_FILE", EnvironmentVariableTarget.User));
        MessageLogger.WriteMessageLineToLog("UGII_CUSTOM_DIRECTORY_FILE for Process: "+System.Environment.GetEnvironmentVariable("UGII_CUSTOM_DIRECTORY_FILE", EnvironmentVariableTarget.Process));
        bool success = false;

        EnvironmentVariableTarget targetScope;
        // Machine scope is used only for an admin install run by an admin that is not limited to
        // the admin user. Every other case writes the user-level variable.
        if (bIsAdminInstall && (bIsAdminUser!=false) && !_bConfigForOnlyAdminUser)
          targetScope = EnvironmentVariableTarget.Machine;
        else
          targetScope = EnvironmentVariableTarget.User;

        // Only the chosen scope is compared, so a value set in the other persistent scope is
        // ignored here.
        string ugiiCustomDirHardCoded = System.Environment.GetEnvironmentVariable("UGII_CUSTOM_DIRECTORY_FILE", targetScope);

        // A path passed to the constructor wins over anything in the environment. It is written
        // whenever it differs from the scoped value.
        if ((_ugiiCustomDirectoryFile != null) && (_ugiiCustomDirectoryFile.Length > 0))
        {          
          if (String.Equals(_ugiiCustomDirectoryFile, ugiiCustomDirHardCoded))  
          {
            MessageLogger.WriteMessageLineToLog("UGII_CUSTOM_DIRECTORY_FILE already set to "+_ugiiCustomDirectoryFile+", since matching no update performed ");
            success=true;
          }
          else
          {
            // Setting Machine or User scope persists the value but does not change this process's
            // environment. Later code in this class uses _ugiiCustomDirectoryFile rather than
            // rereading the variable.
            System.Environment.SetEnvironmentVariable("UGII_CUSTOM_DIRECTORY_FILE", _ugiiCustomDirectoryFile,targetScope);
            MessageLogger.WriteMessageLineToLog("UGII_CUSTOM_DIRECTORY_FILE updated to new value (Scope = "+targetScope.ToString()+"):  "+_ugiiCustomDirectoryFile);
            success=true;
          }          
        }
        else
        {
          // set ugii custom directory file...
                        try
                        {
                            // With no value given, the order is the scoped variable, then the
                            // process variable, then a file under APPDATA.
                            // _ugiiCustomDirectoryFile is always assigned on these paths so
                            // updateCustomDirsFile has a file to work with.
                            if ((ugiiCustomDirHardCoded == null) || (ugiiCustomDirHardCoded.Length <= 0))
                {
                                string ugiiCustomDirTemp = System.Environment.GetEnvironmentVariable("UGII_CUSTOM_DIRECTORY_FILE", System.EnvironmentVariableTarget.Process);
                                // if the above is NULL, fall back to the default location under APPDATA
                                if ((ugiiCustomDirTemp == null )||  (ugiiCustomDirTemp.Length <=0))
                    {
                        // APPDATA is a Windows variable and the separators are backslashes. On
                        // other platforms this yields a path that is not usable.
                        ugiiCustomDirTemp = System.Environment.GetEnvironmentVariable("APPDATA") + "\\Melmedex\\" + ReleaseValues.GetReleaseNumberV() + "\\Unigraphics\\custom_dirs.dat";
                    }                                    
                    _ugiiCustomDirectoryFile = ugiiCustomDirTemp;   // priority to what the non-melmedex variable is set to

                                MessageLogger.WriteMessageLineToLog("No specified UGII_CUSTOM_DIRECTORY_FILE for "+targetScope.ToString()+" setting...");               
                    System.Environment.SetEnvironmentVariable("UGII_CUSTOM_DIRECTORY_FILE", ugiiCustomDirTemp,targetScope);
                    success=true;
                }
                else
                {
                                MessageLogger.WriteMessageLineToLog("Using UGII_CUSTOM_DIRECTORY_FILE for "+targetScope.ToString());
                                // need to reset it...                   
                    _ugiiCustomDirectoryFile = ugiiCustomDirHardCoded;
                    System.Environment.SetEnvironmentVariable("UGII_CUSTOM_DIRECTORY_FILE",_ugiiCustomDirectoryFile,targetScope);                    
                    success=true;
                }
            }
            catch (System.Exception e)
            {
                                MessageLogger.WriteMessageLineToLog(e.ToString());
                                success=false;
            }
        }

        return success;
      }
     
      // This should return false if a failure happens and we need to exit completely, else just continue.......
      public bool updateCustomDirsFile(bool _bIsUNIX, bool bIsAdminInstall, bool bIsAdminUser, ref string configurationResultsStr)
      {
        try
        {
          // The result is ignored. What matters is that _ugiiCustomDirectoryFile has been filled
          // before it is used below.
          updateUgiiCustomDirectoryEnvironmentVariable(_bIsUNIX, bIsAdminInstall, bIsAdminUser, ref configurationResultsStr);                   
        }
        catch (System.Exception e)
        {
                    MessageLogger.WriteMessageLineToLog("Exception trying to write UGII_CUSTOM_DIRECTORY_FILE: " + e.ToString());
        }

        // create the directory specified if it does not exist....
        string ugiiCustomDirTrimmed = _ugiiCustomDirectoryFile;  // copy
        // The directory is found by splitting at the last backslash or slash. The path must
        // contain one, or Substring receives -1 and throws.
        int lastDirIndex = ugiiCustomDirTrimmed.LastIndexOfAny(new char[] { '\\', '/' });
        string ugiiPath_Only = ugiiCustomDirTrimmed.Substring(0,lastDirIndex);

        // CreateDirectory also creates any missing parent folders.
        if (!Directory.Exists (ugiiPath_Only))
        {
                    MessageLogger.WriteMessageLineToLog("Directory doesn't exist, creating.....");                    
          // now create directories to match what we are going to add to custom_dirs.dat
          try
          {           
            DirectoryInfo dirInfo = System.IO.Directory.CreateDirectory(ugiiPath_Only);

            if (!dirInfo.Exists)
                        {
                            MessageLogger.WriteMessageLineToLog (this.getLocalizedString ("NX_CUSTOM_DIR_FAILURE") + " , " + ugiiPath_Only);
            }
          }
          catch
          {
                        MessageLogger.WriteMessageLineToLog("************"+this.getLocalizedString("NX_CUSTOM_DIR_FAILURE")+", "+ugiiPath_Only);
          }           
        }
        else
        {

          MessageLogger.WriteMessageLineToLog("");
                    MessageLogger.WriteMessageLineToLog("ugiiCustomDirTrimmed is " + ugiiPath_Only);
          // This is the same existence check as above, repeated inside the else branch, where the
          // directory was already found to exist.
          if (!Directory.Exists(ugiiPath_Only))
          {
                        MessageLogger.WriteMessageLineToLog("Directory doesn't exist, creating.....");
                                      
            try
            {
              DirectoryInfo dirInfo = System.IO.Directory.CreateDirectory(ugiiPath_Only);
               if (!dirInfo.Exists)
                            {
                                MessageLogger.WriteMessageLineToLog(this.getLocalizedString("NX_CUSTOM_DIR_FAILURE")+" , "+ugiiPath_Only);
              }
            }
            catch 
            {
                            // tell the user that we cannot find their custom_dirs.dat file...          
                            MessageLogger.WriteMessageLineToLog("******"+this.getLocalizedString("NX_CUSTOM_DIR_FAILURE")+", "+ugiiPath_Only);
            }  
          }
          else
          {
                        MessageLogger.WriteMessageLineToLog("Directory exist, not creating.....");
          }
        }

        // rework of logic to create/append
        string ugiiWithPath = _ugiiCustomDirectoryFile;

        // The entry written to custom_dirs.dat is an absolute path built from the install root,
        // the CADIntegration folder for the NX family, and the system directory name.
        string prefixPath = ReleaseValues.GetAWPRoot();
        FileInfo customDirsFile = new FileInfo(ugiiWithPath);
        if (customDirsFile.Exists)
        {
            MessageLogger.WriteMessageLineToLog("File "+ugiiWithPath+" already exists");
            
          // The whole file is read so a plain substring test can detect an existing entry. A
          // longer line that contains the entry also counts as present.
          StreamReader sr = new System.IO.StreamReader(ugiiWithPath);

          string configFileContents = sr.ReadToEnd();
          sr.Close();
          string searchString;
          
          if (!_bIsUNIX)
          {
            if (this._nxVersion >= 11.0)
              searchString = prefixPath + "\\aisol\\CADIntegration\\UnigraphicsNX11\\" + ReleaseValues.GetSystemDir();
            else
              searchString = prefixPath + "\\aisol\\CADIntegration\\UnigraphicsNX\\" + ReleaseValues.GetSystemDir();
          }
          else
          {
            if (this._nxVersion >= 11.0)
              searchString = prefixPath + "/aisol/CADIntegration/UnigraphicsNX11/" + ReleaseValues.GetSystemDir();
            else
              searchString = prefixPath + "/aisol/CADIntegration/UnigraphicsNX/" + ReleaseValues.GetSystemDir();          
          }

          // This check keeps the file from getting duplicate entries when configure runs more than
          // once.
          if (configFileContents.Contains(searchString))
          {
                        MessageLogger.WriteMessageLineToLog("File already contains NX entry, will not be modified");
          }
          else
          {
                        MessageLogger.WriteMessageLineToLog("Entry " + searchString + " does not exist, adding ....");
            // The true argument opens the file in append mode, so existing user entries are kept
            // and the new entry goes at the end.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(ugiiWithPath, true))
            {
              if ((this._nxVersion >= 9.0) && (this._nxVersion < 11))
              {
                if (!_bIsUNIX)
                  sw.WriteLine(prefixPath + "\\aisol\\CADIntegration\\UnigraphicsNX\\" + ReleaseValues.GetSystemDir());               
                else
                  sw.WriteLine(prefixPath + "/aisol/CADIntegration/UnigraphicsNX/" + ReleaseValues.GetSystemDir());

                // A blank line follows each entry written.
                sw.WriteLine("");
                                MessageLogger.WriteMessageLineToLog("adding NX9/NX10 entry");
              }
              else if (this._nxVersion >= 11)
              {
                if (!_bIsUNIX)
                  sw.WriteLine(prefixPath + "\\aisol\\CADIntegration\\UnigraphicsNX11\\" + ReleaseValues.GetSystemDir());
                else
                  sw.WriteLine(prefixPath + "/aisol/CADIntegration/UnigraphicsNX11/" + ReleaseValues.GetSystemDir());

                sw.WriteLine("");
                                MessageLogger.WriteMessageLineToLog("adding NX11+ entry");
              }
              else
              {
                                MessageLogger.WriteMessageLineToLog("Invalid NX Version, detected version was " + this._nxVersion + ", supported versions are 9 through NX 11");                                
                // Returning from inside using still disposes the writer. An unsupported version
                // leaves an existing file untouched, or a newly created file empty.
                return false;
              }
            }
          }                       
        }
        else
        {
                    MessageLogger.WriteMessageLineToLog("File " + ugiiWithPath + " does not exist, creating ....");
          // This overload creates the file, or truncates it if it appeared since the check above.
          using (System.IO.StreamWriter sw = new System.IO.StreamWriter(ugiiWithPath))
          {
                        if ((this._nxVersion >= 9.0) && (this._nxVersion < 11))
            {
              if (!_bIsUNIX)
                sw.WriteLine(prefixPath + "\\aisol\\CADIntegration\\UnigraphicsNX\\" + ReleaseValues.GetSystemDir());
              else
                sw.WriteLine(prefixPath + "/aisol/CADIntegration/UnigraphicsNX/" + ReleaseValues.GetSystemDir());

              sw.WriteLine("");
                            MessageLogger.WriteMessageLineToLog("adding NX9/NX10 entry");
            }
            else if (this._nxVersion >= 11)
            {
              if (!_bIsUNIX)
                sw.WriteLine(prefixPath + "\\aisol\\CADIntegration\\UnigraphicsNX11\\" + ReleaseValues.GetSystemDir());
              else
                sw.WriteLine(prefixPath + "/aisol/CADIntegration/UnigraphicsNX11/" + ReleaseValues.GetSystemDir());

              sw.WriteLine("");
                            MessageLogger.WriteMessageLineToLog("adding NX11+ entry");
            }
            else
            {
                            MessageLogger.WriteMessageLineToLog("Invalid NX Version, detected version was " + this._nxVersion + ", supported versions are 9 through NX 11");                  
              // The file has already been created by this point, so an unsupported version leaves
              // an empty custom_dirs.dat behind.
              return false;
            }
          }              
        }
        return true;
      }

    private string collectUgInspectWindowsOutput(string UGInstallationPath, bool _bIsUNIX, bool _bDebug)
    {        
        if (_bIsUNIX)
            return null;

        string ugInspectPath = UGInstallationPath + "\\UGII\\ug_inspect.exe";
        if (!File.Exists(ugInspectPath))       
          return null;

        Process cmd = new Process();

        cmd.StartInfo.FileName = ugInspectPath;

        cmd.StartInfo.RedirectStandardInput = true;
        cmd.StartInfo.RedirectStandardOutput = true;
        cmd.StartInfo.CreateNoWindow = true;
        cmd.StartInfo.UseShellExecute = false;
        Task<string> output;
        try
        {
            cmd.Start();
            // Standard output is read while the process runs, so a full pipe cannot stall it.
            output = cmd.StandardOutput.ReadToEndAsync();
            // The timeout is in milliseconds for WaitForExit.
            int maxWaitTime = 30000; // 30 seconds
            // if NetworkInstall: 30 * 10 30 = 300 seconds ~ 5 minutes (on windows)
            if (_bIsNetworkInstall)
                maxWaitTime *= 10;
            // The wait is 30 s, or 300 s for network installs.
            if (!cmd.WaitForExit(maxWaitTime))
            {
                // On timeout the method gives up and reports no output. Version detection then
                // returns false.
                cmd.Close(); // this may not be needed...
                MessageLogger.WriteMessageLineToLog("UG Insepect Timeout Exceeded");
                return null;
            }
        }
        catch (System.Exception e)
        {
            MessageLogger.WriteMessageLineToLog("***********   UG Inspect Execution Exception:   " + e.ToString());
            return null;
        }

        // Stdin is redirected and closed only after exit, so ug_inspect gets no input while it
        // runs.
        cmd.StandardInput.Flush();
        cmd.StandardInput.Close();
        if (cmd.ExitCode != 0)
          MessageLogger.WriteMessageLineToLog("UG Inspect ExitCode code " + cmd.ExitCode);
        return output.Result;
    }

    private string collectUgInspectUnixOutput(string UGInstallationPath, bool _bIsUNIX, bool _bDebug)
    {
        // if windows, then return null
        if (!_bIsUNIX)      
            return null;      


      // do NOT use UGII_UGMANAGER_BASE_DIR, it is not set in 17.2 by the melmedex_inc dirs for to use the ug install prodedures
      String ugInspectPath = UGInstallationPath + "/ugii/ug_inspect";

      bool ugInspectExists=false;
      if (_bDebug)
                MessageLogger.WriteMessageLineToLog("ugInspectPath: " + ugInspectPath);

      if (File.Exists(ugInspectPath))
        ugInspectExists=true;

      if (_bDebug)
                MessageLogger.WriteMessageLineToLog("ugInspectExists: " + ugInspectExists);
      if (!ugInspectExists)
        return null;

           
      // redirect the std out and error for the ug plugin ojbect settings...?
      Process cmd = new Process();

      // set it in this app.
      // this is done in things that run cadint in NX and SW on RH6/RH5
      Environment.SetEnvironmentVariable("UGII_BASE_DIR", UGInstallationPath);
      // UGII_BASE_DIR/ugii and UGII_BASE_DIR/uglibs are put ahead of the existing LD_LIBRARY_PATH.
      // This is done in this process, so the ug_inspect child inherits it. Repeated calls prepend
      // again.
      string ldEnv=Environment.GetEnvironmentVariable("UGII_BASE_DIR")+"/ugii:"+Environment.GetEnvironmentVariable("UGII_BASE_DIR")+"/uglibs:"+Environment.GetEnvironmentVariable("LD_LIBRARY_PATH");
      Environment.SetEnvironmentVariable("LD_LIBRARY_PATH",ldEnv);
            MessageLogger.WriteMessageLineToLog("EnvVar UGII_BASE_DIR: " + Environment.GetEnvironmentVariable("UGII_BASE_DIR"));

      cmd.StartInfo.FileName = UGInstallationPath + "/ugii/ug_inspect";
            MessageLogger.WriteMessageLineToLog("cmd.StartInfo.FileName is " + cmd.StartInfo.FileName);
      cmd.StartInfo.RedirectStandardInput = true;
      cmd.StartInfo.RedirectStandardOutput = true;
      cmd.StartInfo.CreateNoWindow = true;
      cmd.StartInfo.UseShellExecute = false;
      // Unlike the Windows path, Start is not wrapped in a try, so a launch failure propagates to
      // the caller.
      cmd.Start();
      // Standard output is read while ug_inspect runs, so a full pipe cannot stall it.
      Task<string> output = cmd.StandardOutput.ReadToEndAsync();
      int maxWaitTime=30000; // 30 seconds

      // note ugii process should still be running..
      // network installs need a longer wait
      if (_bIsNetworkInstall)
      maxWaitTime *= 4; // 30 * 4 = 2 mins    ~~ on Linux
      if (!cmd.WaitForExit(maxWaitTime))
      {
        // this could be an error of some sort, maybe the loader we are testing for is not appropriate....
        MessageLogger.WriteMessageLineToLog("ug_inspect timeout -- exceeded 30 second limit");
        cmd.Kill();
        cmd.Close();
        return null;
      }

      cmd.StandardInput.Flush();
      cmd.StandardInput.Close();
      if (cmd.ExitCode != 0)
                MessageLogger.WriteMessageLineToLog("ug_inspect exit code " + cmd.ExitCode);

      string line=output.Result;
      cmd.Close();

      return line;      
    }

    // asign version values based on ug inspect output
    private bool assignVersionVariablesWindows(string ugInfoStr, bool _bDebug)
    {        
        try
        {
            // this should have the NX version in it, detect if < NX 9            
            int versionKeyWordIndex = ugInfoStr.LastIndexOf("version");
            int versionEndIndex = versionKeyWordIndex - 2; // account for the space before version as well as the escape \n
            int versionStringIndex = versionEndIndex;
            // This walks left until it finds a space. If "version" is missing, the index starts at
            // -3 and indexing throws, so control goes to the fallback in the catch.
            while (ugInfoStr[versionStringIndex] != ' ') // get the rest of the string
                versionStringIndex--;
            versionStringIndex += 1; // now your pointing at one char prior to the %, need to get to the % and not include the <space>
            versionEndIndex += 1; // the character you want to include in the string....
            string updatedVersion = ugInfoStr.Substring(versionStringIndex, versionEndIndex - versionStringIndex);

            _nxVersion = Convert.ToDouble(updatedVersion, System.Globalization.CultureInfo.InvariantCulture);
            
            MessageLogger.WriteMessageLineToLog("NX Version: " + this._nxVersion);

            
            // These ranges must match the ones used for paths in updateCustomDirsFile, getDllName
            // and getDllNameRelative: 9 up to but not including 11 uses the UnigraphicsNX layout,
            // and 11 or above uses UnigraphicsNX11.
            if ((this._nxVersion >= 9.0) && (this._nxVersion < 11.0))
            {
                _ugInspecVersion = "NX 9 or 10";
            }
            else if (this._nxVersion >= 11.0)
            {
                _ugInspecVersion = "NX 11+";                
            }
            else if(this._nxVersion == 0.0)      
            {                    
                _ugInspecVersion = "Version Detection Failed";
                MessageLogger.WriteMessageLineToLog("***********   NX Version Detection Failed");
            }
            else
            {
                _ugInspecVersion = "Unsupported NX Version";
            }
                        
            // This returns true even for versions below 9 or detection failure. Callers must check
            // getUGVersion or the label, not only the return value.
            return true;
        }
        catch
        {
            // invoke fall back
            // on a windows seat we should always be returning a valid version number,or else we need to look
            // but, later verions could have ugi/info incorrectly so in that case, we'll have to come back around to setting it manually
            _nxVersion = 9.0;
            // The fallback still sets a usable version (9.0, 11.0 or -1) but returns false.
            // _nxVersion therefore stays meaningful after a false return. The "NX 9"/"NX 10" test
            // runs first, so text naming both families resolves to 9.0.
            if (ugInfoStr.Contains("NX 9") || ugInfoStr.Contains("NX 10"))    
            {
              _nxVersion = 9.0;
              _ugInspecVersion = "NX 9 or 10";
            }
            else if ( (ugInfoStr.Contains("NX 11")) 
               || (ugInfoStr.Contains("NX 11.5")) 
               || (ugInfoStr.Contains("NX 12")) 
               || (ugInfoStr.Contains("NX 12.5"))
               || (ugInfoStr.Contains("NX 13"))
               )
            {
              _nxVersion = 11.0;
              _ugInspecVersion = "11.0+";
            }
            else
            {
              // -1 falls below every supported range, so updateCustomDirsFile later returns false
              // for it.
              _nxVersion = -1;
              _ugInspecVersion = "Unsupported NX Version";
            }
          
            return false;
          }
        
    }

    private bool assignVersionVariablesUnix(string ugInfoStr, bool _bDebug)
    {        
        // the two methods seems to be the same...
        return assignVersionVariablesWindows(ugInfoStr, _bDebug);      
    }
          
    // moved code to look for NX ugInspectPath file from unconfigure and configure into one util to simplify things
    // also note, none of these combined wthe code from cadconfig_manager_impl.tcl are tested for unix...
    private bool detectUGVersionWindows(string UGInstallationPath, bool _bIsUNIX, bool _bDebug)
    {
        if (_bIsUNIX)
            return false;

        string ugInfoStr = this.collectUgInspectWindowsOutput(UGInstallationPath, _bIsUNIX, _bDebug);
      if ((ugInfoStr == null) || ugInfoStr.Length <= 0)
      {
        return false;
      }
      
      return assignVersionVariablesWindows(ugInfoStr, _bDebug);      
    }
    
    // moved code to look for NX ugInspectPath file from unconfigure and configure into one util to simplify things
    // also note, none of these combined wthe code from cadconfig_manager_impl.tcl are tested for unix...
    private bool detectUGVersionUnix(string UGInstallationPath, bool _bIsUNIX, bool _bDebug)
    {
        if (!_bIsUNIX)
            return false;

        string ugInfoStr = this.collectUgInspectUnixOutput(UGInstallationPath, _bIsUNIX, _bDebug);

        // should really never hit this as we return at the top if the platform in windows, but just do as intended
        if (string.IsNullOrEmpty(ugInfoStr))
            return false;
      
        return assignVersionVariablesUnix(ugInfoStr, _bDebug);
    }
    
    
    // abstract this base method in order to support the Linux stuff later outside of Configure/Unconfigure base methods
    // version detection is different cross-platform because NX internally has a different name for it
    // in Linux it is mislabled NX10s NX 9.x, in windows it is labeled correctly per ug_inspect -v (as NX 10.x)
    public bool detectUGVersion(String UGInstallationPath, bool _bIsUNIX, bool _bDebug)
    {
        if (_bIsUNIX)
        {
            return detectUGVersionUnix(UGInstallationPath, _bIsUNIX, _bDebug);
        }
        else
            return detectUGVersionWindows(UGInstallationPath, _bIsUNIX, _bDebug);
    }

    /// <summary>
    /// This returns 0 until detectUGVersion has run. Path-building methods in this class depend on
    /// that value.
    /// </summary>
    public double getUGVersion()
    {
      return _nxVersion;
    }

    // this is the detected version, but only if returns NX 9 or 10 for the linux version
    public string getUGInspectVersion()
    {
      return _ugInspecVersion;
    }

    // should be deprecated by getUGInsepectVersion for Unix/Linux, but works for Windows version, so these are same functions now
    public string getUGDetectedVersion()
    {
      return _ugInspecVersion;
    }
    
    // should be in the base but....
    public void update_UGSLicServer(string _UGSLicServer)
    {
      // only if the UGS_LICENSE_SERVER is NULL then set it....
      String ugsLic_privEnv=Environment.GetEnvironmentVariable("UGS_LICENSE_SERVER");
      // The variable is filled only when it is absent from this process's environment. It is then
      // set both for the process and persistently for the user.
      if (ugsLic_privEnv == null)
      {
        Environment.SetEnvironmentVariable("UGS_LICENSE_SERVER",_UGSLicServer);
        Environment.SetEnvironmentVariable("UGS_LICENSE_SERVER",_UGSLicServer,EnvironmentVariableTarget.User);
      }
    }

    /// <summary>
    /// The file path comes from the field, or else from the process environment variable. If both
    /// are missing, Length throws and the method returns false.
    /// </summary>
    public bool unconfigureWB(bool _bDebug)
    {
      MessageLogger.WriteMessageLineToLog("Unconfigure NX");

      try
      {
        String ugiiCustomDirTemp = this._ugiiCustomDirectoryFile;
        if (string.IsNullOrEmpty(ugiiCustomDirTemp))
        {
            ugiiCustomDirTemp = Environment.GetEnvironmentVariable("UGII_CUSTOM_DIRECTORY_FILE"); 
        }

        MessageLogger.WriteMessageLineToLog("custom dirs file path " + ugiiCustomDirTemp);
        if (ugiiCustomDirTemp.Length > 0)
        {
          FileInfo customDirsFile = new FileInfo(ugiiCustomDirTemp);
          if (customDirsFile.Exists)
          {
                        MessageLogger.WriteMessageLineToLog("config file exists");
            StreamReader sr = new System.IO.StreamReader(ugiiCustomDirTemp);

            string configFileContents = sr.ReadToEnd();
            sr.Close();
            string prefixPath = ReleaseValues.GetAWPRoot();
            string searchString;
            
            if (!_bIsUNIX)
            {
              // The Windows search string must match what updateCustomDirsFile wrote for the same
              // version, or nothing is removed.
              if ((this._nxVersion >= 9.0) && (this._nxVersion < 11.0))
                searchString = prefixPath + "\\aisol\\CADIntegration\\UnigraphicsNX\\" + ReleaseValues.GetSystemDir();
              else                
                searchString = prefixPath + "\\aisol\\CADIntegration\\UnigraphicsNX11\\" + ReleaseValues.GetSystemDir();
            }
            else if ((this._nxVersion >= 9.0) && (this._nxVersion < 11.0))
                            searchString = prefixPath + "/aisol/CADIntegration/UnigraphicsNX/" + ReleaseValues.GetSystemDir();
            else
                            searchString = prefixPath + "/aisol/CADIntegration/UnigraphicsNX11/" + ReleaseValues.GetSystemDir();

                        MessageLogger.WriteMessageLineToLog("checking for contents " + searchString);
            
            
            if (configFileContents.Contains(searchString))
            {
                            MessageLogger.WriteMessageLineToLog("Found Match, removing");
              // Only the first occurrence is removed, and only the entry text. Its line break and
              // the following blank line remain in the file.
              int startMatchString = configFileContents.IndexOf(searchString);
              int endMatchString = startMatchString + searchString.Length;
              
              configFileContents = configFileContents.Remove(startMatchString, (endMatchString - startMatchString));
              
              // The file is rewritten in full, not appended to.
              using (System.IO.StreamWriter sw = new System.IO.StreamWriter(ugiiCustomDirTemp))
              {
                sw.WriteLine(configFileContents);                
                sw.Flush();
                sw.Close();
              }
            }
            else
            {
                            MessageLogger.WriteMessageLineToLog("No Match found");
            }
          }
        }
      }
      catch (System.Exception e)
      {
                MessageLogger.WriteMessageLineToLog("exception caught of type "+e.ToString());
        return false;
      }
      return true;
    }

    private void updatePathForNXPiReg(String pathOrigStr)
    {
      // UGII_ROOT_DIR is put in front of the given path using the platform's list separator, which
      // is ';' on Windows and ':' elsewhere. If the variable is unset, the value starts with a
      // bare separator.
      string setEnvvar_UGII_ROOT_DIR = Environment.GetEnvironmentVariable("UGII_ROOT_DIR");
      string pathValue;
      if (!this._bIsUNIX)
      {
        pathValue = setEnvvar_UGII_ROOT_DIR + System.IO.Path.PathSeparator+pathOrigStr;
      }
      else
      {
        // not using ';' on purpose, on unix its ':'
        pathValue = setEnvvar_UGII_ROOT_DIR + System.IO.Path.PathSeparator+pathOrigStr;
      }
            MessageLogger.WriteMessageLineToLog("updatePathForNXPiReg: " + pathValue);
      
      // only need to update path for this registrar's process, at least I think so).
      Environment.SetEnvironmentVariable("PATH", pathValue, EnvironmentVariableTarget.Process);

    }
    
    /// <summary>
    /// The Windows check depends on the detected version, because getDllName picks the DLL folder
    /// from _nxVersion.
    /// </summary>
    private bool validateProductIsInstalled()
    {
      if (!this._bIsUNIX)
      {        
        // binary that exists for 17.2 at default install, this did NOT exist for 18_beta.  putting code like this 
        // in things like this do NOT work well across build/platform/releases and should be avoided
        if (!File.Exists(this.getDllName()))
        {
                    MessageLogger.WriteMessageLineToLog("Invalid NX Dll File Path in createMelvirenRegistryXML " + this.getDllName());
          return false;
        }
        // user could still set melmedex_inc dir for configure if they are NOT installed but are using a valid file system that has melmedex products installed....
        // we will fail!!!!
      }
      else
      {
        // capital R for Release files in 2016R2
        string relPath=ReleaseValues.GetAWPRoot();
        // this is only for the <18.2 products.....
        if (_nxVersion == 9) 
        {
          relPath = relPath+"/aisol/CADIntegration/linx64/UGTserver090";	  
        }	
        else if (_nxVersion == 10) 
        {
          relPath = relPath+"/aisol/CADIntegration/linx64/UGTserver100";	  
        }
        else if (_nxVersion == 11)
        {
          relPath = relPath+"/aisol/CADIntegration/linx64/UGTserver100";	  
        }

        if (!File.Exists(relPath))
        {
          return false;
        }
      }        
      return true;
    }
    
    // for consistency, goal is to always have all the configure() methods return false only if configuration must stop completely!!!
    
    private bool createMelvirenNxRegistryKeys(bool _bUnconfigure, bool bConfigForOnlyAdminUser, bool bConfigureUGSpatial)
    {
      // Both the software XML and the component registration must succeed for this to report
      // success.
      bool bSuccess = false;
      bool bComponentSuccess = false; // also configure a component file to make use of the WBPropSvr
      if (bConfigureUGSpatial)
      {
        // In the spatial branch the DLL and ProgID come from Readers, and no separate component
        // file is written here.
        Readers tempReader = new Readers(_bIsAdmin, _bIsAdminInstall, _bConfigForOnlyAdminUser, _bIsNetworkInstall, _bIsUNIX);
        
        bSuccess = createMelvirenRegistryXML2(tempReader.getDll(),_bConfigForOnlyAdminUser, tempReader.getSpatialProgId(), eSupportedCADTypes.NX, _bIsAdmin, _bIsAdminInstall, 
                                                                                               _bIsNetworkInstall, "Unigraphics", null, _bIsUNIX);
        bComponentSuccess = true;
      }
      else
      {
        // 17.2 and below
        bSuccess = createMelvirenRegistryXML2(this.getDllName(), _bConfigForOnlyAdminUser, "DSPlugInUG.DSPlugInObject", eSupportedCADTypes.NX, _bIsAdmin, _bIsAdminInstall, 
                                                                                               _bIsNetworkInstall, "Unigraphics", null, _bIsUNIX);
        // The component registration uses the install-relative DLL path, while the software XML
        // uses the absolute one.
        bComponentSuccess = createComponentRegistry("DSPlugInUG.DSPlugInObject", "NX", getDllNameRelative(), ReleaseValues.GetNXMelvirenRegGuid(), 
                    _bIsAdmin, _bIsAdminInstall, _bConfigForOnlyAdminUser, _bIsNetworkInstall);
      }
      
      if ( (bSuccess != true) || (bComponentSuccess != true) )      
        return false;

      return true;
    }
    
    // moved from CADConfigManager for platform differences, slight differences cross platform
    public bool registerDll_NX(bool _bUnconfigure, bool bConfigForOnlyAdminUser, bool bConfigureUGSpatial, ref bool bFailedToDeleteFiles)
    {
      // moved from CADConfigManager.cs into subclass configure

      if (!validateProductIsInstalled())
      {
        MessageLogger.WriteMessageLineToLog("MELMEDEX NX products not installed");
        return false;
      }
      
      bool success=true;
      
      // add the melmedex.xml registry
      if (!_bUnconfigure)
      {
        success = createMelvirenNxRegistryKeys(_bUnconfigure, bConfigForOnlyAdminUser, bConfigureUGSpatial);
        if (!success)
          MessageLogger.WriteMessageLineToLog("Failed createMelvirenNxRegistryKeys");
      }
      else
      {
        // return false if cannot delete files, this happens if product is running (inuse or locked files).
        if (!deleteMelvirenRegistryXML(bConfigForOnlyAdminUser) || !success)
        {
          bFailedToDeleteFiles = true;
          return false;
        }
      }
            
      return true;
    }

    public bool deleteMelvirenRegistryXML(bool bConfigForOnlyAdminUser)
    {
      string userMelmedexFilesDir;
      // Admin non-network runs use the shared registry folder under the install root, unless an
      // admin install is limited to the admin user. Every other case uses the user's own folder.
      if ((_bIsAdmin) && (!_bIsAdminInstall) && (!_bIsNetworkInstall))
      {
        // the old way of unconfiguring admin
        if (!_bIsUNIX)
          userMelmedexFilesDir = ReleaseValues.GetAWPRoot() + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
        else
          userMelmedexFilesDir = ReleaseValues.GetAWPRoot() + "/commonfiles/registry/" + ReleaseValues.GetSystemDir();
      }
        else if ( (_bIsAdmin) && (_bIsAdminInstall) && (!bConfigForOnlyAdminUser) && (!_bIsNetworkInstall))
        {
        // admin unconfigure for everyone....
        if (!_bIsUNIX)
          userMelmedexFilesDir = ReleaseValues.GetAWPRoot()  + "\\commonfiles\\registry\\" + ReleaseValues.GetSystemDir();
        else
          userMelmedexFilesDir = ReleaseValues.GetAWPRoot() + "/commonfiles/registry/" + ReleaseValues.GetSystemDir();
      }
      else // not admin unconfigures
      {
        userMelmedexFilesDir=Melmedex.Utilities.Registry.Registry.UserFileFolder;
      }

      bool foundMelvirenXmlFile=true;

      string melvirenXmlFile;
      if (!_bIsUNIX)
        melvirenXmlFile = userMelmedexFilesDir + "\\append\\NX.Component.XML";                  
      else if (userMelmedexFilesDir[userMelmedexFilesDir.Length-1]!= '/')
        melvirenXmlFile = userMelmedexFilesDir + "/append/NX.Component.XML";
        else
        melvirenXmlFile = userMelmedexFilesDir + "append/NX.Component.XML";

      string userSwXmlFile;
      if (!_bIsUNIX)
        userSwXmlFile = userMelmedexFilesDir + "\\append\\NX.Software.XML";      
      else if (userMelmedexFilesDir[userMelmedexFilesDir.Length-1]!= '/')
        userSwXmlFile = userMelmedexFilesDir + "/append/NX.Software.XML";      
      else
        userSwXmlFile = userMelmedexFilesDir + "append/NX.Software.XML";      

      try
      {
        // The component file is removed only on Windows, and only when the run is not an admin
        // install for everyone. In the shared case it is left in place.
        if ((!_bIsAdmin) || (!_bIsAdminInstall) || (bConfigForOnlyAdminUser))
        {
          if (!_bIsUNIX)
          {
            if (File.Exists(melvirenXmlFile))
              File.Delete(melvirenXmlFile);
            else {
              foundMelvirenXmlFile=false;
              MessageLogger.WriteMessageLineToLog ("deleteMelvirenRegistryXML NX failed, file "+melvirenXmlFile+" does not exist");
            }
          }
        }

        if (File.Exists(userSwXmlFile))
          File.Delete(userSwXmlFile);
        else return true;
      }
      catch (Exception e)
      {
        MessageLogger.WriteMessageLineToLog("Exception in deleteMelvirenRegistryXML "+e.ToString());
        return false;
      }
      
      // The success message is written only when the component file existed or its delete was
      // skipped.
      if (foundMelvirenXmlFile)
        MessageLogger.WriteMessageLineToLog("Successfully Removed: \r\n\t "+userSwXmlFile);
      
      return true;
    }

    /// <summary>
    /// This matches getDllName but starts from the relative root. The two must stay in step,
    /// because one is registered and the other is checked on disk.
    /// </summary>
    public string getDllNameRelative()
    {
      string modifiedAWPRoot = ReleaseValues.GetAWPRootRelative();
      if (!_bIsUNIX)
      {
        if ((_nxVersion >= 9.0) && (this._nxVersion < 11.0))
          modifiedAWPRoot += "\\aisol\\CADIntegration\\UnigraphicsNX\\winx64\\startup\\DSPlugInUGCOM.dll";
        else
          modifiedAWPRoot += "\\aisol\\CADIntegration\\UnigraphicsNX11\\winx64\\startup\\WBPlugInUGCOM.dll";
      }
      else
      {        
        // On Unix the library name carries the version times ten from 10 on, so 10 gives
        // "libdsug100readercom.so" and 11 gives "libdsug110readercom.so". Below 10 the raw value
        // is used, so 9 gives "libdsug9readercom.so". The double is formatted with the current
        // culture, so fractional versions include that culture's decimal separator.
        if (_nxVersion >= 10)
            modifiedAWPRoot = modifiedAWPRoot + "/aisol/dll/linx64/libdsug" + (_nxVersion*10).ToString() + "readercom.so";
        else
            modifiedAWPRoot = modifiedAWPRoot + "/aisol/dll/linx64/libdsug" + (_nxVersion).ToString() + "readercom.so";
      }

      return modifiedAWPRoot;
    }

    // we could change the path but for now we are just using this for a check of existing file, this is not relative....
    public string getDllName()
    {
      string modifiedAWPRoot = ReleaseValues.GetAWPRoot();
      if (!_bIsUNIX)
      {
        if ((_nxVersion >= 9.0) && (this._nxVersion < 11.0))
          modifiedAWPRoot += "\\aisol\\CADIntegration\\UnigraphicsNX\\winx64\\startup\\DSPlugInUGCOM.dll";
        else
          modifiedAWPRoot += "\\aisol\\CADIntegration\\UnigraphicsNX11\\winx64\\startup\\WBPlugInUGCOM.dll";
      }
      else
      {        
        // This uses the same version-to-name rule as getDllNameRelative, so 10 gives
        // "libdsug100readercom.so".
        if (_nxVersion >= 10)
            modifiedAWPRoot = modifiedAWPRoot + "/aisol/dll/linx64/libdsug" + (_nxVersion*10).ToString() + "readercom.so";
        else
            modifiedAWPRoot = modifiedAWPRoot + "/aisol/dll/linx64/libdsug" + (_nxVersion).ToString() + "readercom.so";
      }

      return modifiedAWPRoot;
    }
  }
    }
