/*
 * Configures or unconfigures individual CAD plugins and writes the diagnostic header of the log.
 * Most configure methods build a helper object (SpaceClaimConfigurationManager, SEConfig,
 * TeamcenterConfig or CADConfig) and run a registration step or a registry XML step, chosen by an
 * unconfigure flag. Each outcome becomes a result line, made of a fixed label plus a localized
 * status string. That line is appended to _configurationResultsStr, most failures are also
 * appended to _errorsString, and the outcome is recorded in the InstalledConfiguredPackages passed
 * by ref. Instance flags such as _bUnconfigure, _bIsAdmin and _bIsNetworkInstall are shared input
 * to all of these methods, and registerReaderHostCat5 and registerCatiaV5SpatialDlls overwrite two
 * of them.
 */
using System;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.XPath;
using System.IO;
using Microsoft.Win32;

namespace CADConfigurationUtility
{
    using System.IO;
    using System.Diagnostics;

    /// <summary>
    /// CAD Configuration and Unconfiguration Wizard for simulation products.
    /// </summary>
    public partial class CadEnvironment
    {
        /// <summary>
        /// Configures or unconfigures the SpaceClaim plugin, depending on _bUnconfigure. It records
        /// the outcome in packageConfigState.SpaceClaimConfigured and, on a pass without
        /// exceptions, appends one result line to _configurationResultsStr. The method may fill in
        /// _spaceClaimType when it is still NotSelected, so later calls take the stored type
        /// instead of detecting it again.
        /// </summary>
        private void configureSpaceClaim(ref InstalledConfiguredPackages packageConfigState)
        {
            // This outer try surrounds both the flag switch and its restore. An exception that
            // escapes the inner block ends the method without adding a result line.
            try
            {
                // On an unconfigure run where SpaceClaim was not named on the command line,
                // SpaceClaim is switched off for this call only. The check at the end switches it back on.
                if (_bUnconfigureSpecified && !_bCommandArgSCDM)
                {
                    _bConfigureSpaceClaim = false;
                }

                if (_bConfigureSpaceClaim)
                {
                    try
                    {
                        // Both flags start false, so a path that never sets one counts as a
                        // failure. Success below needs both: the controller registry update and
                        // the registry XML step.
                        bool bSeDirRegResult = false, bSxpXmlSuccess = false;

                        // Support for both SCDM and SCE
                        // Nee to create an object for initialization..
                        SpaceClaimConfigurationManager SCManager = new SpaceClaimConfigurationManager(_bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall);

                        // The separator and section title mark where the SpaceClaim entries begin
                        // in the shared log.
                        MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                        MessageLogger.WriteMessageLineToLog("<<SpaceClaim PlugIn>>");

                        // The formatted release number is passed to both Initialize calls below.
                        string releaseNumber = ReleaseValues.GetReleaseNumberFormatted();

                        // Initialize the configuration object for SpaceClaim. Since this method can be called independetnly of the main function to
                        //re-initialize sometimes..

                        SCManager.Initialize(releaseNumber, true);
                        // Updates the controller registry keys for the current _spaceClaimType and
                        // direction (configure or unconfigure). The boolean result is half of the
                        // success test used further down.
                        bSeDirRegResult = SCManager.UpdateCADControllerRegistryKeys(_spaceClaimType, _bUnconfigure);
                        // Initialize runs a second time after the registry keys are updated, so
                        // the presence properties read below reflect the object as it stands after
                        // that update.
                        SCManager.Initialize(releaseNumber, true);

                        //Write XML registry entries
                        bool bSCFound = false;

                        // When neither product is reported present, bSCFound stays false. The
                        // method then writes only a NOT_CONFIG line and leaves
                        // packageConfigState.SpaceClaimConfigured unchanged.
                        if (!SCManager.IsSpaceClaimDirectModelerPresent && !SCManager.IsSpaceClaimEngineeringPresent)
                        {
                            // The Registry Keys--- HKLM...13.0/Settings...Applications/SCDM & SCE are not valid now,,
                            MessageLogger.WriteMessageLineToLog("Neither SCE or SCDM are present");
                        }
                        else
                        {
                            bSCFound = true;
                        }

                        // Every branch below assigns resultLine before the shared logging step,
                        // whichever way the flags combine.
                        string resultLine;

                        if (bSCFound)
                        {
                            // A configure creates the registry XML entries and an unconfigure
                            // deletes them. Either result lands in bSxpXmlSuccess.
                            if (!_bUnconfigure)
                            {
                                // The first argument and one later argument are passed as null.
                                // The prog id comes from SCManager, and the type is
                                // eSupportedCADTypes.SpaceClaim.
                                bSxpXmlSuccess = SCManager.createMelvirenRegistryXML2(null, _bConfigForOnlyAdminUser, SCManager.ProgId, eSupportedCADTypes.SpaceClaim,
                                    _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, "SpaceClaim", null, _bIsUNIX);
                            }
                            else
                            {
                                bSxpXmlSuccess = SCManager.deleteMelvirenRegistryXML(_bConfigForOnlyAdminUser);
                            }

                            if (!_bUnconfigure)
                            {
                                // The test `bSxpXmlSuccess != false` is the same as testing for
                                // true. Both the registry update and the XML step must have
                                // succeeded.
                                if (bSeDirRegResult && bSxpXmlSuccess != false)
                                {
                                    // When no type was chosen, the type is taken from what is
                                    // present: Engineering wins whenever it is found, otherwise
                                    // DirectModeler. The choice is stored in _spaceClaimType. For
                                    // example, with both present and NotSelected, the line reads
                                    // "SCE" and _spaceClaimType becomes Engineering.
                                    if (_spaceClaimType == eSpaceClaimConfigurationSource.NotSelected)
                                    {
                                        if (SCManager.IsSpaceClaimEngineeringPresent)
                                        {
                                            resultLine = "SCE  Workbench PlugIn" + SCManager.getLocalizedString("CONFIG_SUCCESS") + System.Environment.NewLine;
                                            _spaceClaimType = eSpaceClaimConfigurationSource.Engineering;
                                        }
                                        else
                                        {
                                            resultLine = "SCDM  Workbench  PlugIn" + SCManager.getLocalizedString("CONFIG_SUCCESS") + System.Environment.NewLine;
                                            _spaceClaimType = eSpaceClaimConfigurationSource.DirectModeler;
                                        }
                                    }
                                    else if (_spaceClaimType == eSpaceClaimConfigurationSource.Engineering)
                                    {
                                        resultLine = "SCE  Workbench PlugIn" + SCManager.getLocalizedString("CONFIG_SUCCESS") + System.Environment.NewLine;
                                    }
                                    else
                                    {
                                        resultLine = "SCDM  Workbench  PlugIn" + SCManager.getLocalizedString("CONFIG_SUCCESS") + System.Environment.NewLine;
                                    }
                                    // SpaceClaimConfigured becomes true only on this
                                    // configure-success path.
                                    packageConfigState.SpaceClaimConfigured = true;
                                }
                                else
                                {
                                    // The failure path resolves a NotSelected type the same way as
                                    // the success path, so a retry in the same run uses the stored
                                    // type. Each failure line is also appended to _errorsString.
                                    if (_spaceClaimType == eSpaceClaimConfigurationSource.NotSelected)
                                    {
                                        if (SCManager.IsSpaceClaimEngineeringPresent)
                                        {
                                            resultLine = "SCE  Workbench PlugIn" + SCManager.getLocalizedString("CONFIG_FAIL") + System.Environment.NewLine;
                                            _spaceClaimType = eSpaceClaimConfigurationSource.Engineering;
                                            _errorsString = _errorsString + resultLine;
                                        }
                                        else
                                        {
                                            resultLine = "SCDM  Workbench PlugIn" + SCManager.getLocalizedString("CONFIG_FAIL") + System.Environment.NewLine;
                                            _spaceClaimType = eSpaceClaimConfigurationSource.DirectModeler;
                                            _errorsString = _errorsString + resultLine;
                                        }
                                    }
                                    else
                                    {
                                        if (_spaceClaimType == eSpaceClaimConfigurationSource.Engineering)
                                        {
                                            resultLine = "SCE  Workbench PlugIn" + SCManager.getLocalizedString("CONFIG_FAIL") + System.Environment.NewLine;
                                        }
                                        else
                                        {
                                            resultLine = "SCDM  Workbench PlugIn" + SCManager.getLocalizedString("CONFIG_FAIL") + System.Environment.NewLine;
                                        }
                                        _errorsString = _errorsString + resultLine;
                                    }
                                    // After a failed configure, the state records the plugin as
                                    // not configured.
                                    packageConfigState.SpaceClaimConfigured = false;
                                }
                            }
                            else
                            {
                                // On unconfigure, a NotSelected type is used only to choose the
                                // label. Unlike the configure path, _spaceClaimType is left as it
                                // was.
                                if (bSeDirRegResult && bSxpXmlSuccess != false)
                                {
                                    if (_spaceClaimType == eSpaceClaimConfigurationSource.NotSelected)
                                    {
                                        if (SCManager.IsSpaceClaimEngineeringPresent)
                                        {
                                            resultLine = "SCE  Workbench PlugIn" + SCManager.getLocalizedString("UNCONFIG_SUCCESS") + System.Environment.NewLine;
                                        }
                                        else
                                        {
                                            resultLine = "SCDM  Workbench PlugIn" + SCManager.getLocalizedString("UNCONFIG_SUCCESS") + System.Environment.NewLine;
                                        }
                                    }
                                    else if (_spaceClaimType == eSpaceClaimConfigurationSource.Engineering)
                                    {
                                        resultLine = "SCE  Workbench PlugIn" + SCManager.getLocalizedString("UNCONFIG_SUCCESS") + System.Environment.NewLine;
                                    }
                                    else
                                    {
                                        resultLine = "SCDM  Workbench PlugIn" + SCManager.getLocalizedString("UNCONFIG_SUCCESS") + System.Environment.NewLine;
                                    }
                                    // After a successful unconfigure the plugin is recorded as not
                                    // configured. A failed unconfigure below sets the flag to
                                    // true, so the state still shows it as configured.
                                    packageConfigState.SpaceClaimConfigured = false;
                                }
                                else
                                {
                                    // Each unconfigure failure line is appended to _errorsString,
                                    // the same as on the configure path.
                                    if (_spaceClaimType == eSpaceClaimConfigurationSource.NotSelected)
                                    {

                                        if (SCManager.IsSpaceClaimEngineeringPresent)
                                        {
                                            resultLine = "SCE  Workbench PlugIn" + SCManager.getLocalizedString("UNCONFIG_FAIL") + System.Environment.NewLine;
                                        }
                                        else
                                        {
                                            resultLine = "SCDM  Workbench PlugIn" + SCManager.getLocalizedString("UNCONFIG_FAIL") + System.Environment.NewLine;
                                        }
                                        _errorsString = _errorsString + resultLine;
                                    }
                                    else
                                    {
                                        if (_spaceClaimType == eSpaceClaimConfigurationSource.Engineering)
                                        {
                                            resultLine = "SCE  Workbench PlugIn" + SCManager.getLocalizedString("UNCONFIG_FAIL") + System.Environment.NewLine;
                                        }
                                        else
                                        {
                                            resultLine = "SCDM  Workbench PlugIn" + SCManager.getLocalizedString("UNCONFIG_FAIL") + System.Environment.NewLine;
                                        }
                                        _errorsString = _errorsString + resultLine;
                                    }
                                    packageConfigState.SpaceClaimConfigured = true;
                                }
                            }
                        }
                        else
                        {
                            // When neither product is present, the line is NOT_CONFIG. It carries
                            // the SCDM label whatever _spaceClaimType holds, and it is not added
                            // to _errorsString.
                            resultLine = "SCDM  Workbench  PlugIn" + SCManager.getLocalizedString("NOT_CONFIG") + System.Environment.NewLine;
                        }

                        // The result line goes to the log, the cumulative results string and the
                        // console. Console.Write adds no newline of its own, because resultLine
                        // already ends with one.
                        MessageLogger.WriteMessageLineToLog(resultLine);
                        _configurationResultsStr = _configurationResultsStr + resultLine;
                        Console.Write(resultLine);
                    }
                    catch (Exception e)
                    {
                        // After an exception, only its text is logged. No result line is added,
                        // packageConfigState is left as it was, and the flag restore below still
                        // runs.
                        MessageLogger.WriteMessageLineToLog("ex: " + e.ToString());
                    }
                }

                // Restores the flag cleared at the start, so the next pass starts with SpaceClaim
                // enabled again. This runs even when configuration fails, because the inner catch
                // handles every exception from that block.
                if (_bUnconfigureSpecified && !_bCommandArgSCDM)
                {
                    _bConfigureSpaceClaim = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Configures the plugins for the Solid Edge workbench, SE proper,, and the Solid Edge Reader which now must be
        /// configured in addition to the proper workbench. Regardless of the Solid Edge version,, the Solid edge plugin
        /// can read any Solid Edge part file created by an earlier version, but cannot read files created by newer version.
        /// The remediation is to install the Solid Edge Reader, which returns the version to the version of the part files this
        /// solid edge workbench plugin can read. This call also sets the internal flag to configure the spatial after proceeding
        /// with the the SE proper product configuration.
        /// </summary>
        /// <param name="readers"></param>
        /// <param name="packageConfigState"></param>
        private void configureSolidEdge(Readers readers, ref InstalledConfiguredPackages packageConfigState)
        {
            // When called from the wizard,,we never want to configure the spatial
            // code battle, this is a network deployment, but when called directly from the
            // command prompt the true configuration flag allows us to intelligently configure the spatial
            // based on whether the normal configuration went ok.

	      try
            {
                // If doing network based wizard launched from server, the Spatial must get configured also
                if (_bIsNetworkInstall && _bConfigIniatiedFromGUI == false && _bCommandArgSE == false)
                {
                    // On a network install that was not started from the GUI, and where SE was not
                    // named on the command line, the reader or normal path is chosen from the
                    // previously recorded SolidEdgeReader state rather than from the caller's
                    // flag.
                    if (packageConfigState.SolidEdgeReader)
                    {
                        _bConfigureSESpatial = true;
                    }
                    else
                    {
                        _bConfigureSESpatial = false;
                    }
                }

                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                // The section title in the log depends on which of the two paths, reader or normal
                // plugin, this call takes.
                if (_bConfigureSESpatial)
                {
                    MessageLogger.WriteMessageLineToLog("<<Solid Edge Reader>>");
                }
                else
                {
                    MessageLogger.WriteMessageLineToLog("<<Solid Edge PlugIn>>");
                }


		      // The SEConfig object is built with the current _bConfigureSESpatial value, and
		      // packageConfigState is passed by ref. This happens before the path is chosen below.
		      SEConfig SEConfigObject = new SEConfig( _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, _bConfigureSESpatial, ref packageConfigState);

                // On the normal path, a missing plugin DLL makes the result NOT_CONFIG. That line
                // goes to the console and the results string only, not to the log or
                // _errorsString, and SolidEdgeConfigured is set false. The reader path skips this
                // file check.
                if ((File.Exists(SEConfigObject.getDllPath()) == false) && (!_bConfigureSESpatial))
                {
                    Console.WriteLine("SE  Workbench PlugIn" + SEConfigObject.getLocalizedString("NOT_CONFIG"));
                    _configurationResultsStr = _configurationResultsStr + "SE  Workbench PlugIn" + SEConfigObject.getLocalizedString("NOT_CONFIG") + System.Environment.NewLine;
                    packageConfigState.SolidEdgeConfigured = false;
                }
                else
                {
                    // On every branch below, rStringOut is assigned before the shared log and
                    // console writes at the end of the method.
                    bool bSEConfigureSuccess = false;
                    bool bReaderFound = false;
                    string rStringOut;

                    if (_bConfigureSESpatial == false)
                    {
                        #region CONFIGURE_SE_NORMAL_PRODUCT

                        bool bSERegistered = false;
                        // A non-admin run that is part of a product configuration on a network
                        // install skips winRegister and treats registration as done. It then goes
                        // straight to the registry XML step.
                        if (_bProductConfigurationInitiated && !_bIsAdmin && _bIsNetworkInstall)
                        {
                            bSERegistered = true;
                            string warnMsg = SEConfigObject.getLocalizedString("WARNING");
                            warnMsg = warnMsg + "  Solid Edge: " + SEConfigObject.getLocalizedString("ADMIN_CONFIG_NEEDED_WARN");
                        }
                        else
                        {
                            // winRegister receives the DLL path and the unconfigure flag. Its
                            // result decides whether the registry XML step runs at all.
                            bSERegistered = SEConfigObject.winRegister(SEConfigObject.getDllPath(), _bUnconfigure, _bIsNetworkInstall);
                        }

                        if (bSERegistered == true)
                        {
                            if (_bUnconfigure)
                            {
                                // Unconfigure deletes the registry XML entries for the current
                                // user scope given by _bConfigForOnlyAdminUser.
                                bSEConfigureSuccess = SEConfigObject.deleteMelvirenRegistryXML(_bConfigForOnlyAdminUser, ref bReaderFound);
                            }
                            else //Call this stage to register SE- reregisters SE wb plugin, spatial plugin and reader..fewer issues, though some messages may be confusing
                            {
                                // The configure call passes the DLL from readers. The prog id is
                                // taken for the normal plugin, because _bConfigureSESpatial is
                                // false on this path, and the type is
                                // eSupportedCADTypes.SolidEdge.
                                bSEConfigureSuccess = SEConfigObject.createMelvirenRegistryXML2(readers.getDll(), _bConfigForOnlyAdminUser, SEConfigObject.getProgId(_bConfigureSESpatial),
                                                                                           eSupportedCADTypes.SolidEdge, _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, "Solid Edge", null, _bIsUNIX);
                            }


                            // Only the outcome of the XML step is logged here, as success or
                            // failure. The winRegister result was already checked before this
                            // point.
                            if (bSEConfigureSuccess)
                            {
                                MessageLogger.WriteMessageLineToLog("SE Plug-In -- Melviren Registration Success");
                                if (_bUnconfigure)
                                {
                                    rStringOut = "SE  Workbench PlugIn" + SEConfigObject.getLocalizedString("UNCONFIG_SUCCESS") + System.Environment.NewLine;
                                    // A successful unconfigure clears both the configured flag and
                                    // the reader flag.
                                    packageConfigState.SolidEdgeConfigured = false;
                                    packageConfigState.SolidEdgeReader = false;
                                }
                                else
                                {
                                    rStringOut = "SE  Workbench PlugIn" + SEConfigObject.getLocalizedString("CONFIG_SUCCESS") + System.Environment.NewLine;
                                    packageConfigState.SolidEdgeConfigured = true;
                                    // A successful normal-plugin configure records that the reader
                                    // is not in use. The reader path below sets this value
                                    // to true.
                                    packageConfigState.SolidEdgeReader = false;
                                }
                            }
                            else
                            {
                                // On a failed XML step packageConfigState is left unchanged, and
                                // the line goes to _errorsString as well as to the results.
                                MessageLogger.WriteMessageLineToLog("SE Plug-In -- Melviren Registration Failure");
                                if (_bUnconfigure)
                                {
                                    rStringOut = "SE  Workbench PlugIn" + SEConfigObject.getLocalizedString("UNCONFIG_FAIL") + System.Environment.NewLine;
                                }
                                else
                                {
                                    rStringOut = "SE  Workbench PlugIn" + SEConfigObject.getLocalizedString("CONFIG_FAIL") + System.Environment.NewLine;
                                }
                                _errorsString = _errorsString + rStringOut;
                            }
                        }
                        else
                        {
                            // When registration fails, the XML step never runs. The line adds the
                            // REG_ERR text after " -- " so it can be told apart from an XML
                            // failure.
                            if (_bUnconfigure)
                            {
                                rStringOut = "SE  Workbench PlugIn" + SEConfigObject.getLocalizedString("UNCONFIG_FAIL") + " -- "
                                             + SEConfigObject.getLocalizedString("REG_ERR") + System.Environment.NewLine;
                            }
                            else
                            {
                                rStringOut = "SE  Workbench PlugIn" + SEConfigObject.getLocalizedString("CONFIG_FAIL") + " -- "
                                             + SEConfigObject.getLocalizedString("REG_ERR") + System.Environment.NewLine;
                            }
                            _errorsString = _errorsString + rStringOut;
                        }
                        #endregion CONFIGURE_SE_NORMAL_PRODUCT
                        // The normal path appends to the results string here, after the region.
                        // The reader path does the same inside its own region.
                        _configurationResultsStr = _configurationResultsStr + rStringOut;
                    }
                    else
                    {
                        #region CONFIGURE_SE_READER
                        // The reader path does anything only when readers reports its spatial DLL
                        // as present. Otherwise it writes a NOT_CONFIG line without touching
                        // packageConfigState or _errorsString.
                        if (readers.testSpatialDllExistance())
                        {
                            if (_bUnconfigure)
                            {
                                bSEConfigureSuccess = SEConfigObject.deleteMelvirenRegistryXML(_bConfigForOnlyAdminUser, ref bReaderFound);
                            }
                            else
                            {
                                // This call passes _logWriterPath as an extra first argument,
                                // which the normal path does not, and registers the type
                                // eSupportedCADTypes.SolidEdgeSpatial with the reader prog id.
                                bSEConfigureSuccess = SEConfigObject.createMelvirenRegistryXML2(_logWriterPath, readers.getDll(), _bConfigForOnlyAdminUser,
                                                                                           SEConfigObject.getProgId(_bConfigureSESpatial),
                                                                                           eSupportedCADTypes.SolidEdgeSpatial, _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, "Solid Edge", null,_bIsUNIX);
                            }

                            if (bSEConfigureSuccess)
                            {
                                if (_bUnconfigure)
                                {
                                    // A successful reader unconfigure sets SolidEdgeConfigured
                                    // false but leaves SolidEdgeReader true. On a later network
                                    // pass, the check at the start of the method reads that true
                                    // value and sends the run back down the reader path.
                                    rStringOut = "SE  Workbench Reader" + SEConfigObject.getLocalizedString("UNCONFIG_SUCCESS") + System.Environment.NewLine;
                                    packageConfigState.SolidEdgeConfigured = false;
                                    packageConfigState.SolidEdgeReader = true;
                                }
                                else
                                {
                                    rStringOut = "SE  Workbench Reader" + SEConfigObject.getLocalizedString("CONFIG_SUCCESS") + System.Environment.NewLine;
                                    packageConfigState.SolidEdgeConfigured = true;
                                    packageConfigState.SolidEdgeReader = true;
                                }
                            }
                            else
                            {
                                // A failed reader step leaves packageConfigState unchanged and
                                // appends its line to _errorsString.
                                if (_bUnconfigure)
                                {
                                    rStringOut = "SE  Workbench Reader" + SEConfigObject.getLocalizedString("UNCONFIG_FAIL") + System.Environment.NewLine;
                                }
                                else
                                {
                                    rStringOut = "SE  Workbench Reader" + SEConfigObject.getLocalizedString("CONFIG_FAIL") + System.Environment.NewLine;
                                }
                                _errorsString = _errorsString + rStringOut;
                            }
                        }
                        else if (_bUnconfigure)
                        {
                            rStringOut = "SE  Workbench Reader" + SEConfigObject.getLocalizedString("NOT_CONFIG") + System.Environment.NewLine;
                        }
                        else
                        {
                            rStringOut = "SE  Workbench Reader" + SEConfigObject.getLocalizedString("NOT_CONFIG") + System.Environment.NewLine;
                        }
                        _configurationResultsStr = _configurationResultsStr + rStringOut;
                        #endregion CONFIGURE_SE_READER
                    }
                    // The log and console writes here cover both paths. The early NOT_CONFIG case
                    // above bypasses them because it sits outside this else block.
                    MessageLogger.WriteMessageLineToLog(rStringOut);
                    Console.WriteLine(rStringOut);
                }
            }
            catch (Exception e)
            {
                // Any exception from building SEConfig or from the registration calls is passed to
                // reportConfigurationException under the plugin label, so the flags set before the
                // exception stay as they were.
                reportConfigurationException("SE  Workbench PlugIn", e);
            }
        }

        /// <summary>
        /// Method to configure Team center connection 
        /// it makes connection to teamcenter and
        /// sets environment variable
        /// </summary>
        /// <param name="packageConfigState"></param>
        private void configureTeamcenterConnection(ref InstalledConfiguredPackages packageConfigState)
        {
            try
            {
                // This label begins every Teamcenter result line, whether it goes to the results
                // string, the errors string or the console.
                string tcPlugin = "TC  Workbench PlugIn";

                // TeamcenterConfig receives the install location, the discriminator and the
                // platform flags. The configure or unconfigure direction is passed later, to
                // configProduct.
                TeamcenterConfig TCConfigObject = new TeamcenterConfig(_bIsAdmin,_bIsAdminInstall,_bConfigForOnlyAdminUser, _tcInstallLocation,_bIsNetworkInstall, _tcDiscriminator,_bIsUNIX);

                // flag to avoid writing false message in log file
                bool noInitialState = false;
                bool bPlugInNotInstalled = false;
                // configProduct reports through its ref arguments. noInitialState tells an
                // unconfigure there was nothing to remove, and bPlugInNotInstalled tells a configure the
                // product was not there to configure.
                bool configSuccess = TCConfigObject.configProduct(_bUnconfigure, ref noInitialState, ref bPlugInNotInstalled,_bSilentInstall);

                // On success, packageConfigState.TeamcenterConfigured mirrors the direction: true
                // after a configure and false after an unconfigure.
                if (configSuccess == true)
                {
                    if (_bUnconfigure)
                    {
                        _configurationResultsStr = _configurationResultsStr + tcPlugin + TCConfigObject.getLocalizedString("UNCONFIG_SUCCESS") +System.Environment.NewLine;
			        Console.WriteLine("{0} {1}", tcPlugin, TCConfigObject.getLocalizedString("UNCONFIG_SUCCESS"));
                        packageConfigState.TeamcenterConfigured = false;
                    }
                    else
                    {
                        _configurationResultsStr = _configurationResultsStr+ tcPlugin + TCConfigObject.getLocalizedString("CONFIG_SUCCESS") + System.Environment.NewLine;
			        Console.WriteLine("{0} {1}", tcPlugin, TCConfigObject.getLocalizedString("CONFIG_SUCCESS"));
                        packageConfigState.TeamcenterConfigured = true;
                    }
                }
                else if (_bUnconfigure)
                {
                    // A failed unconfigure with nothing to remove is reported as NOT_CONFIG rather
                    // than as an error.
                    if (noInitialState)
                    {
                        _configurationResultsStr = _configurationResultsStr + tcPlugin + TCConfigObject.getLocalizedString("NOT_CONFIG") + System.Environment.NewLine;
			        Console.WriteLine("{0} {1}", tcPlugin, TCConfigObject.getLocalizedString("NOT_CONFIG"));
                    }
                    else if (!noInitialState)
                    {
			          // A real unconfigure failure is always added to the results string. It
			          // reaches _errorsString and the console only when _bSilentInstall is false.
			          _configurationResultsStr = _configurationResultsStr + tcPlugin + TCConfigObject.getLocalizedString("UNCONFIG_FAIL") + System.Environment.NewLine;
                        if (_bSilentInstall == false)
                        {
                            _errorsString = _errorsString + tcPlugin + TCConfigObject.getLocalizedString("UNCONFIG_FAIL") + System.Environment.NewLine;
                            Console.WriteLine("{0} {1}", tcPlugin, TCConfigObject.getLocalizedString("UNCONFIG_FAIL"));
                        }
                    }
                    else
                    {
                        _configurationResultsStr = _configurationResultsStr + tcPlugin + TCConfigObject.getLocalizedString("NOT_CONFIG") + System.Environment.NewLine;
			        Console.WriteLine("{0} {1}", tcPlugin, TCConfigObject.getLocalizedString("NOT_CONFIG"));
                    }
                }
                else if (bPlugInNotInstalled)
                {
                    _configurationResultsStr = _configurationResultsStr + tcPlugin + TCConfigObject.getLocalizedString("NOT_CONFIG") + System.Environment.NewLine;
                    Console.WriteLine("{0} {1}", tcPlugin, TCConfigObject.getLocalizedString("NOT_CONFIG"));
                }
                else
                {
                    // Any other configure failure is added to the results string. In silent mode
                    // it is kept out of _errorsString and the console, and TeamcenterConfigured is
                    // left unchanged.
                    _configurationResultsStr = _configurationResultsStr + tcPlugin + TCConfigObject.getLocalizedString("CONFIG_FAIL") + System.Environment.NewLine;
                    if (_bSilentInstall == false)
                    {
                        _errorsString = _errorsString + tcPlugin + TCConfigObject.getLocalizedString("CONFIG_FAIL") + System.Environment.NewLine;
                        Console.WriteLine("{0} {1}", tcPlugin, TCConfigObject.getLocalizedString("CONFIG_FAIL"));
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = ex.ToString();
            }
        }

        /// <summary>
        /// Detect if the operating system os64 or 32 
        /// </summary>
        /// <returns>true if the OS os 64 bit else false</returns>
        public bool Is64BitMode()
        {
            // IntPtr.Size reflects the running process: it is 8 in a 64-bit process and 4 in a
            // 32-bit one. A 32-bit process therefore returns false even on a 64-bit system.
            if (IntPtr.Size == 8)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the AWP_ROOT variable of the process from the process directory
        /// </summary>
        /// <param name="processDirectory"></param>
        /// <param name="errorsString"></param>
        public void setAwpRootVariableInProcess(string processDirectory, ref string errorsString)
        {
	      try
            {
                // Four cuts at the last backslash strip the last four path segments. For example,
                // "C:\a\b\c\d\e" becomes "C:\a\b\c\d", then "C:\a\b\c", "C:\a\b" and finally
                // "C:\a". A trailing backslash uses up one cut on the empty segment after it.
                int index = processDirectory.LastIndexOf('\\');

                // With fewer than four backslashes, LastIndexOf returns -1 and Substring throws.
                // The catch below then logs the failure, and the variable is not set.
                string parentDirectory = processDirectory.Substring(0, index);

                index = parentDirectory.LastIndexOf('\\');
                parentDirectory = parentDirectory.Substring(0, index);

                index = parentDirectory.LastIndexOf('\\');
                parentDirectory = parentDirectory.Substring(0, index);

                index = parentDirectory.LastIndexOf('\\');
                parentDirectory = parentDirectory.Substring(0, index);

                //processDirectory is 3 deep inside AWP_ROOT, so recover the AWP_ROOT
                Environment.SetEnvironmentVariable(ReleaseValues.GetAwpRootVariableName(), parentDirectory,EnvironmentVariableTarget.Process );
            }
            catch
            {
                //if AWP_ROOT not present, and it has failed to locate based upon relative path,, notify in the logviewer to start understanding context
                MessageLogger.WriteMessageLineToLog("AWP_ROOT not present, failed to locate based upon relative path");
                // The failure text is appended to the caller's errorsString through the ref
                // parameter, so the caller sees it with the other errors.
                errorsString = errorsString + "AWP_ROOT not present, failed to locate based upon relative path" + System.Environment.NewLine;
            }
        }

        /// <summary>
        /// Write down the  list of arguments to be provided to awcadengine.dll, the installer app calling this method, as debugging log..
        /// </summary>
        private void writeArgsFile()
        {
            try
            {
                // The arguments file is written only when the environment variable
                // MELVIREN_GENERATE_CCM_ARGSFILE is set to a non-empty value.
                if (!string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("MELVIREN_GENERATE_CCM_ARGSFILE")))
                {
                    // A StreamWriter built from a path overwrites any existing file, so only the
                    // latest argument list is kept.
                    using (StreamWriter sw = new StreamWriter(_argWriterPath))
                    {
                        sw.WriteLine(_argsList);
                        sw.Close();
                    }
                }
            }
            catch
            {
                // If the first write fails, the same text goes to a fixed file name under the TEMP
                // directory. This second write has no catch of its own, so a failure here reaches
                // the caller.
                string writerPath = System.Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + "CADConfigurationMgr_InputArguments.log";
                using (StreamWriter sw = new StreamWriter(writerPath))
                {
                    sw.WriteLine(_argsList);
                    sw.Close();
                }
            }
        }

        private static void BuildOSObj(PlatformID pID, Version ver)
        {
            OperatingSystem osObj = new OperatingSystem(pID, ver);
        }

        private static void BuildOperatingSystemObjects()
        {
            Version vers = new Version();
            Version vers3 = new Version(3, 11);
            Version vers4 = new Version(5, 25, 625);
            Version vers5 = new Version(5, 6, 7, 8);
            Version vers6 = new Version("3.5.8.13");

            BuildOSObj(PlatformID.Win32NT, vers);
            BuildOSObj(PlatformID.Win32S, vers3);
            BuildOSObj(PlatformID.Win32Windows, vers4);
            BuildOSObj(PlatformID.WinCE, vers5);
            BuildOSObj(PlatformID.Win32NT, vers6);
        }

        private void writeLogFileHeader(bool bIsUNIX, string currentWorkingDirectory, string originalAwpRoot, string processDirectory,
                                        bool bIsAdmin, string userName, bool bUnconfigMode,bool bIsAdminInstall, ref InstalledConfiguredPackages packageConfigState)
        {
            // DateTime.Now.ToString() gives the local time in the current culture's format. The
            // same stamp is used in both header variants.
            string timeNow = DateTime.Now.ToString();

            // Windows and UNIX runs get different header layouts. The Windows one adds role
            // detection, the network host and a non-admin warning.
            if (!bIsUNIX)
            {
                // The mode text starts from the direction, Unconfigure or Configure. An
                // install-type suffix is added next, such as "Configure,  Admin Install".
                string mode = "Unconfigure";
                if (!bUnconfigMode)
                {
                    mode = "Configure";
                }
                // Either signal marks the install as admin: the recorded most recent install, or
                // the bIsAdminInstall argument.
                if (determineMostRecentInstallIsAdmin() || bIsAdminInstall)
                {
                    mode = mode + ",  Admin Install";
                }
                else
                {
                    mode = mode + ",  Non-admin Install";
                }

                string installingUser = determineUsernameOfInstaller();

                if (installingUser == null)
                {
                    installingUser = "Undetermined";
                }
                
                // This policy makes threads in the app domain get a WindowsPrincipal as their
                // current principal. The role checks below, however, build their principal
                // directly from the current identity.
                AppDomain.CurrentDomain.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);

                string uRole;

                System.Security.Principal.WindowsIdentity windowsIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
                
                if (windowsIdentity == null)
                {
                    uRole = "Unable to get WindowsIdentity";
                }
                
                // The WindowsPrincipal constructor throws on a null identity. A null principal
                // cannot happen after new, so its null check never sets uRole.
                System.Security.Principal.WindowsPrincipal windowsPrincipal = new System.Security.Principal.WindowsPrincipal(windowsIdentity);

                if (windowsPrincipal == null)
                {
                    uRole = "Unable to get WindowsPrincipal";
                }

                //Determine the role of this user 
                if (windowsPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
                {
                    uRole = "Administrator";
                }
                else if (windowsPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.PowerUser))
                {
                    uRole = "PowerUser";
                }
                else if (windowsPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.AccountOperator))
                {
                    uRole = "AccountOperator";
                }
                else if (windowsPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.BackupOperator))
                {
                    uRole = "BackupOperator";
                }
                else if (windowsPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Guest))
                {
                    uRole = "Guest";
                }
                else if (windowsPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.PrintOperator))
                {
                    uRole = "PrintOperator";
                }
                else if (windowsPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Replicator))
                {
                    uRole = "Replicator";
                }
                else if (windowsPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.SystemOperator))
                {
                    uRole = "SystemOperator";
                }
                else if (windowsPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.User))
                {
                    uRole = "User";
                }
                else
                {
                    uRole = "Unknown";
                }

