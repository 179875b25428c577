using System;

namespace Melviren
{
    class CADConfigurationUtility
    {
        //routine to determine AWProot based on path of client application
        public string setAwpRootVariableInProcess(string processDirectory)
        {
            try
            {
                string AWP_ROOT = null;

                //get the enclosing directory path    
                int index = processDirectory.LastIndexOf('\\');
                AWP_ROOT = processDirectory.Substring(0, index);

                //subtract '\bin'
                index = AWP_ROOT.LastIndexOf('\\');
                AWP_ROOT = AWP_ROOT.Substring(0, index);

                //subtract 'system'
                index = AWP_ROOT.LastIndexOf('\\');
                AWP_ROOT = AWP_ROOT.Substring(0, index);

                //subtract 'aisol'
                index = AWP_ROOT.LastIndexOf('\\');
                AWP_ROOT = AWP_ROOT.Substring(0, index);

                return AWP_ROOT;
            }
            catch
            {
                return null;
            }

        }
    }
}
