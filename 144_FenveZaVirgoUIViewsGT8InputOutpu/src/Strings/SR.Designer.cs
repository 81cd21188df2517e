namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.Strings
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class SR
    {
        
        private static ResourceManager resourceMan;
        
        private static CultureInfo resourceCulture;

        internal SR()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    ResourceManager temp = new ResourceManager("FenveZa.Virgo.UI.Views.GT8.InputOutput.Strings.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        internal static string HeaderTitle
        {
            get
            {
                return ResourceManager.GetString("HeaderTitle", resourceCulture);
            }
        }
        
        internal static string ToolDescription
        {
            get
            {
                return ResourceManager.GetString("ToolDescription", resourceCulture);
            }
        }
        
        internal static string ToolTitle
        {
            get
            {
                return ResourceManager.GetString("ToolTitle", resourceCulture);
            }
        }
    }
}