                // When no system directory is known, "winx64" is used and also written to the
                // process environment, so later reads of MELMEDEX_SYSDIR in this process see it.
                string sysDir = ReleaseValues.GetSystemDir();

                if (sysDir == null)
                {
                    sysDir = "winx64";
                    Environment.SetEnvironmentVariable("MELMEDEX_SYSDIR", sysDir, EnvironmentVariableTarget.Process);
                }

                string locale = ReleaseValues.GetLocale();

                // Gets environment variables AWP_ROOTXXX where XXX is release 121,, 122 etc
                string awpRoot = ReleaseValues.GetAWPRoot();

                string hostNetworkName = "";
                // The host name is filled in through the ref argument. An empty result is replaced
                // further down with a text saying the host is undetermined.
                bool bIsNetwork = IsProcessRunFromNetworkLocation( ref hostNetworkName );

                BuildOperatingSystemObjects();
                // This is a plain substring test on the whole OS version string, and this method
                // only ever sets _bIsWindowsXP to true.
                if (Environment.OSVersion.ToString().Contains("5.1") || Environment.OSVersion.ToString().Contains("5.2"))
                {
                    _bIsWindowsXP = true;
                }

                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                // A network run logs the network host and client machine. Its Mode line is fixed
                // text in place of the computed mode.
                if (bIsNetwork)
                {
                    MessageLogger.WriteMessageLineToLog("Execution Time:         " + timeNow);
                    if(hostNetworkName.Length==0)
                    {
                        hostNetworkName = "Network Mapped Drive, Host Undetermined";
                    }
                    MessageLogger.WriteMessageLineToLog("Local OS Version:       " + Environment.OSVersion.ToString());
                    MessageLogger.WriteMessageLineToLog("Network Installation:   " + bIsNetwork);
                    MessageLogger.WriteMessageLineToLog("Network System:         " + hostNetworkName);
                    MessageLogger.WriteMessageLineToLog("Client System:          " + System.Environment.MachineName);
                    MessageLogger.WriteMessageLineToLog("Current User:           " + userName);
                    MessageLogger.WriteMessageLineToLog("Role:                   " + uRole);
                    MessageLogger.WriteMessageLineToLog("Mode:                   Non-Admin Access to Network Install");
                }
                else
                {
                    MessageLogger.WriteMessageLineToLog("Execution Time:         " + timeNow);                   
                    MessageLogger.WriteMessageLineToLog("Local OS Version:       " + Environment.OSVersion.ToString());
                    MessageLogger.WriteMessageLineToLog("Network Installation:   " + bIsNetwork);
                    MessageLogger.WriteMessageLineToLog("Machine Name:           " + System.Environment.MachineName); 
                    MessageLogger.WriteMessageLineToLog("Current User:           " + userName);       
                    MessageLogger.WriteMessageLineToLog("Role:                   " + uRole);
                    MessageLogger.WriteMessageLineToLog("Mode:                   " + mode);   
                }

