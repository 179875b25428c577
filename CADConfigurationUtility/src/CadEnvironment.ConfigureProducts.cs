/*
 * Configures or unconfigures, depending on _bUnconfigure, the Workbench reader or plug-in for each
 * supported CAD product. Each configure method builds a product-specific helper, calls its
 * registration, registry-XML or add-in routines, and appends a localized result line to
 * _configurationResultsStr. Failures also go to _errorsString, and most lines are echoed to the
 * console and the log. Where a method updates the ref InstalledConfiguredPackages, it records the
 * product's new configured and reader state there. processFlagsForSilentMode chooses reader
 * (spatial) or plug-in mode per product by detecting installed CAD software; the configure methods
 * read those flags, so its choices only reach methods called after it. For network installs not
 * started from the GUI and without the product's command-line argument, the reader flag saved in
 * packageConfigState overrides detection.
 */
using Melmedex.Utilities;
using System;
using System.IO;

namespace CADConfigurationUtility
{
    public partial class CadEnvironment
    {
        // New Configure Product Methods

        /// <summary>
        /// Reports a product whose configuration threw: a failure line in the results and the
        /// errors, and the exception in the log.
        /// </summary>
        private void reportConfigurationException(string product, Exception e)
        {
            // A new CADConfig is made only to format the text; passing false as the success
            // argument gives the failure wording for the current configure or unconfigure mode.
            string failure = new CADConfig().createOutputMessage(product, false, _bUnconfigure);
            Console.WriteLine("{0}", failure);
            // The same line goes to both the results and the errors text, so a product that threw
            // appears in the summary and in the error list; only the log gets the full exception
            // text.
            _configurationResultsStr += failure + Environment.NewLine;
            _errorsString += failure + Environment.NewLine;
            MessageLogger.WriteMessageLineToLog(failure + " -- " + e.ToString());
        }

        /// <summary>
        /// Registers or unregisters the JT reader through Readers, reports one line, and changes
        /// packageConfigState only when the call returned true.
        /// </summary>
        private void configureJTOpen(Readers readers, ref InstalledConfiguredPackages packageConfigState)
        {
            try
            {
                // The mode flag is passed in, so this one call handles both the register and the
                // unregister direction.
                bool bSuccess = readers.melvirenRegisterJTOpen(_bUnconfigure);
                // The line is appended to the results text only; a false result is not copied into
                // _errorsString here, unlike in reportConfigurationException.
                string resultLine = readers.createOutputMessage("JT  Workbench Reader", bSuccess, _bUnconfigure, readers.bNotConfig);
                _configurationResultsStr += resultLine + Environment.NewLine;
                Console.WriteLine("{0}", resultLine);
                // On a failed call the flag keeps its earlier value. For example, a failed
                // unconfigure of a configured product leaves JTOpenConfigured true.
                if (bSuccess)
                {
                    if (_bUnconfigure)
                        packageConfigState.JTOpenConfigured = false;
                    else
                        packageConfigState.JTOpenConfigured = true;
                }
            }
            catch (Exception e) { reportConfigurationException("JT  Workbench Reader", e); }
        }

        /// <summary>
        /// Follows the same pattern as configureJTOpen for the CATIA V6 reader, writing
        /// Catia6Configured only after a successful register or unregister call.
        /// </summary>
        private void configureCatiaV6(Readers readers, ref InstalledConfiguredPackages packageConfigState)
        {
            try
            {
                // The mode flag decides whether Readers registers or removes the V6 reader.
                bool bSuccess = readers.melvirenRegisterCatiaV6(_bUnconfigure);
                string resultLine = readers.createOutputMessage("CatiaV6 Workbench Reader", bSuccess, _bUnconfigure, readers.bNotConfig);
                _configurationResultsStr += resultLine + Environment.NewLine;
                Console.WriteLine("{0}", resultLine);
                // Only success changes Catia6Configured: true after configuring, false after
                // unconfiguring.
                if (bSuccess)
                {
                    if (_bUnconfigure)
                        packageConfigState.Catia6Configured = false;
                    else
                        packageConfigState.Catia6Configured = true;
                }
            }
            catch (Exception e) { reportConfigurationException("CatiaV6 Workbench Reader", e); }
        }

        /// <summary>
        /// Follows the same pattern as configureJTOpen for the CATIA V4 reader, writing
        /// Catia4Configured only on success.
        /// </summary>
        private void configureCatiaV4(Readers readers, ref InstalledConfiguredPackages packageConfigState)
        {
            try
            {
                bool bSuccess = readers.melvirenRegisterCatiaV4(_bUnconfigure);
                string resultLine = readers.createOutputMessage("CatiaV4 Workbench Reader", bSuccess, _bUnconfigure, readers.bNotConfig);
                _configurationResultsStr += resultLine + Environment.NewLine;
                Console.WriteLine("{0}", resultLine);
                // As with the other readers, a false result leaves Catia4Configured untouched and
                // adds nothing to _errorsString.
                if (bSuccess)
                {
                    if (_bUnconfigure)
                        packageConfigState.Catia4Configured = false;
                    else
                        packageConfigState.Catia4Configured = true;
                }
            }
            catch (Exception e)
            {
                // An exception skips the state update entirely, so Catia4Configured keeps its
                // earlier value.
                reportConfigurationException("CatiaV4 Workbench Reader", e);
            }
        }

