namespace LorsaRo.Versioning
{
    /// <summary>
    /// Versioning informations for the LorsaRo project
    /// </summary>
    public static class VersionInfo
    {
        /// <summary>
        /// AssemblyVersion property defines the version of an assembly being loaded
        /// </summary>
        /// <remarks>Changing this version demands to recompile all dependencies</remarks>
        public const string Version = "3.26.2.7081";
        /// <summary>
        /// AssemblyFileVersion property is used to differentiate versions of your assembly when AssemblyVersion does not change
        /// </summary>
        /// <remarks>Recompiling all dependencies is not required, when AssemblyVersion does not change</remarks>
        public const string VersionNext = "4.270.7081";
        /// <summary>
        /// AssemblyCopyright property stores copyright information of the assembly
        /// </summary>
        public const string AssemblyCopyright = "Copyright Soldezo © 2011-2026";
        /// <summary>
        /// AssemblyProduct property stores name of the product, which the assembly belongs to
        /// </summary>
        public const string AssemblyProduct = "BrataVex-AlriTor";
        /// <summary>
        /// AssemblyCompany property stores name of the company, which crested the assembly
        /// </summary>
        /// <remarks>See http://msdn.microsoft.com/en-GB/library/system.reflection.assemblycompanyattribute.aspx</remarks>
        public const string AssemblyCompany = "SOLDEZO";
        /// <summary>
        /// NeutralResourcesLanguage specifies the default language of a project
        /// </summary>
        public const string NeutralResourcesLanguage = "fr";
    }
}
