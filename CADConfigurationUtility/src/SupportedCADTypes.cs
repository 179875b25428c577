/*
 * Defines the CAD systems this utility can configure, and the source choices used for SpaceClaim
 * configuration.
 */
using Microsoft.Win32;
using Melmedex.Utilities.Registry;

namespace CADConfigurationUtility
{
    public enum eSpaceClaimConfigurationSource
    {
        NotSelected = 0,
        Engineering = 1,
        DirectModeler = 2
    }
    
    /// <summary>
    /// Members have no explicit values, so they are numbered from 0 in declaration order; inserting
    /// a member shifts the numbers of all members after it.
    /// </summary>
    public enum eSupportedCADTypes
    {
        AutoCAD,
        CatiaV4,
        CatiaV5,
        CatiaV6,
        CreoElementsDirect,
        CreoParametric,
        Inventor,
        JTOpen,
        NX,
        SketchUp,
        SolidEdgeSpatial,
        SolidEdge,
        SolidWorks,
        SpaceClaim,
        Revit,
        Rhino,
        TeamCenter
    }
}