        /// <summary>
        /// Sets the per-product mode flags (reader versus plug-in) before the configure methods
        /// run. It only writes the flags and _spaceClaimType; nothing is registered here. Products
        /// whose _bConfigure…Products flag is false are skipped.
        /// </summary>
        private void processFlagsForSilentMode(ref InstalledConfiguredPackages packageConfigState)
        {
            ///The following logic is for silenct install/unconfig CAD only
            /// Creo Parametric
            if (_bConfigurePEProducts)
            {
                // The ProEConfig is built from the current settings and the shared package state,
                // and is used here only to detect whether Creo Parametric is installed.
                ProEConfig proe = new ProEConfig(_bIsAdmin,
                                                _bIsAdminInstall,
                                                _bIsNetworkInstall,
                                                PEStartCmd,
                                                PEInstallLocation,
                                                _bConfigForOnlyAdminUser,
                                                _bConfigureProeSpatial,
                                                ref packageConfigState);

                // If no Creo installation is detected, the reader is chosen; otherwise the plug-in
                // is. The two Creo flags are always set as opposites.
                if (!proe.detectPEVersion(true))
                {
                    //PE Product is not installed, configure Reader
                    _bConfigureProeSpatial = true;
                    _bConfigureWbPePlugIn = false;
                }
                else
                {//PE product is installed, configure Plugin
                    _bConfigureProeSpatial = false;
                    _bConfigureWbPePlugIn = true;
                }

                // For a network install not started from the GUI and without the Creo command-line
                // argument, the saved CreoParametricReader value replaces the detection result.
                // For example, Creo installed but CreoParametricReader true still ends in reader
                // mode.
                if (_bIsNetworkInstall && !_bConfigIniatiedFromGUI && !_bCommandArgPE)
                {
                    if (packageConfigState.CreoParametricReader)
                    {
                        _bConfigureProeSpatial = true;
                        _bConfigureWbPePlugIn = false;
                    }
                    else
                    {
                        _bConfigureProeSpatial = false;
                        _bConfigureWbPePlugIn = true;
                    }
                }
            }
            ///Inventor
            if (_bConfigureAIProducts)
            {
                // For Inventor, the AIConfig is built only to ask whether Inventor is installed.
                AIConfig ai = new AIConfig(_bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, ref packageConfigState);
                _bConfigureAIProducts = true;

                // If Inventor is missing, reader mode is chosen; if it is present, the plug-in is
                // chosen.
                if (!ai.IsInventorInstalled())
                    _bConfigureAISpatial = true;
                else
                    _bConfigureAISpatial = false;

                // The same network override as for Creo applies, using the saved InventorReader
                // value when no Inventor command-line argument was given.
                if (_bIsNetworkInstall && !_bConfigIniatiedFromGUI && !_bCommandArgAI)
                {
                    if (packageConfigState.InventorReader)
                        _bConfigureAISpatial = true;
                    else
                        _bConfigureAISpatial = false;
                }
            }
            // NX has no helper class here; the UGII_BASE_DIR environment variable serves as the
            // installation check.
            if (_bConfigureUGProducts)
            {
                //Retrieve UG-Base-Dir
                string UGBaseDir = Environment.GetEnvironmentVariable("UGII_BASE_DIR");
                // A variable that is not defined (null) means NX is not installed, so reader mode
                // is chosen; any defined value selects the plug-in.
                if (UGBaseDir == null)
                {
                    _bConfigureUGSpatial = true;
                }
                else
                {
                    _bConfigureUGSpatial = false;
                }

                // For network installs without the NX argument, the saved NxReader value overrides
                // the environment check.
                if (_bIsNetworkInstall && !_bConfigIniatiedFromGUI && !_bCommandArgNX)
                {
                    if (packageConfigState.NxReader)
                        _bConfigureUGSpatial = true;
                    else
                        _bConfigureUGSpatial = false;
                }
            }
            // SolidWorks gets no installation check here. _bConfigureSWSpatial changes only
            // through the network override and otherwise keeps its earlier value.
            if (_bConfigureSWProducts)
            {
                if (_bIsNetworkInstall && !_bConfigIniatiedFromGUI && !_bCommandArgSW)
                {
                    if (packageConfigState.SolidWorksReader)
                        _bConfigureSWSpatial = true;
                    else
                        _bConfigureSWSpatial = false;
                }
            }

            // The SpaceClaim step is in its own try block, so a failure there cannot undo the
            // product flags already set above.
            try
            {
                if (_bConfigureSpaceClaim)
                {
                    // The formatted release number is passed to Initialize so the manager can look
                    // for the SpaceClaim installation of this release.
                    String release = ReleaseValues.GetReleaseNumberFormatted();
                    SpaceClaimConfigurationManager spaceClaimConfig = new SpaceClaimConfigurationManager(this._bIsAdmin, this._bIsAdminInstall, this._bIsNetworkInstall);
                    spaceClaimConfig.Initialize(release, false);

                    // The SpaceClaim type is filled in only when it is still NotSelected, so an
                    // explicit choice made earlier is kept. Engineering is chosen when present;
                    // otherwise DirectModeler.
                    if (this._spaceClaimType == eSpaceClaimConfigurationSource.NotSelected)
                    {
                        if (spaceClaimConfig.IsSpaceClaimEngineeringPresent)
                            this._spaceClaimType = eSpaceClaimConfigurationSource.Engineering;
                        else
                            this._spaceClaimType = eSpaceClaimConfigurationSource.DirectModeler;
                    }
                }
            }
            catch (Exception Ex)
            {
                // Failures are only printed to the console; _spaceClaimType stays as it was and
                // nothing reaches the results or the errors.
                Console.WriteLine("{0}", Ex.ToString());
            }
        }