                // Always true at this point, because null was replaced with "Undetermined" above.
                if (installingUser != null)
                {
                    MessageLogger.WriteMessageLineToLog("Installing User:        " + installingUser);
                }
                // Both directories are logged as given by the caller, without any check or change.
                MessageLogger.WriteMessageLineToLog("Working Directory:      " + currentWorkingDirectory);
                MessageLogger.WriteMessageLineToLog("Process Directory       " + processDirectory);

                //Try to know how it is drivening the current module through process and environment variables
                //Start from AWP
                MessageLogger.WriteMessageLineToLog(ReleaseValues.GetAwpRootVariableName() + "             " + awpRoot);
                MessageLogger.WriteMessageLineToLog("MELMEDEX_SYSDIR            " + sysDir);
                MessageLogger.WriteMessageLineToLog("LOCALE                  " + locale);
                MessageLogger.WriteMessageLineToLog("SILENT                  " + _bSilentInstall);

                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");

                // The warning depends on the bIsAdmin argument, while the SEConfig object used for
                // its localized text is built from the instance fields.
                if (!bIsAdmin)
                {
                    SEConfig SEConfigObject = new SEConfig(_bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, _bConfigureSESpatial, ref packageConfigState);

                    MessageLogger.WriteMessageLineToLog("************************** " + SEConfigObject.getLocalizedString("WARNING") + " **************************");
                    MessageLogger.WriteMessageLineToLog(SEConfigObject.getLocalizedString("NON_ADMIN_MSG"));
                    MessageLogger.WriteMessageLineToLog(SEConfigObject.getLocalizedString("ADMIN_REQUIRED"));
                    MessageLogger.WriteMessageLineToLog("*********************************************************");
                }
            }
            else
            {
		      // The UNIX header opens with its own title line and the AWP root value, then repeats
		      // the time stamp in the common block further down.
		      MessageLogger.WriteMessageLineToLog("CAD Configuration Log File " + timeNow);
	      	
                MessageLogger.WriteMessageLineToLog("Detected Linux 64, " + ReleaseValues.GetAwpRootVariableName() + " is: " + ReleaseValues.GetAWPRoot());


                string mode = "Unconfigure";

                if (!bUnconfigMode)
                {
                    mode = "Configure";
                }

                // Locale and system directory are read through ReleaseValues in the same way as on
                // Windows.
                string locale = ReleaseValues.GetLocale();

                string sysDir = ReleaseValues.GetSystemDir();

                // The UNIX counterpart of the winx64 default above, with a Linux default.
                if (sysDir == null)
                {
                    sysDir = "Linux64";
                    Environment.SetEnvironmentVariable("MELMEDEX_SYSDIR", sysDir, EnvironmentVariableTarget.Process);
                }

                string installingUser = determineUsernameOfInstaller();

                if (installingUser == null)
                {
                    installingUser = "Undetermined";
                }

                // The admin-install suffix uses the same two signals as on Windows.
                if (determineMostRecentInstallIsAdmin() || bIsAdminInstall)
                {
                    mode = mode + ",  Admin Install";
                }
                else
                {
                    mode = mode + ",  Non-admin Install";
                }

                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
                MessageLogger.WriteMessageLineToLog("Execution Time:         " + timeNow);
                MessageLogger.WriteMessageLineToLog("currentWorkingDirectory " + currentWorkingDirectory);
                MessageLogger.WriteMessageLineToLog("processDirectory        " + processDirectory);
                // This line calls GetAWPRoot again instead of reusing an earlier value, so it
                // shows the root at the moment the line is written.
                MessageLogger.WriteMessageLineToLog("process " + ReleaseValues.GetAwpRootVariableName()+"     " + ReleaseValues.GetAWPRoot());
                // Calls GetSystemDir again, not the local sysDir, so the line can differ from the
                // default set above.
                MessageLogger.WriteMessageLineToLog("MELMEDEX_SYSDIR            " + ReleaseValues.GetSystemDir());
                MessageLogger.WriteMessageLineToLog("LOCALE                  " + locale);
                MessageLogger.WriteMessageLineToLog("Current User:           " + userName);
                MessageLogger.WriteMessageLineToLog("Administrator:          " + bIsAdmin);
                MessageLogger.WriteMessageLineToLog("Mode:                   " + mode);
                MessageLogger.WriteMessageLineToLog("Installing User:        " + installingUser);

                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            }
        }

        /// <summary>
        /// Intended just as both 32 and 64 readers both have a single spatial dll used by both versions of catia v5
        /// The latter for writing 64 bit catia...though unclear why that still goes against the Spatial-fortran dll
        /// Nevertheless must be able to call register multiple times as both the 32 and 64 math libs will point to these catia v5 spatial..
        /// </summary>
        /// <param name="bUnconfigure"></param>
        /// <param name="logWriterPath"></param>
        /// <param name="bIsAdmin"></param>
        public void registerReaderHostCat5(bool bUnconfigure, string logWriterPath, bool bIsAdmin,bool bIsAdminInstall,bool bIsNetworkInstall)
        {
            // The two install flags are copied into instance fields, which winRegister below and
            // any later call on this object then read.
            _bIsAdminInstall = bIsAdminInstall;
            _bIsNetworkInstall = bIsNetworkInstall;

            bool bIam64Bit = true;

            if (bIam64Bit)
            {
                // Working Directory
                string spatialDllDirPath = ReleaseValues.GetAWPRoot() + "\\commonfiles\\CAD\\Spatial\\iop\\NT_VC11_64_DLL\\code\\bin\\";
                // CADConfig is built with no arguments, so the install context comes only from the
                // fields passed to winRegister.
                CADConfig CADConfigObject = new CADConfig();

                // Without the spatial directory nothing is registered, and nothing is logged or
                // reported.
                if (Directory.Exists(spatialDllDirPath))
                {
                    string spatialDllPath = spatialDllDirPath + "ReaderHostCAT5U.dll";
                    
                    // The same DLL path is registered or unregistered according to the
                    // bUnconfigure parameter. Its result is not checked.
                    CADConfigObject.winRegister(spatialDllPath, bUnconfigure, _bIsNetworkInstall);
                }
            }
        }


        /// <summary>
        /// Intended just as both 32 and 64 readers both have a single spatial dll used by both versions of catia v5
        /// The latter for writing 64 bit catia...though unclear why that still goes against the Spatial-fortran dll
        /// Nevertheless must be able to call register multiple times as both the 32 and 64 math libs will point to these catia v5 spatial..
        /// </summary>
        /// <param name="bUnconfigure"></param>
        /// <param name="bIsAdmin"></param>
        public void registerCatiaV5SpatialDlls(bool bUnconfigure, bool bIsAdmin,bool bIsAdminInstall,bool bIsNetworkInstall, ref InstalledConfiguredPackages packageConfigState)
        {
            // As in registerReaderHostCat5, the install flags are stored in fields before any
            // registration work reads them.
            _bIsAdminInstall = bIsAdminInstall;
            _bIsNetworkInstall = bIsNetworkInstall;

            bool bIam64Bit = true;

            if (bIam64Bit)
            {
                // Working Directory
                string spatialDllDirPath = ReleaseValues.GetAWPRoot() + "\\commonfiles\\CAD\\Spatial\\iop\\NT_VC11_64_DLL\\code\\bin\\";

                // bCat5Success starts false and is set only when the spatial directory exists. It
                // drives which result line is written below.
                bool bCat5Success = false ;

                CADConfig CADConfigObject = new CADConfig();

                // The DLL path is built by appending the file name to a directory that already
                // ends in a backslash.
                String sDllPath = spatialDllDirPath + "DSSpatialImportCOM.dll" ;

                // Without the spatial directory, bCat5Success stays false. The reporting check below
                // then reports NOT_CONFIG rather than a failure.
                if (Directory.Exists(spatialDllDirPath))
                {
                    // The direction of the registry XML step comes from the bUnconfigure
                    // parameter.
                    if (!bUnconfigure)
                    {
                        // The prog id comes from this object's getReaderProgId, and the type
                        // registered is eSupportedCADTypes.CatiaV5.
                        bCat5Success = CADConfigObject.createMelvirenRegistryXML2(sDllPath, _bConfigForOnlyAdminUser, this.getReaderProgId(), eSupportedCADTypes.CatiaV5,
                        _bIsAdmin, _bIsAdminInstall, _bIsNetworkInstall, "Catia5", null, _bIsUNIX);
                    }
                    else
                    {
                        // Unconfigure uses this class's own deleteMelvirenRegistryXML instead of
                        // the CADConfig object.
                        bCat5Success = this.deleteMelvirenRegistryXML(_bConfigForOnlyAdminUser);
                    }
                }
                
                // A result is reported as success or failure only when the DLL file itself is
                // present. A directory without the file gives NOT_CONFIG, even if the XML step
                // above ran.
                if (Directory.Exists(spatialDllDirPath) && File.Exists(spatialDllDirPath + "\\DSSpatialImportCOM.dll"))
                {
                    // After a success, Catia5Reader is set true in both directions. Only
                    // Catia5Configured follows the direction.
                    if (bCat5Success)
                    {
                        // This branch tests the _bUnconfigure field, not the bUnconfigure
                        // parameter used for the registry XML step above.
                        if (!_bUnconfigure)
                        {
                            MessageLogger.WriteMessageLineToLog("CatiaV5 WorkBench Reader " + CADConfigObject.getLocalizedString("CONFIG_SUCCESS"));
                            _configurationResultsStr = _configurationResultsStr + "CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("CONFIG_SUCCESS") + System.Environment.NewLine;
                            Console.WriteLine("CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("CONFIG_SUCCESS"));
                            packageConfigState.Catia5Configured = true;
                            packageConfigState.Catia5Reader = true;
                        }
                        else
                        {
                            MessageLogger.WriteMessageLineToLog("CatiaV5 WorkBench Reader " + CADConfigObject.getLocalizedString("UNCONFIG_SUCCESS"));
                            _configurationResultsStr = this._configurationResultsStr + "CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("UNCONFIG_SUCCESS") + System.Environment.NewLine;
                            Console.WriteLine("CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("UNCONFIG_SUCCESS"));
                            packageConfigState.Catia5Configured = false;
                            packageConfigState.Catia5Reader = true;
                        }
                    }
                    else if (!_bUnconfigure)
                    {
                        MessageLogger.WriteMessageLineToLog("CatiaV5 WorkBench Reader " + CADConfigObject.getLocalizedString("CONFIG_FAIL"));
                        _configurationResultsStr = _configurationResultsStr + "CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("CONFIG_FAIL") + System.Environment.NewLine;
                        Console.WriteLine("CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("CONFIG_FAIL"));
                        _errorsString = _errorsString + "CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("CONFIG_FAIL") + System.Environment.NewLine;
                    }
                    else
                    {
                        MessageLogger.WriteMessageLineToLog("CatiaV5 WorkBench Reader " + CADConfigObject.getLocalizedString("UNCONFIG_FAIL"));
                        _configurationResultsStr = _configurationResultsStr + "CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("UNCONFIG_FAIL") + System.Environment.NewLine;
                        Console.WriteLine("CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("UNCONFIG_FAIL"));
                        _errorsString = _errorsString + "CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("UNCONFIG_FAIL") + System.Environment.NewLine;
                    }
                }
                else
                {
                    // The NOT_CONFIG result is not treated as an error and leaves
                    // packageConfigState unchanged.
                    MessageLogger.WriteMessageLineToLog("CatiaV5 WorkBench Reader " + CADConfigObject.getLocalizedString("NOT_CONFIG"));
                    _configurationResultsStr = _configurationResultsStr + "CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("NOT_CONFIG") + System.Environment.NewLine;
                    Console.WriteLine("CatiaV5 WorkBench Reader" + CADConfigObject.getLocalizedString("NOT_CONFIG"));
                }

                // The separator closes this section of the shared log, whichever result line was
                // written above it.
                MessageLogger.WriteMessageLineToLog("______________________________________________________________________");
            }
        }
    }
}
