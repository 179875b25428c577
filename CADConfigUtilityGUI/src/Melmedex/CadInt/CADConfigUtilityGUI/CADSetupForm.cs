/*
 * Defines named integer positions for the setup form, and each enum counts up from StartFill = 0
 * to EndFill. In the four CAD list column enums MiddleBuffer is fixed at 12, so Navigation is
 * always 13 and EndFill 14, while the product entries take positions 1 to 10 at most.
 */
using System.Runtime.CompilerServices;
using System.Security.Principal;
using CADConfigurationUtility;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit;

#pragma warning disable 1591
namespace Melmedex.CadInt.CADConfigUtilityGUI
{
    enum ConfigurationRows
    {
        StartFill = 0,
        ConfigurationButtons,
        OutputDisplay,
        Navigate,
        EndFill
    }

    enum SelectProductList
    {
        StartFill = 0,
        Labels,
        melmedexWBProd,
        icemProd,
        EndFill
    }

    enum SelectCADListAltColumn1
    {
        StartFill = 0,
        ACAD,
        ACAD_READER,
        ACAD_PLUGIN,
        CATIA4,
        CATIA5,
        CAT_SPATIAL,
        CAT_CAPRI,
        CATIA6, 
        OSM,
        /// <summary>
        /// OSM ends at 9, so positions 10 and 11 are unnamed here. A third new entry after OSM
        /// would take 12 and share its value with MiddleBuffer.
        /// </summary>
        MiddleBuffer = 12,
        Navigation,
        EndFill
    }

    enum SelectCADListAltColumn2
    {
        StartFill = 0,
        PE,
        PE_SPATIAL,
        PE_PLUG_IN,
        AI,
        AI_SPATIAL,
        AI_PLUG_IN,
        JT,
        NX,
        NX_SPATIAL,
        NX_PLUGIN,
        MiddleBuffer = 12,
        Navigation,
        EndFill
    }

    enum SelectCADListAltColumn3
    {
        StartFill = 0,
        SE,
        SE_READER,
        SE_PLUGIN,
        SC,
        SC_ENGINEER,
        SC_DIRECT,
        SW, 
        SW_SPATIAL,
        SW_PLUGIN,
        TC,
        MiddleBuffer = 12,
        Navigation,
        EndFill
    }

    /// <summary>
    /// Names repeated from the other column enums have different values here. NX is 1 here but 8 in
    /// SelectCADListAltColumn2, and SE is 4 here but 1 in SelectCADListAltColumn3, so these values
    /// are not interchangeable.
    /// </summary>
    enum SelectCADListAltColumn3_Revit
    {
        StartFill = 0,
        NX,
        NX_SPATIAL,
        NX_PLUGIN,
        SE,
        SW,
        SW_SPATIAL,
        SW_PLUGIN,
        TC,
        REVIT,
        MiddleBuffer = 12,
        Navigation,
        EndFill
    }

    /// <summary>
    /// The row enums have no fixed offsets, so Navigate directly follows the last row. It is 8 here
    /// and 7 in TCRows and ProeRows.
    /// </summary>
    enum NXRows
    {
        StartFill = 0,
        InstallLocation,
        InstallLocationExample,
        MiddleBuffer1,
        CustomDirectory,
        CustomDirectoryExample,
        MiddleBuffer2,
        MiddleBuffer3,
        Navigate,
        EndFill
    }

    enum TCRows
    {
        StartFill = 0,
        InstallLocation,
        InstallLocationExample,
        MiddleBuffer1,
        TcDescriminator,
        TcDescriminatorExample,
        MiddleBuffer2,
        Navigate,
        EndFill
    }

    enum ProeRows
    {
        StartFill = 0,
        InstallLocation,
        InstallLocationExample,
        MiddleBuffer1,
        StartCmd,
        StartCmdExample,
        MiddleBuffer2,
        Navigate,
        EndFill
    }
}
