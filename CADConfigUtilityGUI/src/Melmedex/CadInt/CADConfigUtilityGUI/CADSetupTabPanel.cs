/*
 * Builds and runs a five-tab wizard. The wizard collects which CAD interfaces to set up, the
 * install paths some of them need and the configuration scope. It then hands those choices to a
 * CadEnvironment and runs configure, unconfigure or uninstall through configureCadTools. The
 * constructor reads defaults from the environment and builds the tabs in a fixed order, and
 * NextTab and PreviousTab move between the resulting indices 0 to 4; Run then wraps the tab
 * control in a window and starts the toolkit. CadCheckBox_Click is the shared enable rule that
 * every product box and several option buttons call. The three action handlers copy text box
 * values into the string fields, push them and the check states onto _CadEnvironment, reload
 * packageConfigState and write ConfigurationResults into one shared output area.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using CADConfigurationUtility;
using Microsoft.Win32;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit;
using System.Security.Principal;

namespace Melmedex.CadInt.CADConfigUtilityGUI
{
    #region CADSetupTabPanel

    /// <summary>
    /// Keeps every control of the wizard in a field so that handlers wired in one tab builder can
    /// read and change controls built by another. Those handlers therefore assume that all five
    /// builders completed.
    /// </summary>
    class CADSetupTabPanel
    {
        /// <summary>
        /// _cadTabPane, _windowMgr and _win are created in Run, not in the constructor. They stay
        /// null until Run is called, and handlers such as CadCheckBox_Click and cadTabChanged call
        /// _windowMgr.UpdateAll on them.
        /// </summary>
        private Melmedex.UI.Toolkit.WindowManager.Pane _cadTabPane;
        private Melmedex.UI.Toolkit.TabControl _cadTabControl;
        private Melmedex.UI.Toolkit.WindowManager.WindowManager _windowMgr;
        private Melmedex.UI.Toolkit.Window _win;
        /// <summary>
        /// Every path text box starts disabled in its tab builder. CadCheckBox_Click enables each
        /// group only when its product is checked together with the option that needs that path.
        /// </summary>
        private Melmedex.UI.Toolkit.TextBox _proeInstallPointText;
        private Melmedex.UI.Toolkit.TextBox _proeStartCmdText;
        private Melmedex.UI.Toolkit.TextBox _proeConfigFileText;
        private Melmedex.UI.Toolkit.TextBox _nxInstallPointText;
        private Melmedex.UI.Toolkit.TextBox _nxCustomDirFilePathText;
        private Melmedex.UI.Toolkit.TextBox _tcInstallPointText;
        private Melmedex.UI.Toolkit.TextBox _tcDescriminatorText;
        /// <summary>
        /// These strings hold the path values outside the text boxes. The constructor seeds them
        /// from _CadEnvironment and environment variables, and the tab builders use them as initial
        /// text. The action handlers then overwrite them from the text boxes before using them, so
        /// between runs they can lag behind what the user typed.
        /// </summary>
        private string _proeInstallPointStr;
        private string _proeStartCmdStr;
        private string _proeConfigFileStr;

        private string _nxInstallPointStr;
        private string _nxCustomDirFileStr;
        private string _tcInstallPointStr;
        /// <summary>
        /// _tcDiscriminatorStr is assigned only in configureCadInterfaces, so it is null until the
        /// first configure run.
        /// </summary>
        private string _tcDiscriminatorStr;

        /// <summary>
        /// _cadSelNextBtn, _peNextBtn, _nxNextBtn and _tcNextBtn all call NextTab, which chooses
        /// its target from the selected tab index rather than from which button was pressed.
        /// </summary>
        private Melmedex.UI.Toolkit.Button _browsePEInstallBtn;
        private Melmedex.UI.Toolkit.Button _browseStartCmdBtn;
        private Melmedex.UI.Toolkit.Button _browseNXInstallPoint;
        private Melmedex.UI.Toolkit.Button _browseNXCustomFileDir;
        private Melmedex.UI.Toolkit.Button _browseTcInstallBtn;
        private Melmedex.UI.Toolkit.Button _configureBtn;
        private Melmedex.UI.Toolkit.Button _unconfigureBtn;
        private Melmedex.UI.Toolkit.Button _logFileBtn;
        private Melmedex.UI.Toolkit.Button _uninstallBtn;
        private Melmedex.UI.Toolkit.Button _cadSelNextBtn;
        private Melmedex.UI.Toolkit.Button _peNextBtn;
        private Melmedex.UI.Toolkit.Button _nxNextBtn;
        private Melmedex.UI.Toolkit.Button _tcNextBtn;
        /// <summary>
        /// _backBtn is reassigned in turn by the proe, nx, tc and config tab builders. Each button
        /// keeps its own PreviousTab handler, but the field ends up referring only to the config
        /// tab's button.
        /// </summary>
        private Melmedex.UI.Toolkit.Button _backBtn;
        private Melmedex.UI.Toolkit.Button _exitBtn;
        /// <summary>
        /// configureCadInterfaces and unconfigureCadInterfaces copy most product check boxes
        /// straight onto a Products flag of _CadEnvironment. _catia5CheckBox instead gates
        /// CatiaSpatial and CatiaCapri, and _spaceClaimCheckBox gates SpaceClaimProducts and
        /// SpaceClaimType.
        /// </summary>
        private Melmedex.UI.Toolkit.CheckBox _melmedexWBCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _icemCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _acadCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _peCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _nxCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _swCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _seCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _osdmCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _aiCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _catia5CheckBox;
        private Melmedex.UI.Toolkit.CheckBox _tcCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _revitCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _acisCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _catia4CheckBox;
        private Melmedex.UI.Toolkit.CheckBox _jtOpenCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _parasolidCheckBox;
        private Melmedex.UI.Toolkit.CheckBox _catia6CheckBox;
        private Melmedex.UI.Toolkit.CheckBox _spaceClaimCheckBox;
        /// <summary>
        /// Each small table holds one radio pair in two stacked rows, so the pair can fill a
        /// two-row cell beside its check box in the setup grid. _userRadioButtonLayoutPanel instead
        /// holds the scope label above the global and user buttons.
        /// </summary>
        private Melmedex.UI.Toolkit.TableLayoutPanelObsolete _catiaRadioButtonLayoutPanel;
        private Melmedex.UI.Toolkit.TableLayoutPanelObsolete _proeRadioButtonLayoutPanel;
        private Melmedex.UI.Toolkit.TableLayoutPanelObsolete _userRadioButtonLayoutPanel;
        private Melmedex.UI.Toolkit.TableLayoutPanelObsolete _nxRadioButtonLayoutPanel;
        private Melmedex.UI.Toolkit.TableLayoutPanelObsolete _aiRadioButtonLayoutPanel;
        private Melmedex.UI.Toolkit.TableLayoutPanelObsolete _swRadioButtonLayoutPanel;
        private Melmedex.UI.Toolkit.TableLayoutPanelObsolete _scRadioButtonLayoutPanel;
        private Melmedex.UI.Toolkit.TableLayoutPanelObsolete _acadRadioButtonLayoutPanel;
        private Melmedex.UI.Toolkit.TableLayoutPanelObsolete _seRadioButtonLayoutPanel;
        /// <summary>
        /// Most pairs hold a STANDARD_OPTION button and an ASSOCIATIVE_OPTION button, and the
        /// action handlers copy the first one onto the product's spatial flag. The sc pair instead
        /// chooses between the two SpaceClaimType values, and the global/user pair becomes
        /// ConfigAdminUserOnly.
        /// </summary>
        private Melmedex.UI.Toolkit.RadioButton _catiaV5ReaderRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _catiaCAPRIRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _proeSpatialRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _proeWBPlugInRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _userConfigRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _globalConfigRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _nxSpatialRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _nxWBPlugInRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _aiSpatialRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _aiWBPlugInRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _swSpatialRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _swWBPlugInRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _scEngineerRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _scDirectRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _seSpatialRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _sePlugInRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _acadSpatialRadioButton;
        private Melmedex.UI.Toolkit.RadioButton _acadPlugInRadioButton;
        /// <summary>
        /// _textArea is the single output surface. The three action handlers write progress and
        /// ConfigurationResults into it, and displayLogFile writes either the chosen log's text or
        /// the read error.
        /// </summary>
        private ShellStyleTextBox _textArea;
        private Melmedex.UI.Toolkit.Label _peInstallLocLabel;
        private Melmedex.UI.Toolkit.Label _peInstallLocExampleLabel;
        private Melmedex.UI.Toolkit.Label _peStartLabel;
        private Melmedex.UI.Toolkit.Label _peStartExampleLabel;
        private Melmedex.UI.Toolkit.Label _nxInstallLocLabel;
        private Melmedex.UI.Toolkit.Label _nxInstallLocExampleLabel;
        private Melmedex.UI.Toolkit.Label _nxCustomLabel;
        private Melmedex.UI.Toolkit.Label _nxCustomExampleLabel;
        private Melmedex.UI.Toolkit.Label _tcInstallLocLabel;
        private Melmedex.UI.Toolkit.Label _tcInstallLocExampleLabel;
        private Melmedex.UI.Toolkit.Label _tcDiscriminatorLabel;
        private Melmedex.UI.Toolkit.Label _tcDiscriminatorExampleLabel;
        private Melmedex.UI.Toolkit.Label _configScopeLabel;

        /// <summary>
        /// _bIsAdmin is assigned only at the end of the constructor, after every tab builder has
        /// run. Code that runs during construction, such as the SEConfig constructor and
        /// determineSpaceClaimEngineerInstalled, therefore sees its default value of false.
        /// </summary>
        private bool _bIsAdmin;
        /// <summary>
        /// These are absolute row sizes, except m_iNumberColumns, which is a column count.
        /// m_iCenterCalibrationNumber is both the height of the first setup row and the start of
        /// the setup row loop, so changing it changes the top spacing and also how many m_iRowSize
        /// rows follow.
        /// </summary>
        private const int m_iCenterCalibrationNumber = 3;
        private const int m_iRowSize = 31;
        private const int m_iNavRowSize = 38;
        private const int m_iBufRowSize = 1;
        /// <summary>
        /// Column widths are computed as 100 / m_iNumberColumns in integer arithmetic: 100 / 48 =
        /// 2, so the 48 columns together take 96 percent.
        /// </summary>
        private const int m_iNumberColumns = 48;
        /// <summary>
        /// _bUseNoICEM_UI starts true and appears in many conditions as an alternative to the WB
        /// box being checked. While it is true, those conditions pass whatever the state of that
        /// box.
        /// </summary>
        private bool _bUseNoICEM_UI = true;
        /// <summary>
        /// One shared instance. The constructor passes it by ref into SEConfig, and each action
        /// handler reloads it from the status and package files before passing it by ref to
        /// configureCadTools.
        /// </summary>
        private CADConfigurationUtility.InstalledConfiguredPackages packageConfigState = new CADConfigurationUtility.InstalledConfiguredPackages();

        /// <summary>
        /// The model that the handlers write selections into. buildSetupTab2, UserToggle_Click,
        /// NextTab and determineSpaceClaimEngineerInstalled dereference it without a null check;
        /// only the three action handlers test it first.
        /// </summary>
        private CADConfigurationUtility.CadEnvironment _CadEnvironment;

        /// <summary>
        /// This class uses _cadConfig only for getLocalizedString lookups of labels and messages.
        /// Every builder and every handler that shows text therefore needs it to have been
        /// constructed.
        /// </summary>
        private CADConfigurationUtility.SEConfig _cadConfig;

        #region IsAdministrator
        /// <summary>
        /// Returns true when the current Windows identity is in the PowerUser or Administrator
        /// built-in role. SetPrincipalPolicy sets the principal policy for the whole application
        /// domain, not just for this call. It is called at the end of the constructor to fill
        /// _bIsAdmin, and again inside buildSetupTab2 to choose the scope defaults.
        /// </summary>
        public bool IsCallerAdministrator()
        {

            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            if (null == identity) { return false; }

            WindowsPrincipal principal = new WindowsPrincipal(identity);
            if (null == principal) { return false; }

            // A PowerUser is treated the same as an Administrator in every use of this result: the
            // window title, the scope defaults, and the admin flag passed to the configuration
            // managers.
            if (principal.IsInRole(WindowsBuiltInRole.PowerUser) || principal.IsInRole(WindowsBuiltInRole.Administrator)) { return true; }
            else { return false; }
        }
        #endregion

        /// <summary>
        /// Every platform branch in this class calls this method instead of caching the result.
        /// menu_HelpClick repeats the same test inline because it is static.
        /// </summary>
        public bool IsUnix()
        {
            PlatformID p = System.Environment.OSVersion.Platform;
            if (p == PlatformID.Unix)
                return true;
            else
                return false;

        }
        #region CADSetupTabPanel  constructor
        /// <summary>
        /// Reads the CAD defaults from the environment and builds all five tabs. Every tab builder
        /// reads _cadConfig for its localized strings, so _cadConfig has to exist before the tabs
        /// are built. If cadEnvironment is null, _cadConfig stays null and reading the first tab's
        /// title throws, so no tab is built and the outer catch logs the exception.
        /// </summary>
        public CADSetupTabPanel(CadEnvironment cadEnvironment)
        {
            // The outer try keeps any failure, including one from reading a localized tab title,
            // from escaping the constructor. The object is then returned with whatever tabs and
            // fields had been built by that point.
            try
            {
                // The inner try isolates the reading of defaults, so a failure here still lets tab
                // building start with whatever fields were already set.
                try
                {
                    _CadEnvironment = cadEnvironment;
                    if (_CadEnvironment != null)
                    {
                        Console.WriteLine("_CADEnvironment not null");
                        string tempUNCPath = "";

                        // IsProcessRunFromNetworkLocation fills tempUNCPath by ref, but that
                        // string is discarded and only the call's result is passed on. SEConfig
                        // also receives packageConfigState by ref, so it works on the same
                        // instance that the action handlers later reload.
                        _cadConfig = new CADConfigurationUtility.SEConfig(_bIsAdmin, _CadEnvironment.determineMostRecentInstallIsAdmin(), _CadEnvironment.IsProcessRunFromNetworkLocation(ref tempUNCPath), false, ref packageConfigState);
                        Console.WriteLine("_cadConfig constructed");

                        // The nx and tc install locations are taken as stored on _CadEnvironment;
                        // buildTeamcenterTab may later replace the tc value from TC_ROOT or
                        // IMAN_ROOT.
                        _nxInstallPointStr = _CadEnvironment.UGInstallLocation;
                        _nxCustomDirFileStr = _CadEnvironment.UGCustomDirFileEnvVar;
                        _tcInstallPointStr = _CadEnvironment.TcInstallLocation;

                        // The custom directory file is looked up in this order: the value on
                        // _CadEnvironment, then the UGII_CUSTOM_DIRECTORY_FILE environment
                        // variable, then a per-release file under APPDATA.
                        if (_nxCustomDirFileStr == null)
                        {
                            _nxCustomDirFileStr = System.Environment.GetEnvironmentVariable("UGII_CUSTOM_DIRECTORY_FILE");
                            if (_nxCustomDirFileStr == null)
                            {
                                _nxCustomDirFileStr = System.Environment.GetEnvironmentVariable("APPDATA") + "\\Melmedex\\" +
                                    ReleaseValues.GetReleaseNumberV() + "\\Unigraphics\\custom_dirs.dat";
                            }
                        }
                        Console.WriteLine("NX settings recorded");

                        // Set the Creo Parametric Settings
                        _proeStartCmdStr = _CadEnvironment.PEStartCmd;
                        _proeConfigFileStr = System.Environment.GetEnvironmentVariable("HOMEDRIVE") + System.Environment.GetEnvironmentVariable("HOMEPATH") + "\\config.pro";
                        _proeInstallPointStr = _CadEnvironment.PEInstallLocation;
                        Console.WriteLine("PE settings recorded");
                    }
                    else
                    {
                        Console.WriteLine("_CadEnvironment is NULL");
                    }
                }
                catch (Exception ex)
                {
                    // A failure while reading defaults is only logged; the fields that were not
                    // yet assigned stay null when the tab builders read them.
                    Console.WriteLine("Exception:  {0}", ex.ToString());
                }

                #region TabControls

                // Tabs are added in the order setup, proe, nx, tc, config, which gives
                // SelectedIndex values 0 to 4. NextTab and PreviousTab hard-code those indices, so
                // inserting or reordering a tab means updating both methods.
                this._cadTabControl = new Melmedex.UI.Toolkit.TabControl();
                this._cadTabControl.AllowDrop = false;

                // Each builder runs in its own try, so a failing builder leaves its tab without
                // content while later tabs are still added and built.
                Melmedex.UI.Toolkit.Tab setupTab = this._cadTabControl.Tabs.Add(_cadConfig.getLocalizedString("CAD_TAB"));
                try
                {
                    buildSetupTab2(setupTab);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception encountered during buildSetupTab: {0}",ex.ToString());
                }

                // The proe, nx and tc tab titles are literal and space-padded, and cadTabChanged
                // compares against these exact strings, padding included.
                Melmedex.UI.Toolkit.Tab proeTab = this._cadTabControl.Tabs.Add("Creo Parametric");
                try
                {
                    buildProeTab(proeTab);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception encountered during buildProeTab: {0}", ex.ToString());
                }

                Melmedex.UI.Toolkit.Tab nxTab = this._cadTabControl.Tabs.Add("       NX       ");
                try
                {
                    buildNxTab(nxTab);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception encountered during buildNxTab: {0}", ex.ToString());
                }

                Melmedex.UI.Toolkit.Tab tcTab = this._cadTabControl.Tabs.Add("   Teamcenter   ");
                try
                {
                    buildTeamcenterTab(tcTab);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception encountered during buildNxTab: {0}", ex.ToString());
                }

                // The config tab title is localized like the setup tab title, while the three
                // product tabs use fixed titles.
                Melmedex.UI.Toolkit.Tab configureTab = this._cadTabControl.Tabs.Add(_cadConfig.getLocalizedString("CAD_CONFIG"));
                try
                {
                    buildConfigTab(configureTab);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception encountered during _configureTab: {0}", ex.ToString());
                }

                // The initial selection is made before the SelectedTabChanged handler is attached,
                // so cadTabChanged is not called for it. That matters because cadTabChanged uses
                // _windowMgr, which only Run creates.
                this._cadTabControl.SelectedTab = setupTab;
                this._cadTabControl.SelectedTabChanged += new SelectedTabChangedEventDelegate(this.cadTabChanged);
                #endregion

                // Assigned last, after every tab builder has run; Run reads it to choose the
                // window title.
                _bIsAdmin = IsCallerAdministrator();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception caught in CADSetupTabPanel {0}: ", ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Must be called after the constructor. It builds the window around the already-built
        /// _cadTabControl, shows it and hands control to the toolkit's application run. Any
        /// exception is logged and the method returns.
        /// </summary>
        public void Run()
        {
            try
            {
                // Application.Initialize is called before any Window is created here, although the
                // tab controls themselves were created earlier in the constructor.
                Melmedex.UI.Toolkit.Application.Initialize();
                this._win = new Melmedex.UI.Toolkit.Window();
                _win.Style = DialogStyle.Resizable | DialogStyle.MaximizeControl;
                _win.AllowDrop = false;
                string releaseFormatted;

                // Both branches build the same release text; the non-admin branch adds the
                // localized WARNING and NON_ADMIN strings in brackets after it.
                if (_bIsAdmin == true)
                {
                    releaseFormatted = ReleaseValues.GetReleaseNumberFormattedExternal();
                    // A fixed marker substring is removed from the formatted release before the
                    // release is appended to the localized title.
                    releaseFormatted = releaseFormatted.Replace("MELMEDEX", "");
                    this._win.Text = _cadConfig.getLocalizedString("TITLE") + " " + releaseFormatted;
                }
                else
                {
                    releaseFormatted = ReleaseValues.GetReleaseNumberFormattedExternal();
                    releaseFormatted = releaseFormatted.Replace("MELMEDEX", "");
                    this._win.Text = _cadConfig.getLocalizedString("TITLE") + releaseFormatted + 
                        " [" + _cadConfig.getLocalizedString("WARNING") + ": " + _cadConfig.getLocalizedString("NON_ADMIN") + "]";
                }

                _win.Size = new Melmedex.UI.Toolkit.Drawing.Size(990, 496);

                // Closing the window frame goes through win_WindowClose, which quits without
                // asking. The Exit button goes through exit, which asks first.
                this._win.BeforeClose += new WindowCloseEventDelegate(this.win_WindowClose);

                // populateMenuBar creates the menu bar on _win, so the window has to exist before
                // this call.
                populateMenuBar();


                this._windowMgr = new Melmedex.UI.Toolkit.WindowManager.WindowManager();
                this._windowMgr.AllowDrop = false;

                // The pane hides its header and holds only the tab control. ShowHeader is set
                // again after the pane is added to the layout.
                this._cadTabPane = new Melmedex.UI.Toolkit.WindowManager.Pane("", this._windowMgr);
                this._cadTabPane.ShowHeader = false;

                this._cadTabPane.AddControl(this._cadTabControl, null, "");

                // The layout name given here must match the name passed to ActivateLayout after
                // the window is shown.
                Melmedex.UI.Toolkit.WindowManager.Layout layout = this._windowMgr.CreateNewLayout("Test");

                layout.Add(this._cadTabPane, null, Melmedex.UI.Toolkit.WindowManager.WindowDockLocation.Inside);
                this._cadTabPane.ShowHeader = false;

                this._win.Add(this._windowMgr);

                Melmedex.UI.Toolkit.Drawing.Rectangle rect = Melmedex.UI.Toolkit.Screen.PrimaryScreen.Bounds;
                // Centers the window on the primary screen. For bounds at 0,0 sized 1920 by 1080
                // and a 990 by 496 window, the location is ((1920 - 990) / 2, (1080 - 496) / 2) =
                // (465, 292).
                _win.Location = new Melmedex.UI.Toolkit.Drawing.Point(rect.X + (rect.Width - _win.Width) / 2,
                                                                     rect.Y + (rect.Height - _win.Height) / 2);

                _win.Show();
                this._win.StatusBar.ShowGrip = false;
                // The layout is activated and the window manager updated only after Show, and the
                // status bar grip is hidden in between.
                this._windowMgr.ActivateLayout("Test");
                this._windowMgr.UpdateAll();
                // This is the last step. win_WindowClose and exit end the application with
                // Application.Quit.
                Melmedex.UI.Toolkit.Application.Run();
            }
            catch(Exception ex)
            {
                Console.WriteLine("Problem diplaying GUI {0}", ex.ToString());
            }
        }
        #region populateMenuBar
        private void populateMenuBar()
        {
            // The Help menu is inserted at position 0 of a new menu bar. Its single item opens
            // help through the static menu_HelpClick, which needs no instance state.
            Menu helpMenu = new Menu("&" + _cadConfig.getLocalizedString("HELP_MENU"));
            MenuBar topMenuBar = this._win.CreateMenuBar();
            topMenuBar.Items.Insert(0, helpMenu);

            MenuItem helpMenuItem = new MenuItem(_cadConfig.getLocalizedString("HELP_MENU_ITEM"));
            helpMenu.Items.Add(helpMenuItem);
            helpMenuItem.Clicked += new MenuItemClickEventDelegate(menu_HelpClick);

        }
        // Open Help and get it displayed
        static void menu_HelpClick(object sender, MenuItemClickEventArgs args)
        {
            // Chooses a viewer program and opens the locale-specific help page with it. On Unix
            // the viewer comes from the BROWSER variable or /etc/mailcap; elsewhere it is hh.exe
            // under WINDIR.
            string browserStr = null;
            PlatformID p = System.Environment.OSVersion.Platform;
            if (p == PlatformID.Unix)
            {
                try
                {
                    // When BROWSER is unset, GetEnvironmentVariable returns null and the Length
                    // access throws, which sends control to the catch block below. An empty
                    // BROWSER instead takes the else branch and scans mailcap here.
                    string envBrowserVar = Environment.GetEnvironmentVariable("BROWSER");
                    if (envBrowserVar.Length > 0)
                    {
                        browserStr = envBrowserVar;
                    }
                    else
                    {
                        StreamReader reader;

                        reader = new System.IO.StreamReader("/etc/mailcap");
                        string mailcapBuffer = reader.ReadToEnd();
                        reader.Close();

                        // The mailcap text is scanned as a flat list of words split on CR, LF and
                        // space. The first word that follows a word containing text/html; and not
                        // starting with # becomes the viewer. For example, the line text/html;
                        // htmlview %s splits into text/html;, htmlview and %s, so htmlview is
                        // chosen.
                        bool nextStringIsBrowser = false;
                        char[] delims = { '\r', '\n', ' ' };

                        string[] StringArr = mailcapBuffer.Split(delims);

                        foreach (string aWord in StringArr)
                        {
                            if (aWord != null)
                            {
                                // Consecutive delimiters produce empty strings. These are skipped
                                // so that they are neither taken as the viewer nor tested with
                                // aWord[0], which would throw on an empty word.
                                if (!aWord.Equals(""))
                                {
                                    if (nextStringIsBrowser)
                                    {
                                        browserStr = aWord;
                                        nextStringIsBrowser = false;
                                        // The loop stops at the first match, so any later
                                        // text/html entries in the file are ignored.
                                        break;
                                    }
                                    if ((aWord[0] != '#') && (aWord.Contains("text/html;")))
                                    {
                                        nextStringIsBrowser = true;
                                    }
                                }
                            }
                        }
                        // The detected viewer is logged even when none was found, in which case
                        // the null concatenates as an empty string.
                        Console.WriteLine("Browser detected as " + browserStr);
                    }
                }
                catch
                {
                    // Same mailcap scan as above. It runs when the BROWSER lookup throws. A mailcap
                    // file that cannot be read leaves no browser, so nothing opens below.
                    StreamReader reader;
                    string mailcapBuffer = "";
                    try
                    {
                        reader = new System.IO.StreamReader("/etc/mailcap");
                        mailcapBuffer = reader.ReadToEnd();
                        reader.Close();
                    }
                    catch (Exception exE)
                    {
                        Console.WriteLine("Exception e: {0}", exE.ToString());
                    }

                    bool nextStringIsBrowser = false;
                    char[] delims = { '\r', '\n', ' ' };

                    string[] StringArr = mailcapBuffer.Split(delims);

                    foreach (string aWord in StringArr)
                    {
                        if (aWord != null)
                        {
                            if (!aWord.Equals(""))
                            {
                                if (nextStringIsBrowser)
                                {
                                    browserStr = aWord;
                                    nextStringIsBrowser = false;
                                    break;
                                }
                                if ((aWord[0] != '#') && (aWord.Contains("text/html;")))
                                {
                                    nextStringIsBrowser = true;
                                }
                            }
                        }
                    }
                    Console.WriteLine("Browser detected as " + browserStr);
                }
            }
            else
            {
                // On non-Unix platforms the help file is opened with hh.exe from the Windows
                // directory. If WINDIR is unset, the program name reduces to \hh.exe.
                browserStr = Environment.GetEnvironmentVariable("WINDIR") + "\\hh.exe";
            }

            // The locale string is used as a folder name between the help root and
            // cadmgmthlp.html.
            string _LCIDstr = ReleaseValues.GetLocale();

            string cadMgmtHelpStr = null;
            if (p != PlatformID.Unix)
            {
                // With AWP root D:\root and locale L this gives
                // D:\root\commonfiles\help\L\cadmgmthlp.html; the Unix branch builds the same path
                // with forward slashes.
                cadMgmtHelpStr = ReleaseValues.GetAWPRoot() + "\\commonfiles\\help\\" + _LCIDstr + "\\cadmgmthlp.html";
            }
            else
            {
                cadMgmtHelpStr = ReleaseValues.GetAWPRoot() + "/commonfiles/help/" + _LCIDstr + "/cadmgmthlp.html";
            }

            try
            {
                Process p1 = new Process();

                p1.StartInfo.FileName = browserStr;
                // The help path is wrapped in double quotes so that a path containing spaces
                // reaches the viewer as a single argument.
                p1.StartInfo.Arguments = "\"" + cadMgmtHelpStr + "\"";
                p1.Start();
            }
            catch (Exception exE)
            {
                // Any failure to start the viewer, including one caused by having no program name,
                // is only logged to the console.
                Console.WriteLine("Exception e: {0}", exE.ToString());
            }

        }
        #endregion

        #region buildSetupTab2
        /// <summary>
        /// Builds the product-selection grid and sets each control's starting enabled and checked
        /// state from the platform and the installed-software probes. It then wires the change
        /// handlers and places every control. determineSolidEdgeInstalled,
        /// determineAutoCADInstalled and determineSpaceClaimEngineerInstalled have no try of their
        /// own. An exception from any of them ends this method before SetControl, which leaves the
        /// tab empty.
        /// </summary>
        private void buildSetupTab2(Melmedex.UI.Toolkit.Tab setupTab)
        {
            Melmedex.UI.Toolkit.TableLayoutPanelObsolete t = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            t.BorderStyle = Melmedex.UI.Toolkit.BorderStyle.Etched;

            // NumberRows includes the calibration row. The first AddRow is that row and the loop
            // starts at m_iCenterCalibrationNumber, so it adds 14 - 3 = 11 rows of m_iRowSize. A
            // buffer, the navigation row and another buffer follow, for 15 rows in all (indices 0
            // to 14).
            const int NumberRows = 14;
            const int NumberColumns = 48;

            for (int col = 0; col < NumberColumns; col++)
            {
                // The loop bound is the local NumberColumns while the width uses m_iNumberColumns;
                // both are 48, so each column gets 2 percent.
                t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 100 / m_iNumberColumns);
            }

            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iCenterCalibrationNumber);
            for (int row = m_iCenterCalibrationNumber; row < NumberRows; row++)
            {
                t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            }
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iBufRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iNavRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iBufRowSize);

            _melmedexWBCheckBox = new Melmedex.UI.Toolkit.CheckBox(_cadConfig.getLocalizedString("MELMEDEX_LABEL"));
            _icemCheckBox = new Melmedex.UI.Toolkit.CheckBox(_cadConfig.getLocalizedString("ICEM_DCI"));

            // Product check boxes carry literal product labels; only the WB and ICEM boxes, the
            // option buttons and the headings are localized.
            _peCheckBox = new Melmedex.UI.Toolkit.CheckBox("Creo Parametric");
            _nxCheckBox = new Melmedex.UI.Toolkit.CheckBox("NX");
            _revitCheckBox = new Melmedex.UI.Toolkit.CheckBox("Revit");
            _swCheckBox = new Melmedex.UI.Toolkit.CheckBox("SolidWorks");
            _seCheckBox = new Melmedex.UI.Toolkit.CheckBox("Solid Edge");
            _osdmCheckBox = new Melmedex.UI.Toolkit.CheckBox("Creo Elements/Direct (CoCreate)");
            _aiCheckBox = new Melmedex.UI.Toolkit.CheckBox("Inventor");
            _tcCheckBox = new Melmedex.UI.Toolkit.CheckBox("Teamcenter");
            _cadSelNextBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("NEXT") + " >>");

           
            _catia5CheckBox = new Melmedex.UI.Toolkit.CheckBox("Catia V5");
            _catia6CheckBox = new Melmedex.UI.Toolkit.CheckBox("Catia V6");
            _acisCheckBox = new Melmedex.UI.Toolkit.CheckBox("ACIS");
            _catia4CheckBox = new Melmedex.UI.Toolkit.CheckBox("Catia V4");
            _jtOpenCheckBox = new Melmedex.UI.Toolkit.CheckBox("JT");
            _parasolidCheckBox = new Melmedex.UI.Toolkit.CheckBox("Parasolid");
            _acadCheckBox = new Melmedex.UI.Toolkit.CheckBox("AutoCAD");
            _spaceClaimCheckBox = new Melmedex.UI.Toolkit.CheckBox("SpaceClaim");
            // When determineSpaceClaimEngineerInstalled returns false, this box is relabelled with
            // the direct-modeler title. In that case the action handlers also ignore the sc radio
            // pair and use DirectModeler.
            if (!determineSpaceClaimEngineerInstalled())
            {
                _spaceClaimCheckBox.Text = "SpaceClaim Direct Modeler";
            }

            _catiaV5ReaderRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("STANDARD_OPTION"));
            _catiaCAPRIRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("CADNEXUS_LABEL"));

            _proeSpatialRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("STANDARD_OPTION"));
            _proeWBPlugInRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("ASSOCIATIVE_OPTION"));

            _nxSpatialRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("STANDARD_OPTION"));
            _nxWBPlugInRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("ASSOCIATIVE_OPTION"));

            _aiSpatialRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("STANDARD_OPTION"));
            _aiWBPlugInRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("ASSOCIATIVE_OPTION"));

            _swSpatialRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("STANDARD_OPTION"));
            _swWBPlugInRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("ASSOCIATIVE_OPTION"));

            _userConfigRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("CONFIG_USER"));
            _globalConfigRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("CONFIG_GLOBAL"));

            // The sc pair is created in every case, but _scRadioButtonLayoutPanel is placed in the
            // grid only when Engineering is detected. Handlers can therefore read these buttons
            // even when they are not shown.
            _scEngineerRadioButton = new Melmedex.UI.Toolkit.RadioButton("SpaceClaim Engineer");
            _scDirectRadioButton = new Melmedex.UI.Toolkit.RadioButton("SpaceClaim Direct Modeler");

            _acadSpatialRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("STANDARD_OPTION"));
            _acadPlugInRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("ASSOCIATIVE_OPTION"));

            _seSpatialRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("STANDARD_OPTION"));
            _sePlugInRadioButton = new Melmedex.UI.Toolkit.RadioButton(_cadConfig.getLocalizedString("ASSOCIATIVE_OPTION"));
           
            _configScopeLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("CONFIG_SCOPE"));
          

            // The setup Next button starts enabled; CadCheckBox_Click may disable it as soon as
            // any box or option changes.
            _cadSelNextBtn.Enabled = true;

            Melmedex.UI.Toolkit.Label prodListLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("PROD_LIST"));
            prodListLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Right;
            prodListLabel.Font = new Melmedex.UI.Toolkit.Drawing.Font(prodListLabel.Font.FamilyName, prodListLabel.Font.PointSize, Melmedex.UI.Toolkit.Drawing.FontStyle.Bold);
            Melmedex.UI.Toolkit.Label cadListLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("CAD_LIST"));
            cadListLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Right;
            cadListLabel.Font = new Melmedex.UI.Toolkit.Drawing.Font(cadListLabel.Font.FamilyName, cadListLabel.Font.PointSize, Melmedex.UI.Toolkit.Drawing.FontStyle.Bold);

            _melmedexWBCheckBox.AllowDrop = false;
            _icemCheckBox.AllowDrop = false;

            _peCheckBox.AllowDrop = false;
            _nxCheckBox.AllowDrop = false;
            _revitCheckBox.AllowDrop = false;
            _swCheckBox.AllowDrop = false;
            _seCheckBox.AllowDrop = false;
            _aiCheckBox.AllowDrop = false;
            _osdmCheckBox.AllowDrop = false;
            _catia5CheckBox.AllowDrop = false;
            _catia6CheckBox.AllowDrop = false;
            _tcCheckBox.AllowDrop = false;
            _acisCheckBox.AllowDrop = false;
            _catia4CheckBox.AllowDrop = false;
            _acadCheckBox.AllowDrop = false;
            _jtOpenCheckBox.AllowDrop = false;
            _parasolidCheckBox.AllowDrop = false;

            _catiaV5ReaderRadioButton.AllowDrop = false;
            _catiaCAPRIRadioButton.AllowDrop = false;

            // Starting states while _bUseNoICEM_UI is true: off Unix, every product box is enabled
            // and every option pair is disabled until its product is checked. On Unix, only the nx
            // and catia5 boxes are enabled, and the catia5 reader option is preselected as the
            // only usable catia5 option.
            if (_bUseNoICEM_UI)
            {
                if (!IsUnix())
                {
                    _proeSpatialRadioButton.Enabled = false;
                    _proeWBPlugInRadioButton.Enabled = false;

                    _nxSpatialRadioButton.Enabled = false;
                    _nxWBPlugInRadioButton.Enabled = false;

                    _aiSpatialRadioButton.Enabled = false;
                    _aiWBPlugInRadioButton.Enabled = false;

                    _swSpatialRadioButton.Enabled = false;
                    _swWBPlugInRadioButton.Enabled = false;

                    _catiaV5ReaderRadioButton.Enabled = false;
                    _catiaCAPRIRadioButton.Enabled = false;

                    _scEngineerRadioButton.Enabled = false;
                    _scDirectRadioButton.Enabled = false;

                    _seSpatialRadioButton.Enabled = false;
                    _sePlugInRadioButton.Enabled = false;

                    _acadPlugInRadioButton.Enabled = false;
                    _acadSpatialRadioButton.Enabled = false;


                    _peCheckBox.Enabled = true;
                    _nxCheckBox.Enabled = true;
                    _revitCheckBox.Enabled = true;
                    _swCheckBox.Enabled = true;
                    _seCheckBox.Enabled = true;
                    _aiCheckBox.Enabled = true;
                    _osdmCheckBox.Enabled = true;
                    _catia5CheckBox.Enabled = true;
                    _catia6CheckBox.Enabled = true;
                    _tcCheckBox.Enabled = true;
                    _spaceClaimCheckBox.Enabled = true;
                    _acisCheckBox.Enabled = true;
                    _catia4CheckBox.Enabled = true;
                    _acadCheckBox.Enabled = true;
                    _jtOpenCheckBox.Enabled = true;
                    _parasolidCheckBox.Enabled = true;
                }
                else
                {
                    _proeSpatialRadioButton.Enabled = false;
                    _proeWBPlugInRadioButton.Enabled = false;

                    _nxSpatialRadioButton.Enabled = false;
                    _nxWBPlugInRadioButton.Enabled = false;

                    _aiSpatialRadioButton.Enabled = false;
                    _aiWBPlugInRadioButton.Enabled = false;

                    _swSpatialRadioButton.Enabled = false;
                    _swWBPlugInRadioButton.Enabled = false;

                    _catiaV5ReaderRadioButton.Enabled = false;
                    _catiaCAPRIRadioButton.Enabled = false;


                    _peCheckBox.Enabled = false;
                    _revitCheckBox.Enabled = false;
                    _swCheckBox.Enabled = false;
                    _seCheckBox.Enabled = false;
                    _aiCheckBox.Enabled = false;
                    _osdmCheckBox.Enabled = false;
                    _spaceClaimCheckBox.Enabled = false;
                    _catia6CheckBox.Enabled = false;
                    _tcCheckBox.Enabled = false;
                    _acadCheckBox.Enabled = false;
                    _acisCheckBox.Enabled = false;
                    _catia4CheckBox.Enabled = false;
                    _jtOpenCheckBox.Enabled = false;
                    _parasolidCheckBox.Enabled = false;

                    _nxCheckBox.Enabled = true;
                    _nxWBPlugInRadioButton.Enabled = true;
                    _nxSpatialRadioButton.Enabled = false;

                    _catia5CheckBox.Enabled = true;
                    _catiaCAPRIRadioButton.Enabled = false;
                    _catiaV5ReaderRadioButton.Enabled = true;
                    _catiaV5ReaderRadioButton.IsChecked = true;

                    _acadSpatialRadioButton.Enabled = false;
                    _acadPlugInRadioButton.Enabled = false;
                    _seSpatialRadioButton.Enabled = false;
                    _sePlugInRadioButton.Enabled = false;
                }
            }
            else
            {

                _peCheckBox.Enabled = false;
                _proeSpatialRadioButton.Enabled = false;
                _proeWBPlugInRadioButton.Enabled = false;

                _nxSpatialRadioButton.Enabled = false;
                _nxWBPlugInRadioButton.Enabled = false;

                _aiSpatialRadioButton.Enabled = false;
                _aiWBPlugInRadioButton.Enabled = false;

                _swSpatialRadioButton.Enabled = false;
                _swWBPlugInRadioButton.Enabled = false;

                _scEngineerRadioButton.Enabled = false;
                _sePlugInRadioButton.Enabled = false;
                _seSpatialRadioButton.Enabled = false;

                _acadPlugInRadioButton.Enabled = false;
                _acadSpatialRadioButton.Enabled = false;

                _scDirectRadioButton.Enabled = false;

                _revitCheckBox.Enabled = false;
                _nxCheckBox.Enabled = false;
                _swCheckBox.Enabled = false;
                _seCheckBox.Enabled = false;
                _aiCheckBox.Enabled = false;
                _osdmCheckBox.Enabled = false;
                _catia5CheckBox.Enabled = false;
                _catia6CheckBox.Enabled = false;
                _tcCheckBox.Enabled = false;
                _catiaV5ReaderRadioButton.Enabled = false;
                _catiaCAPRIRadioButton.Enabled = false;
                _acisCheckBox.Enabled = false;
                _catia4CheckBox.Enabled = false;
                _acadCheckBox.Enabled = false;
                _jtOpenCheckBox.Enabled = false;
                _parasolidCheckBox.Enabled = false;
                _spaceClaimCheckBox.Enabled = false;
            }
          
            // Off Unix, the default option for each product comes from what is detected as
            // installed. A detected product preselects its ASSOCIATIVE_OPTION button; otherwise
            // the STANDARD_OPTION button is preselected. Here, proe takes the plug-in option when
            // PEInstallLocation is non-null, and the catia5 pair takes CAPRI when its registry key
            // exists.
            if (!IsUnix())
            {
                if (determineCapriSelection())
                {
                    this._catiaCAPRIRadioButton.IsChecked = true;
                }
                else
                {
                    this._catiaV5ReaderRadioButton.IsChecked = true;
                }
                // When the constructor received a null environment, _cadConfig is null as well,
                // and this builder is never reached. That is why this dereference assumes a
                // non-null _CadEnvironment.
                if (_CadEnvironment.PEInstallLocation == null)
                {
                    this._proeSpatialRadioButton.IsChecked = true;
                }
                else
                {
                    this._proeWBPlugInRadioButton.IsChecked = true;
                }
                if (determineInventorIsInstalled())
                {
                    this._aiWBPlugInRadioButton.IsChecked = true;
                }
                else
                {
                    this._aiSpatialRadioButton.IsChecked = true;
                }

                if (determineSolidWorksIsInstalled())
                {
                    _swWBPlugInRadioButton.IsChecked = true;
                }
                else
                {
                    _swSpatialRadioButton.IsChecked = true;
                }
                if (determineSolidEdgeInstalled())
                {
                    _sePlugInRadioButton.IsChecked = true;
                }
                else
                {
                    _seSpatialRadioButton.IsChecked = true;
                }
                if (determineAutoCADInstalled())
                {
                    _acadPlugInRadioButton.IsChecked = true;
                }
                else
                {
                    _acadSpatialRadioButton.IsChecked = true;
                }
                try
                {
                    // When UGII_BASE_DIR is unset, the nx standard option is preselected; the
                    // catch also falls back to the standard option if reading the variable throws.
                    if ((System.Environment.GetEnvironmentVariable("UGII_BASE_DIR") == null) && (!IsUnix()))
                    {
                        _nxSpatialRadioButton.IsChecked = true;
                    }
                    else
                    {
                        _nxWBPlugInRadioButton.IsChecked = true;
                    }
                }
                catch
                {
                    _nxSpatialRadioButton.IsChecked = true;
                }
            }
            else
            {
                // On Unix the proe pair is disabled but its plug-in button is still preselected.
                // The nx plug-in is preselected because no code path enables the nx standard
                // option on Unix.
                this._proeWBPlugInRadioButton.Enabled = false;
                this._proeSpatialRadioButton.Enabled = false;

                this._proeWBPlugInRadioButton.IsChecked = true;
                this._nxWBPlugInRadioButton.IsChecked = true;
            }

            #region Add Check Box Selection event handlers
            // _peCheckBox and _catia5CheckBox each get a second handler, ProeChecBox_Click and
            // CatiaCheckBox_Click. That handler runs alongside CadCheckBox_Click on the same
            // change and applies only to that product's option pair.
            _peCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _peCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.ProeChecBox_Click);
            _nxCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _revitCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _swCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _seCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _aiCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _osdmCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _tcCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _melmedexWBCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _icemCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _catia5CheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _catia5CheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CatiaCheckBox_Click);
            _catia6CheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _acisCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _catia4CheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _acadCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _jtOpenCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _parasolidCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _spaceClaimCheckBox.CheckStateChanged += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _cadSelNextBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.NextTab);
            #endregion

            #region Add Radio Button Selection event handlers
            // Only the proe, nx, ai and sw option pairs re-run CadCheckBox_Click when toggled.
            // This matters for proe and nx, whose path fields depend on which option is chosen.
            // The scope pair calls UserToggle_Click instead.
            _proeSpatialRadioButton.Toggled += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _proeWBPlugInRadioButton.Toggled += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _nxSpatialRadioButton.Toggled += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _nxWBPlugInRadioButton.Toggled += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _aiSpatialRadioButton.Toggled += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _aiWBPlugInRadioButton.Toggled += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _swSpatialRadioButton.Toggled += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);
            _swWBPlugInRadioButton.Toggled += new Melmedex.UI.Toolkit.EventDelegate(this.CadCheckBox_Click);

            _globalConfigRadioButton.Toggled += new Melmedex.UI.Toolkit.EventDelegate(this.UserToggle_Click);
            _userConfigRadioButton.Toggled += new Melmedex.UI.Toolkit.EventDelegate(this.UserToggle_Click);
            #endregion

            // This Unix block runs after the defaults above and overrides them again. On Unix the
            // sw, se, ai, osdm, catia6 and spaceClaim boxes end disabled, and the catia5 reader
            // option ends enabled and checked.
            if (IsUnix())
            {
                _swCheckBox.Enabled = false;
                _seCheckBox.Enabled = false;
                _aiCheckBox.Enabled = false;
                _osdmCheckBox.Enabled = false;

                _catia5CheckBox.Enabled = true;
                _catia6CheckBox.Enabled = false;
                _catiaV5ReaderRadioButton.Enabled = true;
                _catiaV5ReaderRadioButton.IsChecked = true;
                _catiaCAPRIRadioButton.Enabled = false;
                _spaceClaimCheckBox.Enabled = false;
            }

            // Each option panel is one column with two 50-percent rows: the standard option goes
            // in row 0 and the plug-in option in row 1.
            _catiaRadioButtonLayoutPanel = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            _catiaRadioButtonLayoutPanel.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 100);
            _catiaRadioButtonLayoutPanel.AddRow(Melmedex.UI.Toolkit.SizeType.Percent, 50);
            _catiaRadioButtonLayoutPanel.AddRow(Melmedex.UI.Toolkit.SizeType.Percent, 50);
            _catiaRadioButtonLayoutPanel.SetCell(_catiaV5ReaderRadioButton, 0, 0);
            _catiaRadioButtonLayoutPanel.SetCell(_catiaCAPRIRadioButton, 1, 0);


            _proeRadioButtonLayoutPanel = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            _proeRadioButtonLayoutPanel.AddColumn(SizeType.Percent, 100);
            _proeRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _proeRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _proeRadioButtonLayoutPanel.SetCell(_proeSpatialRadioButton, 0, 0);
            _proeRadioButtonLayoutPanel.SetCell(_proeWBPlugInRadioButton, 1, 0);

            _nxRadioButtonLayoutPanel = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            _nxRadioButtonLayoutPanel.AddColumn(SizeType.Percent, 100);
            _nxRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _nxRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _nxRadioButtonLayoutPanel.SetCell(_nxSpatialRadioButton, 0, 0);
            _nxRadioButtonLayoutPanel.SetCell(_nxWBPlugInRadioButton, 1, 0);

            _aiRadioButtonLayoutPanel = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            _aiRadioButtonLayoutPanel.AddColumn(SizeType.Percent, 100);
            _aiRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _aiRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _aiRadioButtonLayoutPanel.SetCell(_aiSpatialRadioButton, 0, 0);
            _aiRadioButtonLayoutPanel.SetCell(_aiWBPlugInRadioButton, 1, 0);

            _swRadioButtonLayoutPanel = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            _swRadioButtonLayoutPanel.AddColumn(SizeType.Percent, 100);
            _swRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _swRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _swRadioButtonLayoutPanel.SetCell(_swSpatialRadioButton, 0, 0);
            _swRadioButtonLayoutPanel.SetCell(_swWBPlugInRadioButton, 1, 0);

            _scRadioButtonLayoutPanel = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            _scRadioButtonLayoutPanel.AddColumn(SizeType.Percent, 100);
            _scRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _scRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _scRadioButtonLayoutPanel.SetCell(_scEngineerRadioButton, 0, 0);
            _scRadioButtonLayoutPanel.SetCell(_scDirectRadioButton, 1, 0);

            _acadRadioButtonLayoutPanel = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            _acadRadioButtonLayoutPanel.AddColumn(SizeType.Percent, 100);
            _acadRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _acadRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _acadRadioButtonLayoutPanel.SetCell(_acadSpatialRadioButton, 0, 0);
            _acadRadioButtonLayoutPanel.SetCell(_acadPlugInRadioButton, 1, 0);

            _seRadioButtonLayoutPanel = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            _seRadioButtonLayoutPanel.AddColumn(SizeType.Percent, 100);
            _seRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _seRadioButtonLayoutPanel.AddRow(SizeType.Percent, 50);
            _seRadioButtonLayoutPanel.SetCell(_seSpatialRadioButton, 0, 0);
            _seRadioButtonLayoutPanel.SetCell(_sePlugInRadioButton, 1, 0);

            // The scope panel puts the CONFIG_SCOPE label across both columns of its 40-percent
            // first row. The global and user buttons sit side by side in the 60-percent row below.
            _userRadioButtonLayoutPanel = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            _userRadioButtonLayoutPanel.BorderStyle = Melmedex.UI.Toolkit.BorderStyle.Etched;
            _userRadioButtonLayoutPanel.AddRow(SizeType.Percent, 40);
            _userRadioButtonLayoutPanel.AddRow(SizeType.Percent, 60);
            _userRadioButtonLayoutPanel.AddColumn(SizeType.Percent, 50);
            _userRadioButtonLayoutPanel.AddColumn(SizeType.Percent, 50);
            _userRadioButtonLayoutPanel.SetCell(_configScopeLabel, 0, 0, 1, 2);
            _userRadioButtonLayoutPanel.SetCell(_globalConfigRadioButton, 1, 0);
            _userRadioButtonLayoutPanel.SetCell(_userConfigRadioButton, 1, 1);

            int labelColumnPosisition = 0;

            // spanNumber = 48 / 3 = 16 columns for every product cell.
            int spanNumber = NumberColumns / 3;


            //POPULATE TABLE
            t.SetCell(_acadCheckBox, (int)SelectCADListAltColumn1.ACAD, labelColumnPosisition , 1, spanNumber);
            // Option panels are placed one column to the right of their check box and span two
            // rows, starting at the row given by the enum.
            t.SetCell(_acadRadioButtonLayoutPanel, (int)SelectCADListAltColumn1.ACAD_READER, labelColumnPosisition + 1, 2, spanNumber);
            t.SetCell(_catia4CheckBox, (int)SelectCADListAltColumn1.CATIA4, labelColumnPosisition, 1, spanNumber);

            t.SetCell(_catia5CheckBox, (int)SelectCADListAltColumn1.CATIA5, labelColumnPosisition , 1, spanNumber);
            t.SetCell(_catiaRadioButtonLayoutPanel, (int)SelectCADListAltColumn1.CAT_SPATIAL, labelColumnPosisition + 1, 2, spanNumber);
            t.SetCell(_catia6CheckBox, (int)SelectCADListAltColumn1.CATIA6, labelColumnPosisition , 1, spanNumber);
            t.SetCell(_osdmCheckBox, (int)SelectCADListAltColumn1.OSM, labelColumnPosisition, 1, spanNumber);


            // The second group starts at 48 / 10 * 5. Integer division makes this 4 * 5 = 20
            // rather than 24.
            int columnPosisition = NumberColumns / 10 * 5;
            t.SetCell(_peCheckBox, (int)SelectCADListAltColumn2.PE, columnPosisition , 1, spanNumber);
            t.SetCell(_proeRadioButtonLayoutPanel, (int)SelectCADListAltColumn2.PE_SPATIAL, columnPosisition + 1, 2, spanNumber);
            t.SetCell(_aiCheckBox, (int)SelectCADListAltColumn2.AI, columnPosisition , 1, spanNumber);
            t.SetCell(_aiRadioButtonLayoutPanel, (int)SelectCADListAltColumn2.AI_SPATIAL, columnPosisition + 1, 2, spanNumber);
            t.SetCell(_jtOpenCheckBox, (int)SelectCADListAltColumn2.JT, columnPosisition , 1, spanNumber);
            t.SetCell(_nxCheckBox, (int)SelectCADListAltColumn2.NX, columnPosisition , 1, spanNumber);
            t.SetCell(_nxRadioButtonLayoutPanel, (int)SelectCADListAltColumn2.NX_SPATIAL, columnPosisition + 1, 2, spanNumber);

            // The third group starts at 48 / 10 * 10 = 40.
            columnPosisition = NumberColumns / 10 *10;
            // The Revit box is only shown when MELVIREN_REVIT_CONFIG_ENABLED is set to a value
            // other than "0". It still exists and is still read when configuring while hidden.
            string revitEnvVarStr = Environment.GetEnvironmentVariable("MELVIREN_REVIT_CONFIG_ENABLED");
            if (!string.IsNullOrEmpty(revitEnvVarStr))
            {
                if (!revitEnvVarStr.Equals("0"))
                {
                    t.SetCell(_revitCheckBox, 9, columnPosisition, 1, spanNumber);
                }
            }
            // Detection of Engineering changes the third group. With it, sc's option panel sits in
            // its enum rows and the Engineering option is preselected. Without it, the sw and tc
            // entries move to the literal rows 5, 6 and 8, and no sc option panel is placed.
            if (determineSpaceClaimEngineerInstalled())
            {
                _scEngineerRadioButton.IsChecked = true;

                t.SetCell(_seCheckBox, (int)SelectCADListAltColumn3.SE, columnPosisition , 1, spanNumber);
                t.SetCell(_seRadioButtonLayoutPanel, (int)SelectCADListAltColumn3.SE_READER, columnPosisition + 1, 2, spanNumber);
                t.SetCell(_spaceClaimCheckBox, (int)SelectCADListAltColumn3.SC, columnPosisition , 1, spanNumber);
                t.SetCell(_scRadioButtonLayoutPanel, (int)SelectCADListAltColumn3.SC_ENGINEER, columnPosisition + 1, 2, spanNumber);
                t.SetCell(_swCheckBox, (int)SelectCADListAltColumn3.SW, columnPosisition , 1, spanNumber);
                t.SetCell(_swRadioButtonLayoutPanel, (int)SelectCADListAltColumn3.SW_SPATIAL, columnPosisition + 1, 2, spanNumber);
                t.SetCell(_tcCheckBox, (int)SelectCADListAltColumn3.TC, columnPosisition , 1, spanNumber);
            }
            else
            {
                t.SetCell(_seCheckBox, (int)SelectCADListAltColumn3.SE, columnPosisition , 1, spanNumber);
                t.SetCell(_seRadioButtonLayoutPanel, (int)SelectCADListAltColumn3.SE_READER, columnPosisition + 1, 2, spanNumber);
                t.SetCell(_spaceClaimCheckBox, (int)SelectCADListAltColumn3.SC, columnPosisition , 1, spanNumber);
                t.SetCell(_swCheckBox, 5, columnPosisition, 1, spanNumber);
                t.SetCell(_swRadioButtonLayoutPanel, 6, columnPosisition + 1, 2, spanNumber);
                t.SetCell(_tcCheckBox, 8, columnPosisition , 1, spanNumber);
            }

        // The scope panel sits in row 11 at the left group's column and spans four rows.
        t.SetCell(_userRadioButtonLayoutPanel, 11, labelColumnPosisition, 4, spanNumber);
            _userRadioButtonLayoutPanel.Enabled = true;

            t.SetCell(_cadSelNextBtn, (int)SelectCADListAltColumn3.Navigation, 47, 1, 16);

            // Set the Default on the radio buttons
            if (IsCallerAdministrator())
            {
                if (_CadEnvironment.determineMostRecentInstallIsAdmin())
                {
                    this._globalConfigRadioButton.IsChecked = true;
                    this._globalConfigRadioButton.Enabled = true;
                    this._userConfigRadioButton.Enabled = true;
                }
                else
                {
                    this._globalConfigRadioButton.IsChecked = true;
                    this._globalConfigRadioButton.Enabled = false;
                    this._userConfigRadioButton.IsChecked = false;
                    this._userConfigRadioButton.Enabled = false;
                }
            }
            else
            {
                this._globalConfigRadioButton.IsChecked = false;
                this._globalConfigRadioButton.Enabled = false;
                this._userConfigRadioButton.IsChecked = true;
                this._userConfigRadioButton.Enabled = false;
            }

            // The grid is attached last, so an exception anywhere above leaves the tab without
            // this content.
            setupTab.SetControl(t);
        }
        #endregion

        #region buildProeTab
        /// <summary>
        /// Builds the proe path page: install-location and start-command fields with browse
        /// buttons, example labels, and Back and Next buttons. Everything except Back starts
        /// disabled until CadCheckBox_Click sees proe checked with its plug-in option, or ICEM
        /// checked.
        /// </summary>
        private void buildProeTab(Melmedex.UI.Toolkit.Tab setupTab)
        {
            Melmedex.UI.Toolkit.TableLayoutPanelObsolete t = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            t.BorderStyle = Melmedex.UI.Toolkit.BorderStyle.Etched;

            // Six 16-percent columns: the label goes in column 0, the text box spans columns 1 to
            // 4, and the browse button goes in column 5.
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);


            // Rows: a 93 top spacer, five m_iRowSize rows, a 97 spacer, the navigation row and a
            // buffer, nine rows in all.
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, 93);

            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, 97);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iNavRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iBufRowSize);

            _proeConfigFileText = new Melmedex.UI.Toolkit.TextBox(_proeConfigFileStr);
            _proeConfigFileText.Enabled = false;
            _proeConfigFileText.AllowDrop = false;

            // On Unix, the install location and start command are read from the workbench launch
            // script under the AWP root, replacing the values taken from _CadEnvironment. Either
            // read can yield null.
            if (IsUnix())
            {
                _proeInstallPointStr = getUnixProeInstallPointFromFile();
            }
            _proeInstallPointText = new Melmedex.UI.Toolkit.TextBox(_proeInstallPointStr);
            _proeInstallPointText.Enabled = false;
            _proeInstallPointText.AllowDrop = false;

            if (IsUnix())
            {
                _proeStartCmdStr = getUnixProeStartCmdFromFile();
            }
            _proeStartCmdText = new Melmedex.UI.Toolkit.TextBox(_proeStartCmdStr);
            _proeStartCmdText.Enabled = false;
            _proeStartCmdText.AllowDrop = false;

            // Browse buttons start disabled together with their fields, and CadCheckBox_Click
            // enables them as a group.
            _browsePEInstallBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("BROWSE"));
            _browsePEInstallBtn.Enabled = false;
            _browsePEInstallBtn.AllowDrop = false;
            _browseStartCmdBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("BROWSE"));
            _browseStartCmdBtn.Enabled = false;
            _browseStartCmdBtn.AllowDrop = false;

            _peNextBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("NEXT") + " >>");
            // _peNextBtn starts disabled; CadCheckBox_Click enables it once any of the counted
            // products is checked.
            _peNextBtn.Enabled = false;
            _backBtn = new Melmedex.UI.Toolkit.Button("<< " + _cadConfig.getLocalizedString("BACK"));

            _peInstallLocLabel = new Melmedex.UI.Toolkit.Label("Creo Parametric " + _cadConfig.getLocalizedString("INSTALL_LOC"));
            _peInstallLocLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Right;
            // The example labels show fixed sample paths for the user; they are never used as
            // default values.
            _peInstallLocExampleLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("EXAMPLE") + " C:\\Program Files\\PTC\\Creo 3.0\\F000\\Parametric");
            _peInstallLocExampleLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Left;

            _peStartLabel = new Melmedex.UI.Toolkit.Label("Creo Parametric " + _cadConfig.getLocalizedString("START_CMD"));
            _peStartLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Right;
            _peStartExampleLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("EXAMPLE") + " C:\\Program Files\\PTC\\Creo 3.0\\F000\\Parametric\\bin\\parametric.bat");
            _peStartExampleLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Left;

            _browsePEInstallBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.btnBrowsePEInstall_Click);
            _browseStartCmdBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.btnBrowsePEStartCmd_Click);

            _peNextBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.NextTab);
            _backBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.PreviousTab);

            t.SetCell(_peInstallLocLabel, (int)ProeRows.InstallLocation, 0, 1, 1);
            t.SetCell(_proeInstallPointText, (int)ProeRows.InstallLocation, 1, 1, 4);
            t.SetCell(_browsePEInstallBtn, (int)ProeRows.InstallLocation, 5, 1, 1);
            t.SetCell(_peInstallLocExampleLabel, (int)ProeRows.InstallLocationExample, 1, 1, 4);

            t.SetCell(_peStartLabel, (int)ProeRows.StartCmd, 0, 1, 1);
            t.SetCell(_proeStartCmdText, (int)ProeRows.StartCmd, 1, 1, 4);
            t.SetCell(_browseStartCmdBtn, (int)ProeRows.StartCmd, 5, 1, 1);
            t.SetCell(_peStartExampleLabel, (int)ProeRows.StartCmdExample, 1, 1, 4);

            
            t.SetCell(_backBtn, (int)ProeRows.Navigate, 0, 1, 1);
            t.SetCell(_peNextBtn, (int)ProeRows.Navigate, 5, 1, 1);

            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)ProeRows.StartFill, 1);
            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)ProeRows.MiddleBuffer1, 2);
            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)ProeRows.MiddleBuffer2, 2);
            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)ProeRows.EndFill, 1);

            setupTab.SetControl(t);
        }
        #endregion

        #region buildNxTab
        /// <summary>
        /// Builds the nx path page on the same six-column grid as the proe page. It has an
        /// install-location field and a custom-directory-file field, each with a browse button, and
        /// both stay disabled until CadCheckBox_Click sees nx checked without its standard option.
        /// </summary>
        private void buildNxTab(Melmedex.UI.Toolkit.Tab setupTab)
        {
            Melmedex.UI.Toolkit.TableLayoutPanelObsolete t = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            t.BorderStyle = Melmedex.UI.Toolkit.BorderStyle.Etched;

            // Row allocation management

            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);

            // Rows: a 93 spacer, five m_iRowSize rows, a 5 gap, a 92 spacer, the navigation row
            // and a buffer, ten rows in all.
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, 93);

            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);

            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, 5);

            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, 92);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iNavRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iBufRowSize);


            _nxInstallPointText = new Melmedex.UI.Toolkit.TextBox(_nxInstallPointStr);
            _nxInstallPointText.Enabled = false;
            _nxInstallPointText.AllowDrop = false;
            _browseNXInstallPoint = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("BROWSE"));
            _browseNXInstallPoint.Enabled = false;
            _browseNXInstallPoint.AllowDrop = false;

            // On Unix the custom-directory field starts empty and its browse button stays
            // disabled, because CadCheckBox_Click enables them only off Unix. The path the
            // constructor computed is therefore not shown there.
            if (!IsUnix())
            {
                _nxCustomDirFilePathText = new Melmedex.UI.Toolkit.TextBox(_nxCustomDirFileStr);
            }
            else
            {
                _nxCustomDirFilePathText = new Melmedex.UI.Toolkit.TextBox("");
            }
            _nxCustomDirFilePathText.Enabled = false;
            _nxCustomDirFilePathText.AllowDrop = false;

            _browseNXCustomFileDir = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("BROWSE"));
            _browseNXCustomFileDir.Enabled = false;
            _browseNXCustomFileDir.AllowDrop = false;

            _backBtn = new Melmedex.UI.Toolkit.Button("<< " + _cadConfig.getLocalizedString("BACK"));
            _nxNextBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("NEXT") + " >>");
            _nxNextBtn.Enabled = false;

            _nxInstallLocLabel = new Melmedex.UI.Toolkit.Label("NX " + _cadConfig.getLocalizedString("INSTALL_LOC"));
            _nxInstallLocLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Right;
            
            // The example label text differs only by platform; the wording of the first part comes
            // from EXAMPLE.
            if (!IsUnix())
            {
                _nxInstallLocExampleLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("EXAMPLE") + " C:\\Program Files\\Siemens\\NX 10.0");
            }
            else
            {
                _nxInstallLocExampleLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("EXAMPLE") + " /usr/share/ugs10");
            }
            _nxInstallLocExampleLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Left;
            _nxCustomLabel = new Melmedex.UI.Toolkit.Label("NX " + _cadConfig.getLocalizedString("CUSTOM_DIR"));
            _nxCustomLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Right;
            if (!IsUnix())
            {
                _nxCustomExampleLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("EXAMPLE") + " C:\\Documents and Settings\\UserName\\Application Data\\Melmedex\\" + ReleaseValues.GetReleaseNumberV() + "\\Unigraphics\\custom_dirs.dat");
            }
            else
            {
                _nxCustomExampleLabel = new Melmedex.UI.Toolkit.Label();
            }
            _nxCustomExampleLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Left;

            _browseNXInstallPoint.Click += new Melmedex.UI.Toolkit.EventDelegate(this.btnBrowseNXInstallPoint_Click);
            _browseNXCustomFileDir.Click += new Melmedex.UI.Toolkit.EventDelegate(this.btnBrowseNXCustomFileDir_Click);

            _nxNextBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.NextTab);
            _backBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.PreviousTab);

            t.SetCell(_nxInstallLocLabel, (int)NXRows.InstallLocation, 0, 1, 1);
            t.SetCell(_nxInstallPointText, (int)NXRows.InstallLocation, 1, 1, 4);
            t.SetCell(_browseNXInstallPoint, (int)NXRows.InstallLocation, 5, 1, 1);
            t.SetCell(_nxInstallLocExampleLabel, (int)NXRows.InstallLocationExample, 1, 1, 4);

            t.SetCell(_nxCustomLabel, (int)NXRows.CustomDirectory, 0, 1, 1);
            t.SetCell(_nxCustomDirFilePathText, (int)NXRows.CustomDirectory, 1, 1, 4);
            t.SetCell(_browseNXCustomFileDir, (int)NXRows.CustomDirectory, 5, 1, 1);
            t.SetCell(_nxCustomExampleLabel, (int)NXRows.CustomDirectoryExample, 1, 1, 2);

            t.SetCell(_backBtn, (int)NXRows.Navigate, 0, 1, 1);
            t.SetCell(_nxNextBtn, (int)NXRows.Navigate, 5, 1, 1);

            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)NXRows.StartFill, 1);
            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)NXRows.MiddleBuffer1, 2);
            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)NXRows.MiddleBuffer2, 2);
            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)NXRows.MiddleBuffer2, 2);
            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)NXRows.EndFill, 1);

            setupTab.SetControl(t);
        }
        #endregion

        #region buildTeamcenterTab
        /// <summary>
        /// Builds the tc page. It has an install location with a browse button and a discriminator
        /// text box prefilled from the registry, all disabled until CadCheckBox_Click sees the tc
        /// box checked.
        /// </summary>
        private void buildTeamcenterTab(Melmedex.UI.Toolkit.Tab setupTab)
        {
            Melmedex.UI.Toolkit.TableLayoutPanelObsolete t = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            t.BorderStyle = Melmedex.UI.Toolkit.BorderStyle.Etched;

            // Row allocation management

            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);
            t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 16);

            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, 93);

            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, 97);

            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iNavRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iBufRowSize);

            string TC_ROOT = System.Environment.GetEnvironmentVariable("TC_ROOT");
            string IMAN_ROOT = System.Environment.GetEnvironmentVariable("IMAN_ROOT");

            // TC_ROOT takes precedence over IMAN_ROOT. When both are unset or empty, the
            // TcInstallLocation read from _CadEnvironment in the constructor is kept.
            if (!string.IsNullOrEmpty(TC_ROOT))
            {
                _tcInstallPointStr = TC_ROOT;
            }
            else if (!string.IsNullOrEmpty(IMAN_ROOT))
            {
                _tcInstallPointStr = IMAN_ROOT;
            }

            _tcInstallPointText = new Melmedex.UI.Toolkit.TextBox(_tcInstallPointStr);
            _tcInstallPointText.Enabled = false;
            _tcInstallPointText.AllowDrop = false;

            string installedDiscriminator;
            try
            {
                // Reads the installed discriminator from a per-release registry key through the
                // utility Registry wrapper. When the value is absent, or the lookup throws, the
                // box starts with the built-in default literal instead.
                Melmedex.Utilities.Registry.RegistryKey hkey = Melmedex.Utilities.Registry.Registry.OpenKey(@"SOFTWARE\MELMEDEX, Inc.\" + ReleaseValues.GetReleaseNumberV() + @"\CADIntegration\PlugIns\Teamcenter");

                // If the value is not stored as a string, the cast throws, which also lands in the
                // default.
                installedDiscriminator = (string)hkey.GetValue("TeamcenterDiscriminator");
                if (installedDiscriminator == null)
                {
                    installedDiscriminator = "ANSYSWBPlugInTC";
                }
            }
            catch
            {
                installedDiscriminator = "ANSYSWBPlugInTC";
            }

            _tcDescriminatorText = new Melmedex.UI.Toolkit.TextBox(installedDiscriminator);

            _tcDescriminatorText.Enabled = false;
            _tcDescriminatorText.AllowDrop = false;

            _tcInstallLocLabel = new Melmedex.UI.Toolkit.Label("Teamcenter " + _cadConfig.getLocalizedString("INSTALL_LOC"));
            _tcInstallLocLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Right;

            _browseTcInstallBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("BROWSE"));
            _browseTcInstallBtn.Enabled = false;

            _browseTcInstallBtn.AllowDrop = false;

            // _tcNextBtn starts disabled; CadCheckBox_Click ties it to the tc check box alone.
            _tcNextBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("NEXT") + " >>");
            _tcNextBtn.Enabled = false;
            _backBtn = new Melmedex.UI.Toolkit.Button("<< " + _cadConfig.getLocalizedString("BACK"));

            _tcInstallLocLabel = new Melmedex.UI.Toolkit.Label("Teamcenter " + _cadConfig.getLocalizedString("INSTALL_LOC"));
            _tcInstallLocLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Right;

            if (!IsUnix())
            {
                _tcInstallLocExampleLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("EXAMPLE") + " C:\\Program Files\\Siemens\\Teamcenter11");
            }
            else
            {
                _tcInstallLocExampleLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("EXAMPLE") + " /CAD/SIEMENS/Teamcenter11");
            }
            _tcInstallLocExampleLabel.Alignment = Melmedex.UI.Toolkit.Alignment.Left;

            _tcDiscriminatorLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("TEAMCENTER_DISCRIMINATOR"));
            _tcDiscriminatorExampleLabel = new Melmedex.UI.Toolkit.Label(_cadConfig.getLocalizedString("EXAMPLE") + " ANSYSWBPlugInTC_GUID");

            _browseTcInstallBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.btnBrowseTcInstall_Click);

            _tcNextBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.NextTab);
            _backBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.PreviousTab);

            t.SetCell(_tcInstallLocLabel, (int)TCRows.InstallLocation, 0, 1, 1);
            t.SetCell(_tcInstallPointText, (int)TCRows.InstallLocation, 1, 1, 4);
            t.SetCell(_browseTcInstallBtn, (int)TCRows.InstallLocation, 5, 1, 1);
            t.SetCell(_tcInstallLocExampleLabel, (int)TCRows.InstallLocationExample, 1, 1, 4);

            t.SetCell(_tcDiscriminatorLabel, (int)TCRows.TcDescriminator, 0, 1, 1);

            t.SetCell(_tcDescriminatorText, (int)TCRows.TcDescriminator, 1, 1, 4);
            t.SetCell(_tcDiscriminatorExampleLabel, (int)TCRows.TcDescriminatorExample, 1, 1, 4);

            t.SetCell(_backBtn, (int)TCRows.Navigate, 0, 1, 1);
            t.SetCell(_tcNextBtn, (int)TCRows.Navigate, 5, 1, 1);

            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)TCRows.StartFill, 1);
            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)TCRows.MiddleBuffer1, 2);
            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)TCRows.MiddleBuffer2, 2);
            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)TCRows.EndFill, 1);

            setupTab.SetControl(t);

            
        }
        #endregion

        #region buildConfigTab
        /// <summary>
        /// Builds the action page. The log, unconfigure, configure and uninstall buttons sit in one
        /// row, the read-only output area below them, and Back and Exit at the bottom.
        /// </summary>
        private void buildConfigTab(Melmedex.UI.Toolkit.Tab setupTab)
        {
            Melmedex.UI.Toolkit.TableLayoutPanelObsolete t = new Melmedex.UI.Toolkit.TableLayoutPanelObsolete();
            t.BorderStyle = Melmedex.UI.Toolkit.BorderStyle.Etched;

            const int NumberColumns = 48;

            for (int col = 0; col < NumberColumns; col++)
            {
                // Same 2-percent columns as the setup grid; the positions below are in these 48
                // units.
                t.AddColumn(Melmedex.UI.Toolkit.SizeType.Percent, 100 / NumberColumns);
            }


            // Rows: a 5 spacer, the m_iRowSize button row, a 309 output area, the navigation row
            // and a buffer.
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, 5);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, 309);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iNavRowSize);
            t.AddRow(Melmedex.UI.Toolkit.SizeType.Absolute, m_iBufRowSize);

            _configureBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("CONFIG_BTN"));
            _configureBtn.Enabled = true;
            _configureBtn.AllowDrop = false;
            _configureBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.configureCadInterfaces);

            _unconfigureBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("UNCONFIG_BTN"));
            // _unconfigureBtn starts disabled, while configure and uninstall start enabled;
            // CadCheckBox_Click is what enables unconfigure.
            _unconfigureBtn.Enabled = false;
            _unconfigureBtn.AllowDrop = false;
            _unconfigureBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.unconfigureCadInterfaces);
            _logFileBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("LOG_BTN"));
            _logFileBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.displayLogFile);
            _uninstallBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("UNINSTALL"));
            _uninstallBtn.Enabled = true;
            _uninstallBtn.AllowDrop = false;
            _uninstallBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.unInstallAll);

            // One read-only area shared by every action handler and by displayLogFile, each of
            // which replaces its whole text.
            _textArea = new ShellStyleTextBox();
            _textArea.IsReadOnly = true;
            _textArea.AllowDrop = false;


            _backBtn = new Melmedex.UI.Toolkit.Button("<< " + _cadConfig.getLocalizedString("BACK"));
            _backBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.PreviousTab);
            _exitBtn = new Melmedex.UI.Toolkit.Button(_cadConfig.getLocalizedString("EXIT"));
            _exitBtn.Click += new Melmedex.UI.Toolkit.EventDelegate(this.exit);

            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)ConfigurationRows.StartFill, 1);
            t.SetCell(new Melmedex.UI.Toolkit.Label(), (int)ConfigurationRows.EndFill, 1);

            // Four equal buttons of 48 / 4 = 12 columns each, at columns 0, 12, 24 and 36.
            t.SetCell(_logFileBtn, (int)ConfigurationRows.ConfigurationButtons, 0, 1, NumberColumns / 4);
            t.SetCell(_unconfigureBtn, (int)ConfigurationRows.ConfigurationButtons, NumberColumns / 4, 1, NumberColumns / 4);
            t.SetCell(_configureBtn, (int)ConfigurationRows.ConfigurationButtons, NumberColumns / 2, 1, NumberColumns / 4);
            t.SetCell(_uninstallBtn, (int)ConfigurationRows.ConfigurationButtons, NumberColumns * 3 / 4, 1, NumberColumns / 4);

            t.SetCell(_textArea, (int)ConfigurationRows.OutputDisplay, 0, 1, NumberColumns);

            // Back spans 48 / 6 = 8 columns at column 0. Exit spans 8 columns at 48 * 5 / 6 = 40,
            // so it ends at the right edge.
            t.SetCell(_backBtn, (int)ConfigurationRows.Navigate, 0, 1, NumberColumns / 6);
            t.SetCell(_exitBtn, (int)ConfigurationRows.Navigate, NumberColumns * 5 / 6, 1, NumberColumns / 6);
            setupTab.SetControl(t);
        }
        #endregion

        #region win_WindowClose
        /// <summary>
        /// Runs on the window's BeforeClose. It calls Disconnect3D and quits the application
        /// without the confirmation that exit shows.
        /// </summary>
        private void win_WindowClose(object sender, WindowCloseEventArgs args)
        {
            _win.Disconnect3D();
            Melmedex.UI.Toolkit.Application.Quit();
        }
        #endregion

        #region exit
        /// <summary>
        /// The Exit button asks with a Yes/No box. Any result other than No disconnects the window
        /// and quits.
        /// </summary>
        private void exit(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            Melmedex.UI.Toolkit.DialogResult dlgResult;
            dlgResult = Melmedex.UI.Toolkit.MessageBox.Show(_win, _cadConfig.getLocalizedString("QUIT_MSG"), _cadConfig.getLocalizedString("EXIT"), Melmedex.UI.Toolkit.MessageBoxType.YesNo,
                Melmedex.UI.Toolkit.MessageBoxButtons.YesNo, Melmedex.UI.Toolkit.MessageBoxDefaultButton.Button1);
            
            if (dlgResult == Melmedex.UI.Toolkit.DialogResult.No)
            {
                return;
            }

            _win.Disconnect3D();
            Melmedex.UI.Toolkit.Application.Quit();

        }
        #endregion

        #region CatiaCheckBox_Click
        /// <summary>
        /// Keeps the catia5 option pair in step with _catia5CheckBox. On Unix the reader option
        /// stays enabled even when the box is unchecked, and CAPRI is never enabled. This matches
        /// the reader-only choice that buildSetupTab2 sets up on Unix.
        /// </summary>
        private void CatiaCheckBox_Click(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            if (_catia5CheckBox.IsChecked)
            {
                _catiaV5ReaderRadioButton.Enabled = true;
                if (!IsUnix())
                {
                    _catiaCAPRIRadioButton.Enabled = true;
                }
            }
            else
            {
                if (!IsUnix())
                {
                    _catiaV5ReaderRadioButton.Enabled = false;
                }
                _catiaCAPRIRadioButton.Enabled = false;
            }
        }
        #endregion

        #region ProeChecBox_Click
        /// <summary>
        /// Enables the proe option pair only when _peCheckBox is checked, the WB box or
        /// _bUseNoICEM_UI allows it, and the platform is not Unix. In every other case both options
        /// are disabled.
        /// </summary>
        private void ProeChecBox_Click(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            if (_peCheckBox.IsChecked && (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI))
            {
                if (IsUnix())
                {
                    _proeSpatialRadioButton.Enabled = false;
                    _proeWBPlugInRadioButton.Enabled = false;
                }
                else
                {
                    _proeSpatialRadioButton.Enabled = true;
                    _proeWBPlugInRadioButton.Enabled = true;
                }
            }
            else
            {
                _proeSpatialRadioButton.Enabled = false;
                _proeWBPlugInRadioButton.Enabled = false;
            }
        }
            #endregion

        #region UserToggle_Click
        /// <summary>
        /// Maps the scope pair to ConfigAdminUserOnly: global gives false and user gives true. It
        /// is registered on both buttons' Toggled, so one switch can run it for the button being
        /// cleared and for the one being set. With neither button checked, it leaves the flag
        /// unchanged.
        /// </summary>
        private void UserToggle_Click(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            if(_globalConfigRadioButton.IsChecked)
            {
                _CadEnvironment.ConfigAdminUserOnly = false;
            }
            else if (_userConfigRadioButton.IsChecked)
            {
                _CadEnvironment.ConfigAdminUserOnly = true;
            }
        }
        #endregion

        #region determineCapriSelection
        /// <summary>
        /// Returns true when its fixed HKLM subkey opens read-only, and closes that key before
        /// returning. A missing key, or any registry exception, gives false.
        /// </summary>
        private bool determineCapriSelection()
        {
            string installPath;
            bool installed = false;
            try
            {
                installPath = "SOFTWARE\\CADNexusV3";

                RegistryKey mmKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(installPath, false);

                if (mmKey != null)
                {
                    installed = true;
                    mmKey.Close();
                }

            }
            catch
            {
                installed = false;
            }

            return installed;
        }
        #endregion

        #region determineInventorIsInstalled
        /// <summary>
        /// Returns true when its fixed HKLM subkey opens read-only; a missing key, or an exception
        /// from the lookup, gives false.
        /// </summary>
        private bool determineInventorIsInstalled ()
        {
            string installPath;
            try
            {
                installPath = "SOFTWARE\\Autodesk\\Inventor\\Current Version";
        
                RegistryKey mmKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(installPath, false);

                if (mmKey != null)
                {
                    string propVal = (string)mmKey.GetValue("RegistryVersion");
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region determineSolidWorksIsInstalled
        private bool determineSolidWorksIsInstalled()
        {
            string installPath;
            try
            {
                // Tries the versioned subkeys from the 2020 name down to the 2009 name, twelve in
                // all, and returns true at the first one that opens. For example, if only the 2015
                // key exists, the five lookups for 2020 to 2016 fail before it is found.
                for (int releaseYear = 2020; releaseYear >= 2009; releaseYear--)
                {
                    installPath = "SOFTWARE\\SolidWorks\\SolidWorks " + releaseYear.ToString();

                    RegistryKey mmKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(installPath, false);

                    if (mmKey != null)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region determineSpaceClaimEngineerInstalled
        /// <summary>
        /// Builds a fresh SpaceClaimConfigurationManager on every call and, after Initialize with
        /// the formatted release, returns its IsSpaceClaimEngineeringPresent. There is no try here,
        /// so exceptions reach the caller. buildSetupTab2 calls this twice. The action handlers
        /// call it when the sc box is checked, and their catch logs any failure.
        /// </summary>
        private bool determineSpaceClaimEngineerInstalled()
        {
            string releaseFormatted = ReleaseValues.GetReleaseNumberFormatted();
            string tempUNCPath = "";

            SpaceClaimConfigurationManager spaceClaimMgr = new SpaceClaimConfigurationManager(_bIsAdmin,true,_CadEnvironment.IsProcessRunFromNetworkLocation(ref tempUNCPath));
  
            spaceClaimMgr.Initialize(releaseFormatted,false);
            
            if(spaceClaimMgr.IsSpaceClaimEngineeringPresent)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region determineSolidEdgeInstalled
        private bool determineSolidEdgeInstalled()
        {
            bool Installed = false;

            int toolVer = 115;
            string vstr = "Version ";

            // Probes version keys from 115 down to 106; the loop ends when a key opens or when
            // toolVer reaches 105. For example, if only Version 112 exists, the lookups for 115,
            // 114 and 113 fail, 112 opens and the result is true. There is no try, so a registry
            // exception reaches buildSetupTab2.
            while (!Installed && toolVer > 105)
            {
                RegistryKey mmKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Unigraphics Solutions\Solid Edge\" +
                       vstr + toolVer, false);

                if (mmKey != null)
                {
                    Installed = true;
                }
                else
                {
                    toolVer--;
                }
            }

            return Installed;
         }
        #endregion

        #region determineAutoCADInstalled
        private bool determineAutoCADInstalled()
        {
            
            // This probe reads the current user's hive, while the other probes read HKLM. It
            // returns true only when the key exists and its CurVer value is a non-empty string.
            RegistryKey mmKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Autodesk\\AutoCAD");
            
            if (mmKey != null)
            {
                string propVal = (string)mmKey.GetValue("CurVer");
                if (!string.IsNullOrEmpty(propVal))
                {
                    return true;
                }
              
                return false;
            }
            return false;
        }
        #endregion

        #region getExistingProEEnvironmentVariableValueFromLinuxScript
        /// <summary>
        /// Extracts an assignment value from a shell script. From the first occurrence of the
        /// variable name, it skips to the next =, then takes the text up to, but not including, the
        /// character just before the next export keyword. For example, PRO_X=/opt/p followed by a
        /// newline and export PRO_X yields /opt/p, with the newline as the excluded character. Any
        /// failure returns null.
        /// </summary>
        public string getExistingProEEnvironmentVariableValueFromLinuxScript (string environmentVariableName, string filePath)
        {
            try
            {
                System.IO.StreamReader reader = null;
                try
                {
                    reader = new System.IO.StreamReader(filePath);
                }
                catch
                {
                   
                }
                // If the file could not be opened, reader is still null, so ReadToEnd throws here
                // and the outer catch returns null.
                string inBuff = reader.ReadToEnd();
                reader.Close();

                // The EDIT_VAR_PROCMD test runs before any search, so a script that still contains
                // that marker anywhere gives null for every variable.
                if (inBuff.Contains("EDIT_VAR_PROCMD"))
                {
                    return null;
                }
                // The name is found by a plain substring search, so the first occurrence wins even
                // inside a longer name. A missing name gives -1, and the indexing below then
                // throws into the outer catch.
                int indexPosition = inBuff.IndexOf(environmentVariableName);
                // find '='
                while (inBuff[indexPosition] != '=')
                {
                    indexPosition++;
                }
                indexPosition++;    // Move pointer past '='
                int startHere = indexPosition;
                bool foundExportKeyword = false;
                // The export scan compares six characters at each position and moves one position
                // per miss. A buffer with no = or no export after the name is indexed past its
                // end, which throws into the outer catch.
                while (!foundExportKeyword)
                {
                    if (inBuff[indexPosition] == 'e' && inBuff[indexPosition + 1] == 'x' &&
                       inBuff[indexPosition + 2] == 'p' && inBuff[indexPosition + 3] == 'o' &&
                       inBuff[indexPosition + 4] == 'r' && inBuff[indexPosition + 5] == 't')
                    {
                        foundExportKeyword = true;
                    }
                    else
                    {
                        indexPosition++;
                    }
                }
                // Stepping back one position excludes the character before export, normally the
                // line break. numberChars is then the distance from just after = to that
                // character.
                indexPosition--;    // Reverse the pointer to its previous character

                int numberChars = indexPosition - startHere;

                return inBuff.Substring(startHere, numberChars);
            }
            catch
            {
               
                return null;
            }
        }
        #endregion

        #region getUnixProeStartCmdFromFile
        /// <summary>
        /// Reads the start command from the workbench script under the AWP root, using the variable
        /// name that ReleaseValues supplies. It returns null when the script cannot be parsed.
        /// </summary>
        private string getUnixProeStartCmdFromFile ()
        {
            string fileStr = ReleaseValues.GetAWPRoot() + "/aisol/workbench";
            return getExistingProEEnvironmentVariableValueFromLinuxScript(ReleaseValues.GetProeStartCmdVariableName(),fileStr);
        }
        #endregion

        #region getUnixProeInstallPointFromFile
        /// <summary>
        /// Derives the proe install directory from the PRO_COMM_MSG_EXE path in the same script by
        /// cutting trailing path segments at /. It makes three cuts normally and four when the
        /// value ends with /. For example, /a/b/c/d/e becomes /a/b/c/d, then /a/b/c, then /a/b;
        /// /a/b/c/d/e/ takes one extra cut first and also ends at /a/b.
        /// </summary>
        private string getUnixProeInstallPointFromFile ()
        {
            string fileStr = ReleaseValues.GetAWPRoot() + "/aisol/workbench";

            string envVariableStr = getExistingProEEnvironmentVariableValueFromLinuxScript("PRO_COMM_MSG_EXE", fileStr);

            if (envVariableStr == null)
            {
                return null;
            }
            
            int posIndex = 3;

            // An empty value indexes at -1 here and throws out of this method; buildProeTab's
            // caller in the constructor then logs it.
            if ( envVariableStr[envVariableStr.Length -1] == '/')
            {
                posIndex = 4;
            }

            for (int i = 0; i < posIndex; i++ )
            {
                // A value with fewer slashes than the number of cuts makes LastIndexOf return -1
                // and Substring throw. Neither case is caught in this method.
                envVariableStr = envVariableStr.Substring(0, envVariableStr.LastIndexOf('/'));
            }

            return envVariableStr;
        }
        #endregion

        #region CadCheckBox_Click
        /// <summary>
        /// The central enable rule. On every call it recomputes, from the current check states, the
        /// enabled state of the product boxes, option pairs, path fields, Next buttons and action
        /// buttons on all tabs, and later blocks override earlier ones. It touches controls from
        /// all five builders. If one of those builders failed, its fields are null and this handler
        /// throws on them.
        /// </summary>
        private void CadCheckBox_Click(object sender,Melmedex.UI.Toolkit.EventArgs args)
        {
            // While _bUseNoICEM_UI is true this branch is taken. The else branch applies only when
            // the flag is false and neither the WB box nor the ICEM box is checked.
            if (_melmedexWBCheckBox.IsChecked || _icemCheckBox.IsChecked || _bUseNoICEM_UI)
            {

                _peCheckBox.Enabled = true;
                _nxCheckBox.Enabled = true;
                _swCheckBox.Enabled = true;
                _seCheckBox.Enabled = true;
                _aiCheckBox.Enabled = true;
                _osdmCheckBox.Enabled = true;
                _tcCheckBox.Enabled = true;
                
                _catia5CheckBox.Enabled = true;
                if (!IsUnix())
                {
                    _catia6CheckBox.Enabled = true;
                }
                _catia4CheckBox.Enabled = true;
                _acisCheckBox.Enabled = true;
                _catia4CheckBox.Enabled = true;
                _jtOpenCheckBox.Enabled = true;
                _acadCheckBox.Enabled = true;
                _parasolidCheckBox.Enabled = true;

                // An option pair is enabled here only while its product is checked; this block
                // never disables the catia5 pair, which CatiaCheckBox_Click handles.
                if (_catia5CheckBox.IsChecked)
                {
                    if (IsUnix())
                    {
                        _catiaV5ReaderRadioButton.Enabled = true;
                        _catiaCAPRIRadioButton.Enabled = false;
                    }
                    else
                    {
                        _catiaV5ReaderRadioButton.Enabled = true;
                        _catiaCAPRIRadioButton.Enabled = true;
                    }
                }


                if (_peCheckBox.IsChecked)
                {
                    if ( (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI))
                    {
                        if (IsUnix())
                        {
                            // Pro/E not supported yet in Linux
                            _proeSpatialRadioButton.Enabled = false;
                            _proeWBPlugInRadioButton.Enabled = false;
                        }
                        else
                        {
                            _proeSpatialRadioButton.Enabled = true;
                            _proeWBPlugInRadioButton.Enabled = true;
                        }
                    }
                }

                // The ai, nx and sw pairs are enabled only when their product is checked and the
                // WB box or _bUseNoICEM_UI allows it; otherwise they are disabled. The sc, acad
                // and se pairs follow their check box alone.
                if (_aiCheckBox.IsChecked && (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI))
                {
                    _aiWBPlugInRadioButton.Enabled = true;
                    _aiSpatialRadioButton.Enabled = true;
                }
                else
                {
                    _aiWBPlugInRadioButton.Enabled = false;
                    _aiSpatialRadioButton.Enabled = false;
                }

                if (_nxCheckBox.IsChecked && (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI))
                {
                    _nxWBPlugInRadioButton.Enabled = true;
                    if (!IsUnix())
                    {
                        _nxSpatialRadioButton.Enabled = true;
                    }
                }
                else
                {
                    _nxWBPlugInRadioButton.Enabled = false;
                    _nxSpatialRadioButton.Enabled = false;
                }

                if (_spaceClaimCheckBox.IsChecked)
                {
                    _scEngineerRadioButton.Enabled = true;
                    _scDirectRadioButton.Enabled = true;
                }
                else
                {
                    _scEngineerRadioButton.Enabled = false;
                    _scDirectRadioButton.Enabled = false;
                }

                if (_acadCheckBox.IsChecked)
                {
                    _acadPlugInRadioButton.Enabled = true;
                    _acadSpatialRadioButton.Enabled = true;
                }
                else
                {
                    _acadPlugInRadioButton.Enabled = false;
                    _acadSpatialRadioButton.Enabled = false;
                }

                if (_seCheckBox.IsChecked)
                {
                    _sePlugInRadioButton.Enabled = true;
                    _seSpatialRadioButton.Enabled = true;
                }
                else
                {
                    _sePlugInRadioButton.Enabled = false;
                    _seSpatialRadioButton.Enabled = false;
                }

                if (_swCheckBox.IsChecked && (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI))
                {
                    _swWBPlugInRadioButton.Enabled = true;
                    _swSpatialRadioButton.Enabled = true;
                }
                else
                {
                    _swWBPlugInRadioButton.Enabled = false;
                    _swSpatialRadioButton.Enabled = false;
                }

                // Only these nine boxes count as a selection for the Next and action buttons.
                // catia4, catia6, acis, jtOpen, parasolid, revit and spaceClaim alone do not
                // enable them here.
                if (_peCheckBox.IsChecked || _nxCheckBox.IsChecked || _swCheckBox.IsChecked ||
                    _seCheckBox.IsChecked || _aiCheckBox.IsChecked || _acadCheckBox.IsChecked || _osdmCheckBox.IsChecked ||
                    _catia5CheckBox.IsChecked || _tcCheckBox.IsChecked)
                {
                    _configureBtn.Enabled = true;
                    _unconfigureBtn.Enabled = true;
                    _uninstallBtn.Enabled = true;

                    _cadSelNextBtn.Enabled = true;
                    _peNextBtn.Enabled = true;
                    _nxNextBtn.Enabled = true;
                    _tcCheckBox.Enabled = true;
                }
                else
                {
                    _configureBtn.Enabled = false;
                    _unconfigureBtn.Enabled = false;
                    _uninstallBtn.Enabled = false;

                    _cadSelNextBtn.Enabled = false;
                    _peNextBtn.Enabled = false;
                    _nxNextBtn.Enabled = false;
                    _tcNextBtn.Enabled = false;
                }

                // Overrides the block above for the three action buttons. With the WB box checked,
                // or _bUseNoICEM_UI set, they stay enabled even when no counted product is
                // checked.
                if (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI)
                {
                    _configureBtn.Enabled = true;
                    _unconfigureBtn.Enabled = true;
                    _uninstallBtn.Enabled = true;
                }
                
                // ICEM checked without the WB box keeps the proe options disabled even when proe
                // is checked.
                if (_icemCheckBox.IsChecked && !_melmedexWBCheckBox.IsChecked)
                {
                    _proeSpatialRadioButton.Enabled = false;
                    _proeWBPlugInRadioButton.Enabled = false;
                }
            }
            else
            {
                // Without the WB box, the ICEM box or the flag, everything is disabled, including
                // the Next button of every tab and all three action buttons.
                _configureBtn.Enabled = false;
                _unconfigureBtn.Enabled = false;
                _uninstallBtn.Enabled = false;

                // Disable the NextButton on every tab
                _cadSelNextBtn.Enabled = false;
                _peNextBtn.Enabled = false;
                _nxNextBtn.Enabled = false;
                _tcNextBtn.Enabled = false;

                //Disable the selection boxes
                _peCheckBox.Enabled = false;
                _proeSpatialRadioButton.Enabled = false;
                _proeWBPlugInRadioButton.Enabled = false;

                _aiWBPlugInRadioButton.Enabled = false;
                _aiSpatialRadioButton.Enabled = false;

                _swWBPlugInRadioButton.Enabled = false;
                _swSpatialRadioButton.Enabled = false;
                _scDirectRadioButton.Enabled = false;
                _scEngineerRadioButton.Enabled = false;

                _nxWBPlugInRadioButton.Enabled = false;
                _nxSpatialRadioButton.Enabled = false;

                _seSpatialRadioButton.Enabled = false;
                _sePlugInRadioButton.Enabled = false;

                _acadPlugInRadioButton.Enabled = false;
                _acadSpatialRadioButton.Enabled = false;

                _nxCheckBox.Enabled = false;
                _swCheckBox.Enabled = false;
                _seCheckBox.Enabled = false;
                _aiCheckBox.Enabled = false;
                _osdmCheckBox.Enabled = false;
                _tcCheckBox.Enabled = false;

                _catia5CheckBox.Enabled = false;
                _catia6CheckBox.Enabled = false;

                _acisCheckBox.Enabled = false;
                _catia4CheckBox.Enabled = false;
                _jtOpenCheckBox.Enabled = false;
                _acadCheckBox.Enabled = false;
                _parasolidCheckBox.Enabled = false;
                

                _catiaV5ReaderRadioButton.Enabled = false;
                _catiaCAPRIRadioButton.Enabled = false;
            }

            // The proe path fields open up when ICEM is checked, or when proe is checked with its
            // plug-in option under the WB box or _bUseNoICEM_UI. The standard option needs no
            // paths, which is also why NextTab skips the proe tab for it.
            if (_icemCheckBox.IsChecked || (( _melmedexWBCheckBox.IsChecked && _peCheckBox.IsChecked &&
                                               _proeWBPlugInRadioButton.IsChecked) || (_bUseNoICEM_UI && _peCheckBox.IsChecked &&
                                               _proeWBPlugInRadioButton.IsChecked)))
            {
                _proeConfigFileText.Enabled = true;
                _proeInstallPointText.Enabled = true;
                _proeStartCmdText.Enabled = true;
                _browsePEInstallBtn.Enabled = true;
                _browseStartCmdBtn.Enabled = true;

            }
            else
            {
                _proeConfigFileText.Enabled = false;
                _proeInstallPointText.Enabled = false;
                _proeStartCmdText.Enabled = false;
                _browsePEInstallBtn.Enabled = false;
                _browseStartCmdBtn.Enabled = false;

            }

            // The nx path fields are needed unless the nx standard option is chosen, and the
            // custom-directory controls stay disabled on Unix.
            if (_nxCheckBox.IsChecked && !_nxSpatialRadioButton.IsChecked)
            {
                _nxInstallPointText.Enabled = true;
                _browseNXInstallPoint.Enabled = true;
                if (!IsUnix())
                {
                    _browseNXCustomFileDir.Enabled = true;
                }
                if (!IsUnix())
                {
                    _nxCustomDirFilePathText.Enabled = true;
                }
            }
            else
            {
                _nxInstallPointText.Enabled = false;
                _nxCustomDirFilePathText.Enabled = false;
                _browseNXInstallPoint.Enabled = false;
                _browseNXCustomFileDir.Enabled = false;
            }

            // The tc fields, its browse button and its Next button follow only the tc check box,
            // regardless of the counted-products block above.
            if (_tcCheckBox.IsChecked)
            {
                _tcInstallPointText.Enabled = true;
                _tcDescriminatorText.Enabled = true;
                _tcNextBtn.Enabled = true;
                _browseTcInstallBtn.Enabled = true;
            }
            else
            {
                _tcInstallPointText.Enabled = false;
                _tcDescriminatorText.Enabled = false;
                _tcNextBtn.Enabled = false;
                _browseTcInstallBtn.Enabled = false;
            }

            // ICEM checked without the WB box disables every other product box and the catia5
            // options.
            if (_icemCheckBox.IsChecked && !_melmedexWBCheckBox.IsChecked)
            {
                _swCheckBox.Enabled = false;
                _seCheckBox.Enabled = false;
                _aiCheckBox.Enabled = false;
                _osdmCheckBox.Enabled = false;
                _tcCheckBox.Enabled = false;

                _catia5CheckBox.Enabled = false;
                _catiaV5ReaderRadioButton.Enabled = false;
                _catiaCAPRIRadioButton.Enabled = false;

                _catia5CheckBox.Enabled = false;
                _catia6CheckBox.Enabled = false;

                _acisCheckBox.Enabled = false;
                _catia4CheckBox.Enabled = false;
                _jtOpenCheckBox.Enabled = false;
                _acadCheckBox.Enabled = false;
                _parasolidCheckBox.Enabled = false;
            }

            // Platform specific code
            if (IsUnix())
            {
                // Unix overrides everything above. Only nx and catia5 stay usable: nx only with
                // its plug-in option and catia5 only with the reader. _peCheckBox is also forced
                // unchecked, so a proe selection made earlier does not reach the action handlers.
                _swCheckBox.Enabled = false;
                _seCheckBox.Enabled = false;
                _aiCheckBox.Enabled = false;
                _osdmCheckBox.Enabled = false;
                _catia4CheckBox.Enabled = false;
                _acadCheckBox.Enabled = false;

                _catia5CheckBox.Enabled = true;
                _catiaV5ReaderRadioButton.Enabled = true;
                _catiaCAPRIRadioButton.Enabled = false;
                _catia6CheckBox.Enabled = false;
                _jtOpenCheckBox.Enabled = false;
                _acisCheckBox.Enabled = false;
                _parasolidCheckBox.Enabled = false;

                _peCheckBox.Enabled = false;
                _proeSpatialRadioButton.Enabled = false;
                _proeWBPlugInRadioButton.Enabled = false;
                _peCheckBox.IsChecked = false;

                _nxCheckBox.Enabled = true;
                _nxSpatialRadioButton.Enabled = false;
                _nxWBPlugInRadioButton.Enabled = true;

                _tcCheckBox.Enabled = false;

                _browseNXCustomFileDir.Enabled = false;
                if (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI || _bUseNoICEM_UI)
                {
                    
                    _nxCheckBox.Enabled = true;
                }
                else
                {
                    _nxCheckBox.Enabled = false;
                    _nxCheckBox.IsChecked = false;
                    _tcCheckBox.Enabled = false;
                    _tcCheckBox.IsChecked = false;
                }
            }

            // Setup Next button: off Unix it is enabled whenever the WB box or _bUseNoICEM_UI
            // allows it, even with nothing checked, and NextTab then goes straight to the config
            // tab. On Unix it needs nx or catia5 checked.
            if (!IsUnix())
            {
                // Make sure the products are selected, enable Next button
                if (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI)
                {
                    _cadSelNextBtn.Enabled = true;
                }
            }
            else
            {
                if (((_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI) && _nxCheckBox.IsChecked)  || 
                    ((_bUseNoICEM_UI || _icemCheckBox.IsChecked) && _catia5CheckBox.IsChecked))
                {
                    _cadSelNextBtn.Enabled = true;
                }
                else
                {
                    _cadSelNextBtn.Enabled = false;
                }
            }

            // For Linux we have to do a win close and then a show to get the new checkbox selections
            // to properly paint.  Not sure why on Linux we have to repaint.
            if (!IsUnix())
            {
                _windowMgr.UpdateAll();
            }
            else
            {
                _windowMgr.Hide();
                _windowMgr.UpdateAll();
                _windowMgr.Show();
                _windowMgr.UpdateAll();
            }
        }
        #endregion

        #region NextTab
        /// <summary>
        /// Moves forward from the current tab, validating the page being left and skipping pages
        /// whose settings are not needed. A failed check shows a warning and stays on the page. The
        /// target order is: proe (1) when proe is checked with its plug-in option, then nx (2) when
        /// nx is checked with its plug-in option, then tc (3) when tc is checked, otherwise config
        /// (4). The config tab has no Next button.
        /// </summary>
        private void NextTab(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            if (_cadTabControl.SelectedIndex == 0)
            {
                // Check to see that they have set where the PTC code is located
                // don't check if default is used.
                bool sourceProblem = false;
                // A checked product with neither option selected blocks leaving the setup tab. The
                // checks run in the order proe, sw, ai, nx, and a single warning covers them all.
                if (_peCheckBox.IsChecked && (!_proeSpatialRadioButton.IsChecked) && (!_proeWBPlugInRadioButton.IsChecked))
                {
                    sourceProblem = true;
                }
                else if (_swCheckBox.IsChecked && (!_swSpatialRadioButton.IsChecked) && (!_swWBPlugInRadioButton.IsChecked))
                {
                    sourceProblem = true;
                }
                else if (_aiCheckBox.IsChecked && (!_aiSpatialRadioButton.IsChecked) && (!_aiWBPlugInRadioButton.IsChecked))
                {
                    sourceProblem = true;
                }
                else if (_nxCheckBox.IsChecked && (!_nxSpatialRadioButton.IsChecked) && (!_nxWBPlugInRadioButton.IsChecked))
                {
                    sourceProblem = true;
                }

                if (sourceProblem)
                {
                    string warningStr = _cadConfig.getLocalizedString("WARNING");
                    string msgStr = _cadConfig.getLocalizedString("NULL_WB_SOURCE");
                    Melmedex.UI.Toolkit.MessageBox.Show(_win, msgStr, warningStr, MessageBoxType.Warning, MessageBoxButtons.OK);
                    return;
                }
                else
                {
                    // Examples: proe standard with nx plug-in and tc checked goes to 2, and proe
                    // standard with nx standard and tc goes to 3. proe plug-in goes to 1 whatever
                    // else is checked, and nothing checked goes to 4.
                    if (_peCheckBox.IsChecked)
                    {
                        if (_icemCheckBox.IsChecked)
                        {
                            _cadTabControl.SelectedIndex = 1;
                        }
                        else if (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI)
                        {
                            if (_proeSpatialRadioButton.IsChecked)
                            {
                                if (_nxCheckBox.IsChecked)
                                {
                                    if (_nxSpatialRadioButton.IsChecked)
                                    {
                                        if (_tcCheckBox.IsChecked)
                                        {
                                            _cadTabControl.SelectedIndex = 3;
                                        }
                                        else
                                        {
                                            _cadTabControl.SelectedIndex = 4;
                                        }
                                    }
                                    else
                                    {
                                        _cadTabControl.SelectedIndex = 2;
                                    }
                                }
                                else
                                {
                                    if (_tcCheckBox.IsChecked)
                                    {
                                        _cadTabControl.SelectedIndex = 3;
                                    }
                                    else
                                    {
                                        _cadTabControl.SelectedIndex = 4;
                                    }
                                }
                            }
                            else
                            {
                                _cadTabControl.SelectedIndex = 1;
                            }
                        }
                    }
                    else if (_nxCheckBox.IsChecked)
                    {
                        if (_nxSpatialRadioButton.IsChecked)
                        {
                            if (_tcCheckBox.IsChecked)
                            {
                                _cadTabControl.SelectedIndex = 3;
                            }
                            else
                            {
                                _cadTabControl.SelectedIndex = 4;
                            }
                        }
                        else
                        {
                            _cadTabControl.SelectedIndex = 2;
                        }
                    }
                    else if (_tcCheckBox.IsChecked)
                    {
                        _cadTabControl.SelectedIndex = 3;
                    }
                    else
                    {
                        _cadTabControl.SelectedIndex = 4;
                    }
                    // Refresh follows each index change in this handler.
                    _cadTabControl.Refresh();
                }
            }
            else if (_cadTabControl.SelectedIndex == 1)
            {
                
                // Check to make sure they've set a location
                if (!Directory.Exists(_proeInstallPointText.Text) || !File.Exists(_proeStartCmdText.Text))
                {
                    // Leaving the proe tab needs the install directory and the start command file
                    // to exist on disk. Each missing one gets its own warning, and the tab does
                    // not change until both checks pass.
                    if (!Directory.Exists(_proeInstallPointText.Text))
                    {
                        string errorMsg = _cadConfig.getLocalizedString("INVALID_DIR");
                        string warningStr = _cadConfig.getLocalizedString("WARNING");
                        Melmedex.UI.Toolkit.MessageBox.Show(_win, errorMsg, warningStr, MessageBoxType.Warning, MessageBoxButtons.OK);
                    }
                    if (!File.Exists(_proeStartCmdText.Text))
                    {
                        string errorMsg = _cadConfig.getLocalizedString("INVALID_FILE");
                        string warningStr = _cadConfig.getLocalizedString("WARNING");
                        Melmedex.UI.Toolkit.MessageBox.Show(_win, errorMsg, warningStr, MessageBoxType.Warning, MessageBoxButtons.OK);
                    }
                    return;
                }
                else
                {
                    // Past the proe tab, routing continues with nx (plug-in only), then tc, then
                    // config.
                    if (_nxCheckBox.IsChecked)
                    {
                        if (_nxSpatialRadioButton.IsChecked)
                        {
                            if (_tcCheckBox.IsChecked)
                            {
                                _cadTabControl.SelectedIndex = 3;
                            }
                            else
                            {
                                _cadTabControl.SelectedIndex =4;
                            }
                        }
                        else
                        {
                            _cadTabControl.SelectedIndex = 2;
                        }
                    }
                    else if (_tcCheckBox.IsChecked)
                    {
                        _cadTabControl.SelectedIndex = 3;
                    }
                    else
                    {
                        _cadTabControl.SelectedIndex = 4;
                    }

                    _cadTabControl.Refresh();
                }
            }
            else if (_cadTabControl.SelectedIndex == 2)
            {
                // peTabNext only records that the missing-directory warning was shown, so the
                // UGII_BASE_DIR mismatch warning is not stacked on top of it. Neither warning
                // stops navigation: the method moves on to tc or config either way. A missing
                // custom-directory file on its own produces no message.
                bool peTabNext = false;
                // Pop up the file locator if these items are null.
                if (!Directory.Exists(_nxInstallPointText.Text) || !File.Exists(_nxCustomDirFilePathText.Text))
                {
                    // Checking the NX install directory
                    if (!Directory.Exists(_nxInstallPointText.Text))
                    {
                        string warningStr = _cadConfig.getLocalizedString("WARNING");
                        string errorMsg = _cadConfig.getLocalizedString("INVALID_DIR");
                        Melmedex.UI.Toolkit.MessageBox.Show(_win, errorMsg, warningStr, MessageBoxType.Warning, MessageBoxButtons.OK);
                        peTabNext = true;
                    }
                }
                // Verify the value of the NX install directory 
                if ((_nxInstallPointText.Text != System.Environment.GetEnvironmentVariable("UGII_BASE_DIR")) && (!peTabNext))
                {
                    string warningStr = _cadConfig.getLocalizedString("WARNING");
                    string errorMsg = _cadConfig.getLocalizedString("NX_INVALID_BASE_DIR");
                    Melmedex.UI.Toolkit.MessageBox.Show(_win, errorMsg, warningStr, MessageBoxType.Warning, MessageBoxButtons.OK);
                }

                // Only set the teamcenter tab if Teamcenter is being configured
                if (_tcCheckBox.IsChecked)
                {
                    _cadTabControl.SelectedIndex = 3;
                }
                else
                {
                    _cadTabControl.SelectedIndex = 4;
                }
                
                this._cadTabControl.Refresh();
            }
            else if (_cadTabControl.SelectedIndex == 3)
            {
                // Leaving the tc tab requires an existing directory first, then
                // TeamcenterConfig.IsValidRootDirectory; either failure keeps the user on this
                // tab.
                if (!Directory.Exists(_tcInstallPointText.Text))
                {
                    string errorMsg = _cadConfig.getLocalizedString("INVALID_DIR");
                    string warningStr = _cadConfig.getLocalizedString("WARNING");
                    Melmedex.UI.Toolkit.MessageBox.Show(_win, errorMsg, warningStr, MessageBoxType.Warning, MessageBoxButtons.OK);
                    return;
                } 

                // Ensure that admin boxes are checked if a valid directory is not detected
                bool globalAutodetect = false;
                // globalAutodetect is true only when an administrator has chosen the user scope.
                // It is passed to TeamcenterConfig along with the typed path, the discriminator
                // text and the platform.
                if (_userConfigRadioButton.IsChecked && _bIsAdmin)
                {
                    globalAutodetect = true;
                }

                string tempUNCPath = "";
                TeamcenterConfig tempManager = new TeamcenterConfig(_bIsAdmin,
                    _CadEnvironment.determineMostRecentInstallIsAdmin(), globalAutodetect,
                    _tcInstallPointText.Text,
                    _CadEnvironment.IsProcessRunFromNetworkLocation(ref tempUNCPath), _tcDescriminatorText.Text,
                    IsUnix());

                if (!tempManager.IsValidRootDirectory())
                {
                    string errorMsg = _cadConfig.getLocalizedString("INVALID_TEAMCENTER_DIRECTORY");
                    string warningStr = _cadConfig.getLocalizedString("WARNING");
                    Melmedex.UI.Toolkit.MessageBox.Show(_win, errorMsg, warningStr, MessageBoxType.Warning, MessageBoxButtons.OK);
                    return;
                }

                // Only the config tab follows tc.
                _cadTabControl.SelectedIndex = 4;
                this._cadTabControl.Refresh();
            }
        }
        #endregion

        #region PreviousTab
        /// <summary>
        /// Moves back so that Back returns to the page that Next would have passed through. From
        /// config, that is tc when tc is checked, then nx with its plug-in option, then proe with
        /// its plug-in option or ICEM, and otherwise the setup tab. From tc or nx, it is the next
        /// applicable earlier page in the same order.
        /// </summary>
        private void PreviousTab(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            if (_cadTabControl.SelectedIndex == 4)
            {
                if (_tcCheckBox.IsChecked)
                {
                    _cadTabControl.SelectedIndex = 3;
                }
                else if (_nxCheckBox.IsChecked)
                {
                    // With the nx standard option, the nx page is skipped on the way back, and the
                    // choice falls to proe's page or the setup tab.
                    if (_nxSpatialRadioButton.IsChecked)
                    {
                        if (_nxCheckBox.IsChecked && !_nxSpatialRadioButton.IsChecked)
                        {
                            _cadTabControl.SelectedIndex = 2;
                        }
                        else if (_peCheckBox.IsChecked)
                        {
                            if (_proeSpatialRadioButton.IsChecked)
                            {
                                _cadTabControl.SelectedIndex = 0;
                            }
                            else
                            {
                                _cadTabControl.SelectedIndex = 1;
                            }
                        }
                        else
                        {
                            _cadTabControl.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        _cadTabControl.SelectedIndex = 2;
                    }

                }
                else if (_peCheckBox.IsChecked)
                {
                    if (_icemCheckBox.IsChecked)
                    {
                        _cadTabControl.SelectedIndex = 1;
                    }
                    else if (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI)
                    {

                        if (_proeSpatialRadioButton.IsChecked)
                        {
                            _cadTabControl.SelectedIndex = 0;
                        }
                        else
                        {
                            _cadTabControl.SelectedIndex = 1;
                        }
                    }
                }
                else
                {
                    _cadTabControl.SelectedIndex = 0;
                }
                _cadTabControl.Refresh();
            }
            else if (_cadTabControl.SelectedIndex == 3)
            {
                // From tc, Back goes to nx when nx uses its plug-in option. Otherwise it goes to
                // proe when proe uses its plug-in option, and to setup in the remaining cases.
                if (_nxCheckBox.IsChecked)
                {
                    if (_nxSpatialRadioButton.IsChecked)
                    {
                        if (_peCheckBox.IsChecked && !_proeSpatialRadioButton.IsChecked)
                        {
                            _cadTabControl.SelectedIndex = 1;
                        }
                        else
                        {
                            _cadTabControl.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        _cadTabControl.SelectedIndex = 2;
                    }
                }
                else if (_peCheckBox.IsChecked)
                {
                    if (_icemCheckBox.IsChecked)
                    {
                        _cadTabControl.SelectedIndex = 1;
                    }
                    else if (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI)
                    {

                        if (_proeSpatialRadioButton.IsChecked)
                        {
                            _cadTabControl.SelectedIndex = 0;
                        }
                        else
                        {
                            _cadTabControl.SelectedIndex = 1;
                        }
                    }
                }
                else
                {
                    _cadTabControl.SelectedIndex = 0;
                }
                _cadTabControl.Refresh();
            }
            else if (_cadTabControl.SelectedIndex == 2)
            {
                // From nx, Back goes to proe when proe is checked with ICEM or its plug-in option;
                // otherwise it goes to setup.
                if (_peCheckBox.IsChecked)
                {
                    if (_icemCheckBox.IsChecked)
                    {
                        _cadTabControl.SelectedIndex = 1;
                    }
                    else if (_melmedexWBCheckBox.IsChecked || _bUseNoICEM_UI)
                    {

                        if (_proeSpatialRadioButton.IsChecked)
                        {
                            _cadTabControl.SelectedIndex = 0;
                        }
                        else
                        {
                            _cadTabControl.SelectedIndex = 1;
                        }
                    }
                }
                else
                {
                    _cadTabControl.SelectedIndex = 0;
                }
                _cadTabControl.Refresh();

            }
            else if (_cadTabControl.SelectedIndex == 1)
            {
                // The proe tab can only have been reached from setup, so Back always returns to
                // index 0.
                _cadTabControl.SelectedIndex = 0;
                _cadTabControl.Refresh();
            }
        }
        #endregion

        #region cadTabChanged
        /// <summary>
        /// Sets the tab control's Name from the selected tab's text. The comparisons use the same
        /// strings, padding included, that the constructor passed to Tabs.Add. The config tab
        /// matches none of them, so Name keeps its previous value there.
        /// </summary>
        private void cadTabChanged(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            if (this._cadTabControl.SelectedTab.ToString()== _cadConfig.getLocalizedString("CAD_TAB"))
            {
                this._cadTabControl.Name = "Select CAD Products to Install";
            }
            else if (this._cadTabControl.SelectedTab.ToString() == "Creo Parametric")
            {
                this._cadTabControl.Name = "Configure Creo Parametric Products";
            }
            else if (this._cadTabControl.SelectedTab.ToString() == "       NX       ")
            {
                this._cadTabControl.Name = "Configure NX Products";
            }
            else if (this._cadTabControl.SelectedTab.ToString() == "   Teamcenter   ")
            {
                this._cadTabControl.Name = "Configure Teamcenter Products";
            }
            // For Linux we have to do a win close and then a show to get the tabs to properly display.
            // Not sure why on Linux we have to repaint.
            if (!IsUnix())
            {
                _windowMgr.UpdateAll();
            }
            else
            {
                _windowMgr.Hide();
                _windowMgr.UpdateAll();
                _windowMgr.Show();
                _windowMgr.UpdateAll();
            }
        }
        #endregion

        /// <summary>
        /// Configure button. It snapshots every path text box into its field and copies the check
        /// boxes and option choices onto _CadEnvironment. It then resolves the scope, reloads
        /// packageConfigState, runs configureCadTools and shows ConfigurationResults. The fields
        /// are copied before the null check, so they are updated even when nothing is configured.
        /// </summary>
        private void configureCadInterfaces(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            _proeInstallPointStr = _proeInstallPointText.Text;
            _proeStartCmdStr = _proeStartCmdText.Text;
            _proeConfigFileStr = _proeConfigFileText.Text;

            _nxInstallPointStr = _nxInstallPointText.Text;
            _nxCustomDirFileStr = _nxCustomDirFilePathText.Text;
            _tcInstallPointStr = _tcInstallPointText.Text;
            _tcDiscriminatorStr = _tcDescriminatorText.Text;
  
            if (this._CadEnvironment == null)
            {
                Console.WriteLine("_CadEnvironment is NULL");
                return;
            }

            try
            {
                // ConfigInitiatedFromGUI is set before any other property on every run.
                _CadEnvironment.ConfigInitiatedFromGUI = true;

                _CadEnvironment.PEInstallLocation = _proeInstallPointStr;
                _CadEnvironment.PEStartCmd = _proeStartCmdStr;
                // NX
                _CadEnvironment.UGInstallLocation = _nxInstallPointStr;
                _CadEnvironment.UGCustomDirFileEnvVar = _nxCustomDirFileStr;
                // Teamcenter
                _CadEnvironment.TcInstallLocation = _tcInstallPointStr;
                _CadEnvironment.TcDiscriminator = _tcDiscriminatorStr;

                // WBProducts follows the WB box only when _bUseNoICEM_UI is false; otherwise it is
                // forced to true.
                if (!_bUseNoICEM_UI)
                {
                    _CadEnvironment.WBProducts = _melmedexWBCheckBox.IsChecked;
                }
                else
                {
                    _CadEnvironment.WBProducts = true;
                }
                
                _CadEnvironment.IcemProducts = _icemCheckBox.IsChecked;

                // Pro E
                _CadEnvironment.PEProducts = _peCheckBox.IsChecked;
                // Option flags are written from the radio buttons only while their product box is
                // checked, and are cleared otherwise. A leftover option choice on an unchecked
                // product therefore never reaches the environment.
                if (_peCheckBox.IsChecked)
                {
                    _CadEnvironment.PEWbPlugIn = _proeWBPlugInRadioButton.IsChecked;
                    _CadEnvironment.PEWBSpatial = _proeSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.PEWbPlugIn = false;
                    _CadEnvironment.PEWBSpatial = false;
                }



                // nx gets only a spatial flag; the plug-in choice is expressed by that flag being
                // false.
                _CadEnvironment.UGProducts = _nxCheckBox.IsChecked;
                if (_nxCheckBox.IsChecked)
                {
                    _CadEnvironment.UGWBSpatial = _nxSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.UGWBSpatial = false;
                }

                // SolidWorks
                _CadEnvironment.SWProducts = _swCheckBox.IsChecked;
                // For sw, se, ai and acad, the spatial flag is true only when both the product box
                // and its standard option are checked.
                if (_swSpatialRadioButton.IsChecked && _swCheckBox.IsChecked)
                {
                    _CadEnvironment.SWWBSpatial = _swSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.SWWBSpatial = false;
                }

                // SE
                _CadEnvironment.SEProducts = _seCheckBox.IsChecked;
                if (_seSpatialRadioButton.IsChecked && _seCheckBox.IsChecked)
                {
                    _CadEnvironment.SEWBSpatial = _seSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.SEWBSpatial = false;
                }

                // Inventor
                _CadEnvironment.AIProducts = _aiCheckBox.IsChecked;
                if (_aiSpatialRadioButton.IsChecked && _aiCheckBox.IsChecked)
                {
                    _CadEnvironment.AIWBSpatial = _aiSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.AIWBSpatial = false;
                }

                // OSDM IPC
                _CadEnvironment.OSDMProducts = _osdmCheckBox.IsChecked;
                // Teamcenter
                _CadEnvironment.TeamcenterProducts = _tcCheckBox.IsChecked;
                // BasicImportConfig
                _CadEnvironment.ACISProducts = _acisCheckBox.IsChecked;
                // Catia
                _CadEnvironment.Catia4Products = _catia4CheckBox.IsChecked;
                // These product flags have no option to resolve, so they are copied directly from
                // their boxes.
                _CadEnvironment.Catia6Products = _catia6CheckBox.IsChecked;
                _CadEnvironment.ParasolidProducts = _parasolidCheckBox.IsChecked;
                _CadEnvironment.JTOpenProducts = _jtOpenCheckBox.IsChecked;
                _CadEnvironment.RevitProducts = _revitCheckBox.IsChecked;

                // Both catia5 flags are cleared unless the box is checked; when it is checked,
                // they take the two radio states as they are.
                if (_catia5CheckBox.IsChecked)
                {
                    _CadEnvironment.CatiaSpatial = _catiaV5ReaderRadioButton.IsChecked;
                    _CadEnvironment.CatiaCapri = _catiaCAPRIRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.CatiaSpatial = false;
                    _CadEnvironment.CatiaCapri = false;
                }

                // AutoCad items
                _CadEnvironment.DWGProducts = _acadCheckBox.IsChecked;
                if (_acadSpatialRadioButton.IsChecked && _acadCheckBox.IsChecked)
                {
                    _CadEnvironment.ACADWBSpatial = _acadSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.ACADWBSpatial = false;
                }

                // SpaceClaim items
                if (_spaceClaimCheckBox.IsChecked)
                {
                    // When Engineering is detected, the sc radio pair decides SpaceClaimType. When
                    // it is not, DirectModeler is used whatever the pair shows. Each call here
                    // runs a new detection.
                    if (determineSpaceClaimEngineerInstalled())
                    {
                        if (_scEngineerRadioButton.IsChecked)
                        {
                            _CadEnvironment.SpaceClaimType = 
                                eSpaceClaimConfigurationSource.Engineering;
                            _CadEnvironment.SpaceClaimProducts = true;
                        }
                        else
                        {
                            _CadEnvironment.SpaceClaimType =
                                eSpaceClaimConfigurationSource.DirectModeler;
                            _CadEnvironment.SpaceClaimProducts = true;
                        }
                    }
                    else
                    {
                        _CadEnvironment.SpaceClaimType =
                                eSpaceClaimConfigurationSource.DirectModeler;
                        _CadEnvironment.SpaceClaimProducts = true;
                    }
                }
                else
                {
                    _CadEnvironment.SpaceClaimProducts = false;
                }


                // Both flags are cleared so that this run is marked as neither unconfigure nor
                // uninstall; the other two handlers set them differently.
                _CadEnvironment.Unconfigure = false;
                _CadEnvironment.Uninstall = false;

                // Administrators only: AdminInstall is refreshed from the most recent install, and
                // a missing scope choice stops the run with NULL_USER_SELECTION before any work
                // starts. Non-administrators skip this block, so ConfigAdminUserOnly stays as
                // UserToggle_Click last set it.
                if (_CadEnvironment.AdminUser)
                {
                    _CadEnvironment.AdminInstall = _CadEnvironment.determineMostRecentInstallIsAdmin();

                    // Check to see if they have not selected the User Config or Global Config
                    // Redisplay the screen and complain

                    if (_globalConfigRadioButton.IsChecked)
                    {
                        _CadEnvironment.ConfigAdminUserOnly = false;
                    }
                    else if (_userConfigRadioButton.IsChecked)
                    {
                        _CadEnvironment.ConfigAdminUserOnly = true;
                    }
                    else
                    {
                        _textArea.Text = _cadConfig.getLocalizedString("NULL_USER_SELECTION");
                        return;
                    }

                }

                _textArea.Text = _cadConfig.getLocalizedString("STATE_CONFIG_IN_PROGRESS");
                // The current cursor is saved and the wait cursor shown around the work; the saved
                // cursor is put back after configureCadTools returns.
                Melmedex.UI.Toolkit.Cursor CurrentCursorIcon = Melmedex.UI.Toolkit.Cursor.Current;
                Melmedex.UI.Toolkit.Cursor.Current = Melmedex.UI.Toolkit.Cursors.Wait;
                /* read the last recorded status file for package install state */
                packageConfigState.ReadConfigurationStatusFile(IsUnix());

                // Here the status file is read before the package install data. configureCadTools
                // then receives packageConfigState by ref.
                packageConfigState.ReadPackageInstallData();  // Get the packageDataFile data
                /* Configure the selected CAD software tools */
                _CadEnvironment.configureCadTools(ref packageConfigState);

                Melmedex.UI.Toolkit.Cursor.Current = CurrentCursorIcon;
                _textArea.Text = "";
                _textArea.Refresh();
                // The results are followed by four Environment.NewLine breaks; the area is cleared
                // and refreshed first.
                _textArea.Text = _CadEnvironment.ConfigurationResults + Environment.NewLine +
                    Environment.NewLine + Environment.NewLine + Environment.NewLine;
            }
            catch (UnauthorizedAccessException)
            {
                // An UnauthorizedAccessException is reported in the output area. Any other
                // exception is only logged to the console, and the in-progress text stays on
                // screen.
                _textArea.Text = _cadConfig.getLocalizedString("LOGFILE_UNAUTHORIZED_ACCESS");
            }
            catch(Exception ex)
            {
                Console.WriteLine("Exception during configureCadTools {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Uninstall button. After a Yes/No confirmation, it marks the run as both Unconfigure and
        /// Uninstall, with WBProducts and IcemProducts forced true, then resolves the scope,
        /// reloads the status file and runs configureCadTools. It sets no paths or per-product
        /// flags on _CadEnvironment, so those keep the values that earlier calls left there.
        /// </summary>
        private void unInstallAll(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            Melmedex.UI.Toolkit.DialogResult dlgResult;
            dlgResult = Melmedex.UI.Toolkit.MessageBox.Show(_win, _cadConfig.getLocalizedString("UNINSTALL_WARN"), _cadConfig.getLocalizedString("WARNING"), Melmedex.UI.Toolkit.MessageBoxType.YesNo,
                    Melmedex.UI.Toolkit.MessageBoxButtons.YesNo, Melmedex.UI.Toolkit.MessageBoxDefaultButton.Button1);
            // Any answer other than No continues with the uninstall.
            if (dlgResult == Melmedex.UI.Toolkit.DialogResult.No)
            {
                return;
            }

            // The path fields are refreshed from the text boxes here but are not forwarded to
            // _CadEnvironment by this handler.
            _proeInstallPointStr = _proeInstallPointText.Text;
            _proeStartCmdStr = _proeStartCmdText.Text;
            _proeConfigFileStr = _proeConfigFileText.Text;

            _nxInstallPointStr = _nxInstallPointText.Text;
            _nxCustomDirFileStr = _nxCustomDirFilePathText.Text;

            if (this._CadEnvironment == null)
            {
                Console.WriteLine("_CadEnvironment is NULL");
                return;
            }

            try
            {
                // This is the same administrator scope check as in configureCadInterfaces. A
                // missing scope choice returns before any flag on _CadEnvironment is changed.
                if (_CadEnvironment.AdminUser)
                {
                    _CadEnvironment.AdminInstall = _CadEnvironment.determineMostRecentInstallIsAdmin();


                    // Check to see if they have not selected the User Config or Global Config
                    // Redisplay the screen and complain
                    if (_globalConfigRadioButton.IsChecked)
                    {
                        _CadEnvironment.ConfigAdminUserOnly = false;
                    }
                    else if (_userConfigRadioButton.IsChecked)
                    {
                        _CadEnvironment.ConfigAdminUserOnly = true;
                    }
                    else
                    {
                        _textArea.Text = _cadConfig.getLocalizedString("NULL_USER_SELECTION");
                        return;
                    }
                }

                _CadEnvironment.Unconfigure = true;
                _CadEnvironment.Uninstall = true;
                _CadEnvironment.WBProducts = true;

                _CadEnvironment.IcemProducts = true;


                // Unlike configure, this path reads only the status file, not the package install
                // data, before calling configureCadTools.
                _textArea.Text = _cadConfig.getLocalizedString("STATE_UNINSTALL_IN_PROGRESS");
                Melmedex.UI.Toolkit.Cursor CurrentCursorIcon = Melmedex.UI.Toolkit.Cursor.Current;
                Melmedex.UI.Toolkit.Cursor.Current = Melmedex.UI.Toolkit.Cursors.Wait;

                /* read the last recorded status file for package install state */
                packageConfigState.ReadConfigurationStatusFile(IsUnix());

                /* Configure the selected CAD software tools */
                _CadEnvironment.configureCadTools(ref packageConfigState);

                Melmedex.UI.Toolkit.Cursor.Current = CurrentCursorIcon;
                _textArea.Text = "";
                _textArea.Refresh();
                _textArea.Text = _CadEnvironment.ConfigurationResults + Environment.NewLine +
                    Environment.NewLine + Environment.NewLine + Environment.NewLine;
            }
            catch(Exception ex)
            {
                // Every exception here, including access errors, is only logged to the console,
                // and the output area keeps the in-progress text.
                Console.WriteLine("Exception during configureCadTools {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Runs the selected products with Unconfigure set and Uninstall cleared. The Teamcenter
        /// path and discriminator come from the fields as last saved by configureCadInterfaces, not
        /// from the text boxes.
        /// </summary>
        private void unconfigureCadInterfaces(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            _proeInstallPointStr = _proeInstallPointText.Text;
            _proeStartCmdStr = _proeStartCmdText.Text;
            _proeConfigFileStr = _proeConfigFileText.Text;

            _nxInstallPointStr = _nxInstallPointText.Text;
            _nxCustomDirFileStr = _nxCustomDirFilePathText.Text;

            if (this._CadEnvironment == null)
            {
                Console.WriteLine("_CadEnvironment is NULL");
                return;
            }
            try
            {
                // The proe and nx paths come from the text boxes just read; the tc values are set
                // further down.
                _CadEnvironment.ConfigInitiatedFromGUI = true;

                _CadEnvironment.PEInstallLocation = _proeInstallPointStr;
                _CadEnvironment.PEStartCmd = _proeStartCmdStr;
                // NX
                _CadEnvironment.UGInstallLocation = _nxInstallPointStr;
                _CadEnvironment.UGCustomDirFileEnvVar = _nxCustomDirFileStr;

                // WBProducts follows the WB box only when _bUseNoICEM_UI is false; otherwise it is
                // forced to true, as in configure.
                if (!_bUseNoICEM_UI)
                {
                    _CadEnvironment.WBProducts = _melmedexWBCheckBox.IsChecked;
                }
                else
                {
                    _CadEnvironment.WBProducts = true;
                }
                _CadEnvironment.IcemProducts = _icemCheckBox.IsChecked;

                // Pro E
                _CadEnvironment.PEProducts = _peCheckBox.IsChecked;
                if (_peCheckBox.IsChecked)
                {
                    _CadEnvironment.PEWbPlugIn = _proeWBPlugInRadioButton.IsChecked;
                    _CadEnvironment.PEWBSpatial = _proeSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.PEWbPlugIn = false;
                    _CadEnvironment.PEWBSpatial = false;
                }

                // CATIA
                if (_catia5CheckBox.IsChecked)
                {
                    _CadEnvironment.CatiaSpatial = _catiaV5ReaderRadioButton.IsChecked;
                    _CadEnvironment.CatiaCapri = _catiaCAPRIRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.CatiaSpatial = false;
                    _CadEnvironment.CatiaCapri = false;
                }

                _CadEnvironment.UGProducts = _nxCheckBox.IsChecked;
                if (_nxCheckBox.IsChecked)
                {
                    _CadEnvironment.UGWBSpatial = _nxSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.UGWBSpatial = false;
                }

                // SolidWorks
                _CadEnvironment.SWProducts = _swCheckBox.IsChecked;
                if (_swSpatialRadioButton.IsChecked && _swCheckBox.IsChecked)
                {
                    _CadEnvironment.SWWBSpatial = _swSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.SWWBSpatial = false;
                }

                // SE
                _CadEnvironment.SEProducts = _seCheckBox.IsChecked;
                if (_seSpatialRadioButton.IsChecked && _seCheckBox.IsChecked)
                {
                    _CadEnvironment.SEWBSpatial = _seSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.SEWBSpatial = false;
                }

                // Inventor
                _CadEnvironment.AIProducts = _aiCheckBox.IsChecked;
                if (_aiSpatialRadioButton.IsChecked && _aiCheckBox.IsChecked)
                {
                    _CadEnvironment.AIWBSpatial = _aiSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.AIWBSpatial = false;
                }

                // OSDM IPC
                _CadEnvironment.OSDMProducts = _osdmCheckBox.IsChecked;
                // Teamcenter
                _CadEnvironment.TcInstallLocation = _tcInstallPointStr;
                _CadEnvironment.TcDiscriminator = _tcDiscriminatorStr;
                _CadEnvironment.TeamcenterProducts = _tcCheckBox.IsChecked;
                // BasicImportConfig
                _CadEnvironment.ACISProducts = _acisCheckBox.IsChecked;
                // Catia
                _CadEnvironment.Catia4Products = _catia4CheckBox.IsChecked;
                // AutoCad items
                _CadEnvironment.DWGProducts = _acadCheckBox.IsChecked;
                if (_acadSpatialRadioButton.IsChecked && _acadCheckBox.IsChecked)
                {
                    _CadEnvironment.ACADWBSpatial = _acadSpatialRadioButton.IsChecked;
                }
                else
                {
                    _CadEnvironment.ACADWBSpatial = false;
                }

                _CadEnvironment.ParasolidProducts = _parasolidCheckBox.IsChecked;
                _CadEnvironment.JTOpenProducts = _jtOpenCheckBox.IsChecked;
                _CadEnvironment.Catia6Products = _catia6CheckBox.IsChecked;
                _CadEnvironment.RevitProducts = _revitCheckBox.IsChecked;

                _CadEnvironment.Unconfigure = true;
                _CadEnvironment.Uninstall = false;

                // The scope check comes after all product flags and Unconfigure have been written.
                // Stopping here therefore leaves those values set on _CadEnvironment.
                if (_CadEnvironment.AdminUser)
                {
                    _CadEnvironment.AdminInstall = _CadEnvironment.determineMostRecentInstallIsAdmin();


                    // Check to see if they have not selected the User Config or Global Config
                    // Redisplay the screen and complain

                    if (_globalConfigRadioButton.IsChecked)
                    {
                        _CadEnvironment.ConfigAdminUserOnly = false;
                    }
                    else if (_userConfigRadioButton.IsChecked)
                    {
                        _CadEnvironment.ConfigAdminUserOnly = true;
                    }
                    else
                    {
                        _textArea.Text = _cadConfig.getLocalizedString("NULL_USER_SELECTION");
                        return;
                    }

                }

                // SpaceClaim items
                if (_spaceClaimCheckBox.IsChecked)
                {
                    // Same SpaceClaimType rule as configure: the radio pair counts only when
                    // Engineering is detected.
                    if (determineSpaceClaimEngineerInstalled())
                    {
                        if (_scEngineerRadioButton.IsChecked)
                        {
                            _CadEnvironment.SpaceClaimType =
                                eSpaceClaimConfigurationSource.Engineering;
                            _CadEnvironment.SpaceClaimProducts = true;
                        }
                        else
                        {
                            _CadEnvironment.SpaceClaimType =
                                eSpaceClaimConfigurationSource.DirectModeler;
                            _CadEnvironment.SpaceClaimProducts = true;
                        }
                    }
                    else
                    {
                        _CadEnvironment.SpaceClaimType =
                                eSpaceClaimConfigurationSource.DirectModeler;
                        _CadEnvironment.SpaceClaimProducts = true;
                    }
                }
                else
                {
                    _CadEnvironment.SpaceClaimProducts = false;
                }


                _textArea.Text = _cadConfig.getLocalizedString("STATE_UNCONFIG_IN_PROGRESS");
                Melmedex.UI.Toolkit.Cursor CurrentCursorIcon = Melmedex.UI.Toolkit.Cursor.Current;
                Melmedex.UI.Toolkit.Cursor.Current = Melmedex.UI.Toolkit.Cursors.Wait;
                // This handler loads the package install data before the status file, the reverse
                // of the order in configureCadInterfaces.
                packageConfigState.ReadPackageInstallData();  // Get the packageDataFile data
                /* read the last recorded status file for package install state */
                packageConfigState.ReadConfigurationStatusFile(IsUnix());

                /* Configure the selected CAD software tools */
                _CadEnvironment.configureCadTools(ref packageConfigState);

                Melmedex.UI.Toolkit.Cursor.Current = CurrentCursorIcon;
                _textArea.Text = "";
                _textArea.Refresh();
                _textArea.Text = _CadEnvironment.ConfigurationResults + Environment.NewLine +
                    Environment.NewLine + Environment.NewLine + Environment.NewLine;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception during configureCadTools {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Picks the more recently written of two candidate logs: CADConfigurationMgr.log under
        /// TEMP (/tmp on Unix), and the one in the parent folder of the AWP root. The common log
        /// wins ties, and it is also returned when only it exists or when neither exists. For
        /// example, a TEMP log written at 10:05 and a common log written at 10:00 gives the TEMP
        /// log.
        /// </summary>
        private string getLogFilePath()
        {
            string winLogFilePath = Environment.GetEnvironmentVariable("TEMP") + "\\CADConfigurationMgr.log";
            String commonLogFilePath = ReleaseValues.GetAWPRoot() +
                "\\..\\CADConfigurationMgr.log";

            if (IsUnix())
            {
                winLogFilePath = "/tmp/CADConfigurationMgr.log";
                commonLogFilePath = ReleaseValues.GetAWPRoot() +
                "/../CADConfigurationMgr.log";
            }

            string returnedLogFilePath = commonLogFilePath;

            if (File.Exists(winLogFilePath))
            {
                if (File.Exists(commonLogFilePath))
                {
                    DateTime winModTime = File.GetLastWriteTime(winLogFilePath);
                    DateTime commonModTime = File.GetLastWriteTime(commonLogFilePath);
                    if (commonModTime.CompareTo(winModTime) < 0)
                    {
                        returnedLogFilePath = winLogFilePath;
                    }

                }
                else
                {
                    returnedLogFilePath = winLogFilePath;
                }
            }
            return returnedLogFilePath;
        }

        /// <summary>
        /// Shows a log in the output area, chosen by the same newer-file rule as getLogFilePath.
        /// When neither file exists, it reports LOGFILE_MISSING instead of trying to open a path.
        /// </summary>
        private void displayLogFile(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            string winLogFilePath = Environment.GetEnvironmentVariable("TEMP") + "\\CADConfigurationMgr.log";
            string commonLogFilePath = ReleaseValues.GetAWPRoot() +
                "\\..\\CADConfigurationMgr.log";

            if (IsUnix())
            {
                winLogFilePath = "/tmp/CADConfigurationMgr.log";
                commonLogFilePath = ReleaseValues.GetAWPRoot() +
                "/../CADConfigurationMgr.log";
            }

            string logFilePath = commonLogFilePath;

            if (File.Exists(winLogFilePath))
            {
                if (File.Exists(commonLogFilePath))
                {
                    DateTime winModTime = File.GetLastWriteTime(winLogFilePath);
                    DateTime commonModTime = File.GetLastWriteTime(commonLogFilePath);
                    if (commonModTime.CompareTo(winModTime) < 0)
                    {
                        logFilePath = winLogFilePath;
                    }

                }
                else
                {
                    logFilePath = winLogFilePath;
                }
            }
            else
            {
                if (!File.Exists(commonLogFilePath))
                {
                    _textArea.Text = "";
                    _textArea.Refresh();
                    _textArea.Text = _cadConfig.getLocalizedString("LOGFILE_MISSING");
                    return;
                }
            }


            // Reads the entire file and save to a string; a file that cannot be read shows why

            string inBuff;
            try
            {
                using (StreamReader reader = new System.IO.StreamReader(logFilePath))
                {
                    inBuff = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                inBuff = ex.Message;
            }

            _textArea.Text = "";
            _textArea.Refresh();
            _textArea.Text = inBuff;
        }

        /// <summary>
        /// Opens a file dialog that starts at the current custom-directory text. The chosen path is
        /// copied back only on OK with a non-null result.
        /// </summary>
        private void btnBrowseNXCustomFileDir_Click(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            try
            {
                string tempStr = "";
                Melmedex.UI.Toolkit.DialogResult result = Melmedex.UI.Toolkit.FileDialog.ShowOpenDialog(_win,
                    _nxCustomDirFilePathText.Text, ref tempStr);

                if ((tempStr != null) && result == Melmedex.UI.Toolkit.DialogResult.OK)
                {
                    _nxCustomDirFilePathText.Text = tempStr;
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine("btnBrowsePEStartCmd_Click exception: {0}",ex.ToString());
            }
            // Pauses the handler's thread for 3000 milliseconds after the dialog, on every path,
            // including after a logged exception.
            Thread.Sleep(3000);
        }

        /// <summary>
        /// Starts the file dialog in the install location's bin folder when no start command is set
        /// yet; for example, an install location of D:\app gives D:\app\bin. Otherwise it starts at
        /// the current start command. The result is copied back on OK, and the handler then pauses
        /// for 3000 milliseconds.
        /// </summary>
        private void btnBrowsePEStartCmd_Click(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            try
            {
                string defaultDir;
                if (string.IsNullOrEmpty(_proeStartCmdText.Text) && !string.IsNullOrEmpty(_proeInstallPointText.Text))
                {
                    defaultDir = _proeInstallPointText.Text + "\\bin";
                }
                else
                {
                    defaultDir = _proeStartCmdText.Text;
                }
                string tempStr = "";
                Melmedex.UI.Toolkit.DialogResult result = Melmedex.UI.Toolkit.FileDialog.ShowOpenDialog(_win,
                    defaultDir, ref tempStr);

                if (result == Melmedex.UI.Toolkit.DialogResult.OK)
                {
                    _proeStartCmdText.Text = tempStr;
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine("btnBrowsePEStartCmd_Click exception: {0}", ex.ToString());
            }
            Thread.Sleep(3000);
        }

        private void btnBrowseNXInstallPoint_Click(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            string s = "";
            // Folder dialog seeded with the current nx install text; the chosen folder replaces
            // that text only on OK.
            Melmedex.UI.Toolkit.DialogResult result = Melmedex.UI.Toolkit.FolderBrowserDialog.ShowFolderBrowserDialog(_win,
                _nxInstallPointText.Text, ref s);
            if (result == Melmedex.UI.Toolkit.DialogResult.OK)
            {
                _nxInstallPointText.Text = s;
            }
        }

        private void btnBrowsePEInstall_Click(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            string s = "";
            // Folder dialog seeded with the current proe install text; the chosen folder replaces
            // it only on OK with a non-null result.
            Melmedex.UI.Toolkit.DialogResult result = Melmedex.UI.Toolkit.FolderBrowserDialog.ShowFolderBrowserDialog(_win,
                _proeInstallPointText.Text, ref s);
            if (s != null && result == Melmedex.UI.Toolkit.DialogResult.OK)
            {
                _proeInstallPointText.Text = s;
            }
        }

        private void btnBrowseTcInstall_Click(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            string s = "";
            // Same folder-dialog pattern for the tc install location; the typed value is later
            // checked by NextTab through Directory.Exists and IsValidRootDirectory.
            Melmedex.UI.Toolkit.DialogResult result = Melmedex.UI.Toolkit.FolderBrowserDialog.ShowFolderBrowserDialog(_win,
                _tcInstallPointText.Text, ref s);
            if (s != null && result == Melmedex.UI.Toolkit.DialogResult.OK)
            {
                _tcInstallPointText.Text = s;
            }
        }

        private bool doCloseSaveStuff()
        {
            Melmedex.UI.Toolkit.DialogResult dlgResult;

            dlgResult = Melmedex.UI.Toolkit.MessageBox.Show(_win, "Do you want to save?",
                "Melmedex.UI.Toolkit.Test", Melmedex.UI.Toolkit.MessageBoxType.YesNo, Melmedex.UI.Toolkit.MessageBoxButtons.YesNoCancel,
                Melmedex.UI.Toolkit.MessageBoxDefaultButton.Button1);

            if (dlgResult == Melmedex.UI.Toolkit.DialogResult.Cancel)
            {
                return true;
            }
            _win.Disconnect3D();
            Melmedex.UI.Toolkit.Application.Quit();
            return false;
        }
        #region Public Access to datafields
        /// <summary>
        /// Public path properties. The getters return the string fields, which reflect edits in the
        /// text boxes only after an action handler has copied them. The setters write both the
        /// field and the box, so they need the tab builders to have created the text boxes.
        /// </summary>
        public string ProeInstallPoint
        {
            get
            {
                return _proeInstallPointStr;
            }
            set
            {
                _proeInstallPointStr = value;
                // The setter writes the text box directly; if buildProeTab failed, the box is null
                // and this assignment throws.
                _proeInstallPointText.Text = value;
            }
        }
        public string ProeStartCmdStr
        {
            get
            {
                return _proeStartCmdStr;
            }
            set
            {
                _proeStartCmdStr = value;
                _proeStartCmdText.Text = value;
            }
        }
        public string ProeConfigFileStr
        {
            get
            {
                return _proeConfigFileStr;
            }
            set
            {
                _proeConfigFileStr = value;
                _proeConfigFileText.Text = value;
            }
        }
        public string NxInstallPointStr
        {
            get
            {
                return _nxInstallPointStr;
            }
            set
            {
                _nxInstallPointStr = value;
                _nxInstallPointText.Text = value;
            }
        }
        public string NxCustomDirFilePathStr
        {
            get
            {
                return _nxCustomDirFileStr;
            }
            set
            {
                _nxCustomDirFileStr = value;
                _nxCustomDirFilePathText.Text = value;
            }
        }
        #endregion

        /// <summary>
        /// Replacing the environment after construction does not rebuild _cadConfig or the tabs;
        /// later handler runs simply use the new instance.
        /// </summary>
        public CADConfigurationUtility.CadEnvironment CADEnvironment
        {
            get { return _CadEnvironment; }
            set { _CadEnvironment = value; }
        }
    }

    #endregion
}
