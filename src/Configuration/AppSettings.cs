using System.CodeDom.Compiler;
using System.Configuration;


using System.Runtime.CompilerServices;

namespace Configuration
{
    [CompilerGenerated]
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    sealed class AppSettings : ApplicationSettingsBase
    {
        static AppSettings defaultInstance = ((AppSettings)(ApplicationSettingsBase.Synchronized(new AppSettings())));
        
        public static AppSettings Default
        {
            get
            {
                return AppSettings.defaultInstance;
            }
        }
    }
}