        /// <summary>
        /// Configures SolidWorks in reader or plug-in mode. In both modes, registry XML is written
        /// or deleted first; the plug-in mode then registers the Workbench DLL, and the reader mode
        /// reports the outcome and updates packageConfigState.
        /// </summary>
        private void configureSolidWorks(Readers readers, ref InstalledConfiguredPackages packageConfigState)
        {
            try
            {
                // network config: SolidWorks Reader
                // Let reader configuration precede first
                if (_bIsNetworkInstall && !_bConfigIniatiedFromGUI && !_bCommandArgSW)
                {
                    // The network override is repeated here, so the saved SolidWorksReader choice
                    // also holds when this method runs without the silent-mode pass.
                    if (packageConfigState.SolidWorksReader)
                        _bConfigureSWSpatial = true;
                    else
                        _bConfigureSWSpatial = false;
                }
                // The separator and header split the log into per-product sections and name the
                // mode in use.
                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                if (_bConfigureSWSpatial)
                    MessageLogger.WriteMessageLineToLog("<<SolidWorks Reader>>");
                else
                    MessageLogger.WriteMessageLineToLog("<<SolidWorks PlugIn>>");
                bool bSuccess = false;
                // The SWConfig receives the shared package state by ref, together with the admin
                // and network settings.
                SWConfig sw = new SWConfig(_bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, ref packageConfigState);

                // Unconfigure only deletes the registry XML. Configure writes it with the plug-in
                // DLL path, or with the reader DLL from Readers in reader mode, and with the
                // ProgId matching the spatial flag.
                if (_bUnconfigure)
                    bSuccess = sw.deleteMelvirenRegistryXML(_bConfigForOnlyAdminUser);
                else
                {
                    string sDllPath = sw.getDllPath();
                    if (_bConfigureSWSpatial)
                        sDllPath = readers.getDll();
                    bSuccess = sw.createMelvirenRegistryXML2(
                            sDllPath, _bConfigForOnlyAdminUser, sw.getProgId(_bConfigureSWSpatial),
                                            eSupportedCADTypes.SolidWorks, _bIsAdmin, _bIsAdminInstall,
                                            _bIsNetworkInstall, "SolidWorks", null, _bIsUNIX);
                }

                // The plug-in branch never changes packageConfigState; only the reader branch
                // below records state.
                if (!_bConfigureSWSpatial)
                {
                    //Plugin file doesn't exist
                    if (!System.IO.File.Exists(sw.getDllPath()))
                    {
                        Console.WriteLine("SW  Workbench PlugIn" + sw.getLocalizedString("NOT_CONFIG"));
                        _configurationResultsStr += "SW  Workbench PlugIn" + sw.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                    }
                    else
                    {
                        // registerWbDll returns the text to show. Failure is detected by finding
                        // the localized UNCONFIG_FAIL or CONFIG_FAIL text in it, or by a false
                        // result from the registry XML step.
                        String outputMsg = sw.registerWbDll(_bUnconfigure) + Environment.NewLine;
                        _configurationResultsStr += outputMsg;
                        if (!bSuccess || outputMsg.Contains(sw.getLocalizedString("UNCONFIG_FAIL"))
                            || outputMsg.Contains(sw.getLocalizedString("CONFIG_FAIL")))
                        {
                            _errorsString += outputMsg;
                        }
                        else
                        {
                            // Only a successful message goes to the log; a failure goes to
                            // _errorsString instead.
                            MessageLogger.WriteMessageLineToLog(outputMsg);
                        }
                    }
                }
                else
                {
                    String outputMsg;
                    // In reader mode, the result depends first on whether the reader DLL exists,
                    // and only then on bSuccess.
                    if (readers.testSpatialDllExistance())
                    {
                        if (bSuccess)
                        {
                            // After a successful call, SolidWorksReader is set true in both
                            // directions, so the saved choice stays on reader mode for the next
                            // network run; only SolidWorksConfigured tracks the direction.
                            if (_bUnconfigure)
                            {
                                outputMsg = "SW  Workbench Reader" + sw.getLocalizedString("UNCONFIG_SUCCESS") + Environment.NewLine;
                                packageConfigState.SolidWorksConfigured = false;
                                packageConfigState.SolidWorksReader = true;
                            }
                            else
                            {
                                outputMsg = "SW  Workbench Reader" + sw.getLocalizedString("CONFIG_SUCCESS") + Environment.NewLine;
                                packageConfigState.SolidWorksConfigured = true;
                                packageConfigState.SolidWorksReader = true;
                            }
                        }
                        else
                        {
                            // On failure, the package state is not changed, and the line is added
                            // to the errors as well as the results below.
                            if (_bUnconfigure)
                                outputMsg = "SW  Workbench Reader" + sw.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                            else
                                outputMsg = "SW  Workbench Reader" + sw.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                            _errorsString += outputMsg;
                        }
                    }
                    else
                    {
                        // With no reader DLL, both directions report NOT_CONFIG and mark the
                        // product as an unconfigured reader, whatever the registry step returned.
                        if (_bUnconfigure)
                        {
                            outputMsg = "SW  Workbench Reader" + sw.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                            packageConfigState.SolidWorksConfigured = false;
                            packageConfigState.SolidWorksReader = true;
                        }
                        else
                        {
                            outputMsg = "SW  Workbench Reader" + sw.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                            packageConfigState.SolidWorksConfigured = false;
                            packageConfigState.SolidWorksReader = true;
                        }
                    }
                    // Every reader-mode outcome, including NOT_CONFIG, reaches the results, the
                    // console and the log.
                    _configurationResultsStr += outputMsg;
                    Console.WriteLine(outputMsg);
                    MessageLogger.WriteMessageLineToLog(outputMsg);
                }
            }
            catch (Exception e)
            {
                // An exception here is only printed to the console; unlike the other products,
                // nothing is added to the results or errors.
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Configures Inventor in reader or plug-in mode, with the same structure as
        /// configureSolidWorks: registry XML first, then either DLL registration (plug-in) or
        /// result reporting with a state update (reader).
        /// </summary>
        private void configureInventor(Readers readers, ref InstalledConfiguredPackages packageConfigState)
        {
            try
            {
                bool bSuccess = false;
                // network config: Inventor Reader
                // Let reader configuration precede first
                if (_bIsNetworkInstall && !_bConfigIniatiedFromGUI && !_bCommandArgAI)
                {
                    // The saved InventorReader choice overrides the flag for network installs
                    // without the Inventor command-line argument.
                    if (packageConfigState.InventorReader)
                        _bConfigureAISpatial = true;
                    else
                        _bConfigureAISpatial = false;
                }
                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                if (_bConfigureAISpatial)
                    MessageLogger.WriteMessageLineToLog("<<Inventor Reader>>");
                else
                    MessageLogger.WriteMessageLineToLog("<<Inventor PlugIn>>");
                // The AIConfig is built from the current settings and the shared package state,
                // and serves both modes below.
                AIConfig ai = new AIConfig(_bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, ref packageConfigState);
                if (_bUnconfigure)
                {
                    // Unconfigure deletes the registry XML; its result later decides failure
                    // reporting in both modes.
                    bSuccess = ai.deleteMelvirenRegistryXML(_bConfigForOnlyAdminUser);
                }
                else  //Config
                {
                    // Both modes pass the same DLL path from getDllPath(false); only the ProgId
                    // changes with the spatial flag.
                    bSuccess = ai.createMelvirenRegistryXML2(
                            ai.getDllPath(false), _bConfigForOnlyAdminUser, ai.getProgId(_bConfigureAISpatial),
                                            eSupportedCADTypes.Inventor, _bIsAdmin, _bIsAdminInstall,
                                            _bIsNetworkInstall, "Inventor", null, _bIsUNIX);
                }
                if (!_bConfigureAISpatial) //Inventor Workbench
                {
                    // The plug-in is reported as NOT_CONFIG, in the results only, when Inventor is
                    // absent or the plug-in DLL is missing.
                    if (!ai.IsInventorInstalled() ||
                        !System.IO.File.Exists(ai.getDllPath(false)))
                    {
                        Console.WriteLine("AI  Workbench PlugIn" + ai.getLocalizedString("NOT_CONFIG"));
                        _configurationResultsStr += "AI  Workbench PlugIn" + ai.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                    }
                    else
                    {
                        // registerDLL_AI registers or unregisters the plug-in, with
                        // _bConfigureInventor2010 passed through, and returns the message text.
                        String outputLogStream = ai.registerDLL_AI(_bUnconfigure, _bConfigureInventor2010) + Environment.NewLine;
                        _configurationResultsStr += outputLogStream;
                        // A literal "Failed" in the text marks an error, as do the localized
                        // failure strings or a false registry result below.
                        if (outputLogStream.Contains("Failed"))
                            _errorsString += outputLogStream;
                        if (!bSuccess || outputLogStream.Contains(ai.getLocalizedString("UNCONFIG_FAIL"))
                            || outputLogStream.Contains(ai.getLocalizedString("CONFIG_FAIL")))
                            _errorsString += outputLogStream;
                        // Unlike SolidWorks, the plug-in message is logged whether it succeeded or
                        // failed.
                        MessageLogger.WriteMessageLineToLog(outputLogStream);
                    }
                }
                else
                {
                    String outputMsg;
                    // In reader mode, the reader DLL's presence is checked first, then the
                    // registry result.
                    if (readers.testSpatialDllExistance())
                    {
                        if (bSuccess)
                        {
                            // Success sets InventorReader true in both directions;
                            // InventorConfigured follows the direction.
                            if (_bUnconfigure)
                            {
                                outputMsg = "AI  Workbench Reader" + ai.getLocalizedString("UNCONFIG_SUCCESS") + Environment.NewLine;
                                packageConfigState.InventorConfigured = false;
                                packageConfigState.InventorReader = true;
                            }
                            else
                            {
                                outputMsg = "AI  Workbench Reader" + ai.getLocalizedString("CONFIG_SUCCESS") + Environment.NewLine;
                                packageConfigState.InventorConfigured = true;
                                packageConfigState.InventorReader = true;
                            }
                        }
                        else
                        {
                            // A failed registry step reports UNCONFIG_FAIL or CONFIG_FAIL, adds it
                            // to the errors, and leaves the package state unchanged.
                            if (_bUnconfigure)
                                outputMsg = "AI  Workbench Reader" + ai.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                            else
                                outputMsg = "AI  Workbench Reader" + ai.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                            _errorsString += outputMsg;
                        }
                    }
                    else
                    {
                        // A missing reader DLL gives NOT_CONFIG in both directions, with no
                        // package-state change, unlike SolidWorks.
                        if (_bUnconfigure)
                            outputMsg = "AI  Workbench Reader" + ai.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                        else
                            outputMsg = "AI  Workbench Reader" + ai.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                    }
                    _configurationResultsStr += outputMsg;
                    MessageLogger.WriteMessageLineToLog(outputMsg);
                    Console.WriteLine(outputMsg);
                }
            }
            catch (Exception e)
            {
                // The label in the failure line follows the spatial flag as it stood when the
                // exception occurred.
                reportConfigurationException(_bConfigureAISpatial ? "AI  Workbench Reader" : "AI  Workbench PlugIn", e);
            }
        }

        /// <summary>
        /// Configures AutoCAD. Reader mode uses only registry XML pointing at the reader DLL.
        /// Plug-in mode also writes component XML and sets up or removes the add-in loader; the
        /// add-in loader result and the registry result together decide the reported outcome.
        /// </summary>
        private void configureAutoCAD(Readers readers, ref InstalledConfiguredPackages packageConfigState)
        {
            try
            {
                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                if (!_bConfigureACADSpatial)
                    MessageLogger.WriteMessageLineToLog("<<AutoCAD Workbench PlugIn>>");
                else
                    MessageLogger.WriteMessageLineToLog("<<AutoCAD Workbench Reader>>");

                // network config: AutoCAD Reader
                // Let reader configuration precede first
                if (_bIsNetworkInstall && !_bConfigIniatiedFromGUI && !_bCommandArgACAD)
                {
                    // The saved AutoCADReader choice overrides the mode for network installs
                    // without the AutoCAD command-line argument.
                    if (packageConfigState.AutoCADReader)
                        _bConfigureACADSpatial = true;
                    else
                        _bConfigureACADSpatial = false;
                }

                bool bSuccess = false;
                bool bIsSpatialInstalled = false;
                // Unlike the other helpers, DWGConfig takes _bIsWindowsXP and does not take the
                // package state.
                DWGConfig dwg = new DWGConfig(_bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, _bIsWindowsXP);
                if (_bConfigureACADSpatial)
                {
                    if (_bUnconfigure)
                    {
                        // deleteMelvirenRegistryXML fills bIsSpatialInstalled through ref. In
                        // plug-in mode, that value later decides between UNCONFIG_FAIL and
                        // NOT_CONFIG.
                        bSuccess = dwg.deleteMelvirenRegistryXML(_bConfigForOnlyAdminUser, ref bIsSpatialInstalled);
                    }
                    else  //Config
                    {
                        // The reader mode takes the DLL and the ProgId from Readers, not from
                        // DWGConfig.
                        bSuccess = dwg.createMelvirenRegistryXML2(
                            readers.getDll(), _bConfigForOnlyAdminUser, readers.getSpatialProgId(),
                                            eSupportedCADTypes.AutoCAD, _bIsAdmin, _bIsAdminInstall,
                                            _bIsNetworkInstall, "AutoCAD", null, _bIsUNIX);
                    }

                    String outputMsg;
                    // The reader DLL's presence decides first; only then does bSuccess select
                    // success or failure text.
                    if (readers.testSpatialDllExistance())
                    {
                        if (bSuccess)
                        {
                            // Success sets AutoCADReader true in both directions;
                            // AutoCADConfigured follows the direction.
                            if (_bUnconfigure)
                            {
                                outputMsg = "ACAD  Workbench Reader" + dwg.getLocalizedString("UNCONFIG_SUCCESS") + Environment.NewLine;
                                packageConfigState.AutoCADConfigured = false;
                                packageConfigState.AutoCADReader = true;
                            }
                            else
                            {
                                outputMsg = "ACAD  Workbench Reader" + dwg.getLocalizedString("CONFIG_SUCCESS") + Environment.NewLine;
                                packageConfigState.AutoCADConfigured = true;
                                packageConfigState.AutoCADReader = true;
                            }
                        }
                        else
                        {
                            // Failure adds the line to the errors and leaves the package state as
                            // it was.
                            if (_bUnconfigure)
                                outputMsg = "ACAD  Workbench Reader" + dwg.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                            else
                                outputMsg = "ACAD  Workbench Reader" + dwg.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                            _errorsString += outputMsg;
                        }
                    }
                    else
                    {
                        // With no reader DLL, NOT_CONFIG is reported in both directions, and the
                        // state is not changed.
                        if (_bUnconfigure)
                            outputMsg = "ACAD  Workbench Reader" + dwg.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                        else
                            outputMsg = "ACAD  Workbench Reader" + dwg.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                    }
                    _configurationResultsStr += outputMsg;
                    MessageLogger.WriteMessageLineToLog(outputMsg);
                    Console.WriteLine(outputMsg);
                }
                else
                {
                    // The plug-in path depends on DWGConfig locating an AutoCAD installation
                    // through getDllPath.
                    bool bACADProdIsInstalled = false;
                    string dllPath = dwg.getDllPath();


                    // With no path, the method returns early: the console shows NOT_CONFIG and the
                    // log gets a note, but the results and errors get nothing.
                    if (string.IsNullOrEmpty(dllPath))
                    {
                        string strMessage = "ACAD Workbench PlugIn" + dwg.getLocalizedString("NOT_CONFIG"); // .NET plugin
                        Console.WriteLine("{0}", strMessage);
                        MessageLogger.WriteMessageLineToLog("Unable to loacate valid AutoCAD installation");
                        return;

                    }

                    // A path that is returned but points to no file is treated as the plug-in
                    // package being absent.
                    if (File.Exists(dllPath)) // Check if the plugin is present
                    {
                        bACADProdIsInstalled = true;
                    }

                    // compose a string
                    if (!bACADProdIsInstalled)
                    {
                        string strMessage = "ACAD Workbench PlugIn" + dwg.getLocalizedString("NOT_CONFIG"); // .NET plugin
                        Console.WriteLine("{0}", strMessage);
                        _configurationResultsStr += strMessage + Environment.NewLine;
                        MessageLogger.WriteMessageLineToLog("AutoCAD Workbench PlugIn package not present.  To utilize the interface, please install the package.");
                    }
                    else
                    {
                        bool bIfACADWBPlugInIsPresentInRegistry = true;

                        bool addInLoader = false;
                        // Unconfigure removes the add-in loader entry first, then deletes the
                        // registry XML; a removal failure is only logged here, and the XML
                        // deletion still runs.
                        if (_bUnconfigure)
                        {
                            addInLoader = dwg.RemoveFromAddinLoader(_bConfigForOnlyAdminUser);
                            
                            if (!addInLoader)
                                MessageLogger.WriteMessageLineToLog("RemoveFromAddinLoader failed to clean-up Plug-In.  This may be due to AutoCAD having a lock on the MelmedexWB .bundle folder  ");

                            bSuccess = dwg.deleteMelvirenRegistryXML(_bConfigForOnlyAdminUser, ref bIsSpatialInstalled);
                        }
                        else  //Config
                        {
                            // Configure writes the registry XML, then the component XML (its
                            // result is not checked), then sets up the add-in loader, whose result
                            // is kept in addInLoader.
                            bSuccess = dwg.createMelvirenRegistryXML2(
                                    dwg.getDllPath(), _bConfigForOnlyAdminUser, dwg.getProgId(_bConfigureACADSpatial),
                                                    eSupportedCADTypes.AutoCAD, _bIsAdmin, _bIsAdminInstall,
                                                    _bIsNetworkInstall, "AutoCAD", null, _bIsUNIX);

                            dwg.createComponentXML(_bIsAdmin, _bIsAdminInstall, _bConfigForOnlyAdminUser, _bIsNetworkInstall);

                            addInLoader = dwg.SetupForAddinLoader(_bConfigForOnlyAdminUser);
                        }

                        string strAutoCADRelease = null;
                        // If the add-in loader step failed, this block reports the failure without
                        // consulting bSuccess; these lines are not echoed to the console.
                        if (!addInLoader)
                        {
                            if (_bUnconfigure)
                            {
                                if (bIfACADWBPlugInIsPresentInRegistry)
                                {
                                    string strMessage = "ACAD Workbench PlugIn" + dwg.getLocalizedString("UNCONFIG_FAIL");
                                    _configurationResultsStr += strMessage + Environment.NewLine;
                                    MessageLogger.WriteMessageLineToLog(strMessage);
                                    _errorsString += strMessage;
                                }
                                else
                                {
                                    string strMessage = "ACAD Workbench PlugIn" + dwg.getLocalizedString("NOT_CONFIG");
                                    _configurationResultsStr += strMessage + Environment.NewLine;
                                    MessageLogger.WriteMessageLineToLog(strMessage);
                                }
                            }
                            else
                            {
                                // A configure failure goes to the results, the errors and the log.
                                string strMessage = "ACAD Workbench PlugIn" + dwg.getLocalizedString("CONFIG_FAIL");
                                _configurationResultsStr += strMessage + Environment.NewLine;
                                _errorsString += strMessage;
                                MessageLogger.WriteMessageLineToLog(strMessage);
                            }
                        }
                        else
                        {
                            // When the add-in loader succeeded, a false registry result still
                            // counts as failure.
                            if (!bSuccess || !addInLoader)
                            {
                                string strMessage = "ACAD Workbench PlugIn";
                                if (_bUnconfigure)
                                {
                                    // In unconfigure, the bIsSpatialInstalled value filled in by
                                    // deleteMelvirenRegistryXML picks the wording: false gives
                                    // UNCONFIG_FAIL, true gives NOT_CONFIG. Either way, the text
                                    // is added to the errors.
                                    if (!bIsSpatialInstalled)
                                    {
                                        strMessage += dwg.getLocalizedString("UNCONFIG_FAIL") + Environment.NewLine;
                                        Console.WriteLine("{0}", strMessage);
                                    }
                                    else
                                    {
                                        strMessage += dwg.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                                        Console.WriteLine("{0}", strMessage);
                                    }
                                }
                                else
                                {
                                    strMessage += dwg.getLocalizedString("CONFIG_FAIL") + Environment.NewLine;
                                    Console.WriteLine("{0}", strMessage);
                                }
                                _errorsString += strMessage;
                                _configurationResultsStr += strMessage + Environment.NewLine;
                                MessageLogger.WriteMessageLineToLog(strMessage);
                                MessageLogger.WriteMessageLineToLog("");
                            }
                            else
                            {
                                // Success in plug-in mode sets AutoCADReader false, so a later
                                // network run keeps the plug-in mode; AutoCADConfigured follows
                                // the direction.
                                string strMessage = "ACAD Workbench PlugIn";
                                if (_bUnconfigure)
                                {
                                    strMessage += dwg.getLocalizedString("UNCONFIG_SUCCESS");
                                    Console.WriteLine("{0}", strMessage);
                                    packageConfigState.AutoCADConfigured = false;
                                    packageConfigState.AutoCADReader = false;
                                }
                                else
                                {
                                    // After a successful configure, a version value from
                                    // getAutoCADVersion below 20 adds a localized
                                    // unsupported-version warning line to the results.
                                    strMessage += dwg.getLocalizedString("CONFIG_SUCCESS");
                                    packageConfigState.AutoCADConfigured = true;
                                    packageConfigState.AutoCADReader = false;
                                    Console.WriteLine("{0}", strMessage);
                                    
                                    //Check for supported ACAD version.
                                    if (dwg.getAutoCADVersion() < 20)
                                        strAutoCADRelease = dwg.getLocalizedString("UNSUPPORTED_VERSION_WARN") + "AutoCAD 2014 or earlier" + Environment.NewLine;
                                }
                                _configurationResultsStr += strMessage + Environment.NewLine;

                                // The warning, when present, follows the success line in the
                                // results and is also written to the console and the log.
                                if (!string.IsNullOrEmpty(strAutoCADRelease))
                                {
                                    _configurationResultsStr += strAutoCADRelease;
                                    MessageLogger.WriteMessageLineToLog(strMessage);
                                    MessageLogger.WriteMessageLineToLog(" ");
                                    Console.WriteLine("{0}", strAutoCADRelease);
                                    MessageLogger.WriteMessageLineToLog(strAutoCADRelease);
                                }
                                else
                                {
                                    MessageLogger.WriteMessageLineToLog(strMessage);
                                    MessageLogger.WriteMessageLineToLog(" ");
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // failed to configure
                String strMessage = "ACAD Workbench ";
                // A DWGConfig is built here only for the localized strings, since the one in the
                // try block is out of scope.
                DWGConfig dwg = new DWGConfig(_bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, _bIsWindowsXP);
                // The label and failure text follow the spatial flag and the direction as they
                // stood when the exception was thrown.
                if (_bConfigureACADSpatial)
                {
                    strMessage += "Reader";
                    if (_bUnconfigure)
                        strMessage += dwg.getLocalizedString("UNCONFIG_FAIL");
                    else
                        strMessage += dwg.getLocalizedString("CONFIG_FAIL");
                    _errorsString += strMessage;
                }
                else
                {
                    strMessage += "PlugIn";
                    if (_bUnconfigure)
                        strMessage += dwg.getLocalizedString("UNCONFIG_FAIL");
                    else
                        strMessage += dwg.getLocalizedString("CONFIG_FAIL");
                }
                // The failure line goes to the errors, the results, the console and the log.
                _errorsString += strMessage;
                _configurationResultsStr += strMessage + Environment.NewLine;
                Console.WriteLine("{0}", strMessage);
                MessageLogger.WriteMessageLineToLog(strMessage);
            }
        }

        /// <summary>
        /// Configures the Revit plug-in. Unconfigure removes the add-in file and the registry XML.
        /// Configure writes the registry XML, the component XML and the add-in file. Every step
        /// must succeed for a success line.
        /// </summary>
        private void configureRevit(ref InstalledConfiguredPackages packageConfigState)
        {
            try
            {
                MessageLogger.WriteMessageLineToLog("<<Revit Workbench PlugIn>>");

                bool bRevitWBPluginIsInstalled = false;

                // The plug-in path is built under the AWP root. For root R it becomes
                // R\aisol\CADIntegration\Revit\winx64\WBPlugInRevit.dll.
                String strWbDllPath = ReleaseValues.GetAWPRoot() + @"\" + "aisol" + @"\" + "CADIntegration" + @"\" + "Revit" + @"\" + "winx64" + @"\" + "WBPlugInRevit.dll";

                // The plug-in DLL's existence alone decides whether Revit is configured at all.
                if (System.IO.File.Exists(strWbDllPath))
                    bRevitWBPluginIsInstalled = true;

                RevitConfig rc = new RevitConfig(_bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, _bConfigForOnlyAdminUser);

                // With no plug-in DLL, NOT_CONFIG is written to the results and nothing goes to
                // the errors.
                if (!bRevitWBPluginIsInstalled)
                {
                    string strMessage = "Revit Workbench PlugIn" + rc.getLocalizedString("NOT_CONFIG");
                    _configurationResultsStr += strMessage + Environment.NewLine;
                    MessageLogger.WriteMessageLineToLog("Revit Workbench PlugIn package not present.  To utilize the interface, please install the package.");
                    string stateChanged = "Revit Workbench PlugIn" + rc.getLocalizedString("NOT_CONFIG");
                    _configurationResultsStr += stateChanged + Environment.NewLine;
                }
                else
                {
                    if (_bUnconfigure)
                    {
                        // Both unconfigure steps always run; success requires both to return true.
                        Boolean bRemoveAddinFileSuccessful = rc.removeAddinFile();
                        Boolean bGenericRevitUnconfigurationSuccessful;
                        // This overload also takes _logWriterPath.
                        bGenericRevitUnconfigurationSuccessful = rc.deleteMelvirenRegistryXML(_logWriterPath, _bConfigForOnlyAdminUser);
                        if (bRemoveAddinFileSuccessful && (bGenericRevitUnconfigurationSuccessful != false))
                        {
                            String stateChanged = "Revit Workbench PlugIn" + rc.getLocalizedString("UNCONFIG_SUCCESS");
                            _configurationResultsStr += stateChanged + Environment.NewLine;
                        }
                        else
                        {
                            String stateChanged = "Revit Workbench PlugIn" + rc.getLocalizedString("UNCONFIG_FAIL");
                            _configurationResultsStr += stateChanged + Environment.NewLine;
                            _errorsString += stateChanged;
                        }
                    }
                    else //Config
                    {
                        // All three configure steps run even if an earlier one fails, so partial
                        // setup can remain on failure.
                        bool bGenericRevitConfigurationSuccessful = rc.createMelvirenRegistryXML2(
                            rc.getDllPath(), _bConfigForOnlyAdminUser, rc.getProgId(),
                            eSupportedCADTypes.Revit, _bIsAdmin, _bIsAdminInstall,
                            _bIsNetworkInstall, "Revit", null, _bIsUNIX);

                        bool bComponentCreationSuccessful = rc.createComponentXML(_bIsAdmin, _bIsAdminInstall, _bConfigForOnlyAdminUser, _bIsNetworkInstall);
                        bool bAddinSuccessful = rc.createAddinFile();
                        // Success requires all three results to be true; any false gives
                        // CONFIG_FAIL in both the results and the errors.
                        if (bGenericRevitConfigurationSuccessful && bComponentCreationSuccessful != false && bAddinSuccessful != false)
                        {
                            String stateChanged = "Revit Workbench PlugIn" + rc.getLocalizedString("CONFIG_SUCCESS");
                            _configurationResultsStr += stateChanged + Environment.NewLine;
                        }
                        else
                        {
                            String stateChanged = "Revit Workbench PlugIn" + rc.getLocalizedString("CONFIG_FAIL");
                            _configurationResultsStr += stateChanged + Environment.NewLine;
                            _errorsString += stateChanged;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                reportConfigurationException("Revit Workbench PlugIn", e);
            }
        }


        //Added New CED configuration
        private void configureCreoElementsDirect(ref InstalledConfiguredPackages packageConfigState)
        {
            // Configures the Creo Elements/Direct plug-in. The Windows registration runs first in
            // both directions, then the registry XML is created or deleted, and the config file is
            // updated only if both succeeded. Only that branch changes CoCreateConfigured.
            try
            {
                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                MessageLogger.WriteMessageLineToLog("<<Creo Elements/Direct Workbench PlugIn>>");

                string strPlugin = "CED Workbench PlugIn";
                // The OSDMConfig receives the shared package state by ref, together with the admin
                // and network settings.
                OSDMConfig osdm = new OSDMConfig(_bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, ref packageConfigState);

                // winRegister receives the mode flag, so the same call registers or unregisters
                // the plug-in DLL.
                bool bRegSucc = osdm.winRegister(osdm.getDllPath(), _bUnconfigure, _bIsNetworkInstall);

                bool bWBSucc;
                // This createMelvirenRegistryXML2 overload takes _logWriterPath first, and it uses
                // "OneSpaceDesigner" as the product name.
                if (_bUnconfigure)
                    bWBSucc = osdm.deleteMelvirenRegistryXML(_bConfigForOnlyAdminUser);
                else
                    bWBSucc = osdm.createMelvirenRegistryXML2(_logWriterPath, osdm.getDllPath(), _bConfigForOnlyAdminUser, osdm.getProgId(),
                        eSupportedCADTypes.CreoElementsDirect, _bIsAdmin, _bIsAdminInstall,
                        _bIsNetworkInstall, "OneSpaceDesigner", null, _bIsUNIX);

                // Both the registration and the registry XML results must be true before the
                // config file is touched.
                if (bWBSucc && (bRegSucc != false))
                {
                    // updateCfgFile gets the direction; its result alone chooses between success
                    // wording and NOT_CONFIG.
                    if (osdm.updateCfgFile(_bUnconfigure))
                    {
                        if (!_bUnconfigure)
                        {
                            _configurationResultsStr += strPlugin + osdm.getLocalizedString("CONFIG_SUCCESS") + Environment.NewLine;
                            Console.WriteLine("{0} {1}", strPlugin, osdm.getLocalizedString("CONFIG_SUCCESS"));
                            packageConfigState.CoCreateConfigured = true;
                        }
                        else
                        {
                            _configurationResultsStr += strPlugin + osdm.getLocalizedString("UNCONFIG_SUCCESS") + Environment.NewLine;
                            Console.WriteLine("{0} {1}", strPlugin, osdm.getLocalizedString("UNCONFIG_SUCCESS"));
                            packageConfigState.CoCreateConfigured = false;
                        }
                    }
                    else
                    {
                        // A false config-file update is reported as NOT_CONFIG, not as an error,
                        // and CoCreateConfigured is set false in both directions.
                        _configurationResultsStr += strPlugin + osdm.getLocalizedString("NOT_CONFIG") + Environment.NewLine;
                        Console.WriteLine("{0} {1}", strPlugin, osdm.getLocalizedString("NOT_CONFIG"));
                        packageConfigState.CoCreateConfigured = false;
                    }
                }
                else
                {
                    // On a registration or XML failure, CoCreateConfigured is unchanged, and the
                    // results and errors get the failure text with the REG_ERR text appended.
                    if (!_bUnconfigure)
                    {
                        string str = strPlugin + osdm.getLocalizedString("CONFIG_FAIL") + "  --  "
                                        + osdm.getLocalizedString("REG_ERR") + Environment.NewLine;
                        _configurationResultsStr += str;
                        _errorsString += str;
                        Console.WriteLine("{0} {1} -- {2}", strPlugin, osdm.getLocalizedString("NOT_CONFIG"), osdm.getLocalizedString("REG_ERR"));
                    }
                    else
                    {
                        string str = strPlugin + osdm.getLocalizedString("UNCONFIG_FAIL") + "  --  "
                                        + osdm.getLocalizedString("REG_ERR") + Environment.NewLine;
                        _configurationResultsStr += str;
                        _errorsString += str;
                        Console.WriteLine("{0} {1} -- {2}", strPlugin, osdm.getLocalizedString("UNCONFIG_FAIL"), osdm.getLocalizedString("REG_ERR"));
                    }
                }
            }
            catch (Exception e)
            {
                // An exception leaves CoCreateConfigured at its earlier value and is reported
                // through the shared exception path.
                reportConfigurationException("CED Workbench PlugIn", e);
            }
        }
    }
}
