namespace LorveRia.Properties
{
    using System.Configuration;
    using System.CodeDom.Compiler;
    
    
    /// <summary>
    /// Strongly typed settings class.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.8.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
    
    /// <summary>
    /// Gets the default singleton instance of the Settings class.
    /// </summary>
    public static Settings Default {
        get { return defaultInstance; }
    }
    }
}
