/*
 * Pairs the 32-bit and 64-bit packages of one installation media. The constructor reads the
 * processor type of the given MSI and loads it as that architecture. When that package is original
 * media, it looks for a file with the same name in the System64 or System32 folder under the media
 * root. The per-architecture accessors return "" or false when the requested package is absent,
 * and the combined queries prefer the 32-bit package.
 */
using System.IO;
using System.Runtime.CompilerServices;


namespace obraVan.Installer
{
    internal class PackagesPDF
    {
        /// <summary>
        /// Subfolder names looked up directly under the media root when locating the other
        /// architecture's package.
        /// </summary>
        public const string Package32SubFolder = "System32";
        public const string Package64SubFolder = "System64";

        /// <summary>
        /// Package32 and Package64 stay null when their MSI is not found or fails to load.
        /// </summary>
        public PackagePDF Package32 = null;
        public PackagePDF Package64 = null;
 
        /// <summary>
        /// Any processor type other than x32 or x64 throws InvalidDataException.
        /// </summary>
        public PackagesPDF(string msiPackageDeafultFileName)
        {
            string fileName = new FileInfo(msiPackageDeafultFileName).Name;

            MsiTool msiTool = new MsiTool();
            this.PackageDefaultProcessorType = msiTool.GetProcessorTypeOfPackage(msiPackageDeafultFileName);

            if (this.PackageDefaultProcessorType == PROCESSOR_TYPE.x32)
            {
                // try open 32
                try
                {
                    // A failure loading the given 32-bit package is swallowed, leaving Package32
                    // null, and then no 64-bit lookup is made.
                    Package32 = new PackagePDF(msiPackageDeafultFileName);
                }catch
                {
                    Package32 = null;
                }

                if (Package32 != null && Package32.OriginalMedia())
                {                     
                    // For example, ...\Media\System32\Setup.msi with setup.xml in ...\Media
                    // resolves to ...\Media\System64\Setup.msi.
                    string msiPackageFileName64 = Path.Combine(Package32.MediaRootFolder, PackagesPDF.Package64SubFolder, fileName);
                    try
                    {
                        Package64 = new PackagePDF(msiPackageFileName64);
                    }
                    catch
                    {
                        Package64 = null;
                    }
                }
            }
            else if (this.PackageDefaultProcessorType == PROCESSOR_TYPE.x64)
            {
                // Unlike the 32-bit branch, this load is not wrapped, so an exception from
                // PackagePDF reaches the caller.
                Package64 = new PackagePDF(msiPackageDeafultFileName);

                if(Package64 != null && Package64.OriginalMedia())
                {
                    //Try open 32
                    string msiPackageFileName32 = Path.Combine(Package64.MediaRootFolder, PackagesPDF.Package32SubFolder, fileName);
                    try
                    {
                        Package32 = new PackagePDF(msiPackageFileName32);  
                    }
                    catch
                    {
                        Package32 = null;
                    }
                }
            }
            else
            {
                throw new InvalidDataException();
            }
        }

        public PROCESSOR_TYPE PackageDefaultProcessorType { get; set; }

        /// <summary>
        /// Prefers the 32-bit package's media root; "" when neither package is loaded.
        /// </summary>
        public virtual string GetMediaRoot()
        {
            if (Package32 != null){
                return Package32.MediaRootFolder;
            }
            if(Package64 != null){
                return Package64.MediaRootFolder;
            }
            return "";
        }

        /// <summary>
        /// True only when both packages are loaded and each has setup.xml at its media root.
        /// </summary>
        public bool OriginalMedia()
        {
            if (Package32 == null) 
            {
                return false;
            }
            if (Package64 == null)
            {
                return false;
            }
            if (!Package32.OriginalMedia())
            {
                return false;
            }
            if (!Package64.OriginalMedia())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Absent packages do not count against the result, so with neither package loaded this
        /// returns true.
        /// </summary>
        public bool SetupConfigExists()
        {
            if(Package32 != null && !Package32.SetupConfigExists())
            {
                return false;
            }
            if(Package64 != null && !Package64.SetupConfigExists())
            {
                return false;
            }

            return true;
        }

        public string GetSetupConfigFullName()
        {
            if (Package32 != null)
            {
                return Package32.GetSetupConfigFullName();
            }
            else if (Package64 != null)
            {
                return Package64.GetSetupConfigFullName();
            }
            return "";
        }

        /// <summary>
        /// Returns "" for any other processor type value or when the requested package is absent;
        /// the Get... methods below follow the same rule.
        /// </summary>
        public string GetPackageFileName(PROCESSOR_TYPE packageType)
        {
            if (packageType == PROCESSOR_TYPE.x32){
                if(Package32 != null) return Package32.PackageFileName;
            }
            else if (packageType == PROCESSOR_TYPE.x64){
                if(Package64 != null) return Package64.PackageFileName;
            }
            return "";
        }

        public string GetPackageFolder(PROCESSOR_TYPE packageType){
            if (packageType == PROCESSOR_TYPE.x32){
                if(Package32 != null) return Package32.PackageFolder;
            }
            else if (packageType == PROCESSOR_TYPE.x64){
                if(Package64 != null) return Package64.PackageFolder;
            }
            return "";
        }

        public string GetExtraFilesIniFullName(PROCESSOR_TYPE packageType)
        {
            if (packageType == PROCESSOR_TYPE.x32){
                if(Package32 != null) return Package32.GetExtraFilesIniFullName();
            }
            else if (packageType == PROCESSOR_TYPE.x64){
                if(Package64 != null) return Package64.GetExtraFilesIniFullName();
            }
            return "";
        }

        public string GetSecuritySettingFilesIniFullName(PROCESSOR_TYPE packageType)
        {
            if (packageType == PROCESSOR_TYPE.x32){
                if(Package32 != null) return Package32.GetSecuritySettingFilesIniFullName();
            }
            else if (packageType == PROCESSOR_TYPE.x64){
                if(Package64 != null) return Package64.GetSecuritySettingFilesIniFullName();
            }
            return "";
        }

        public string GetSettingImportIniFullName(PROCESSOR_TYPE packageType)
        {
            if (packageType == PROCESSOR_TYPE.x32){
                if(Package32 != null) return Package32.GetSettingImportIniFullName();
            }
            else if (packageType == PROCESSOR_TYPE.x64){
                if(Package64 != null) return Package64.GetSettingImportIniFullName();
            }
            return "";
        }


        /// <summary>
        /// False also when the requested package is not loaded.
        /// </summary>
        public bool IsPackageModified(PROCESSOR_TYPE packageType)
        {
            if (packageType == PROCESSOR_TYPE.x32)
            {
                if(Package32 != null) return Package32.IsPackageModified();
            }
            else if (packageType == PROCESSOR_TYPE.x64)
            {
                if(Package64 != null) return Package64.IsPackageModified();
            }
            return false;
        }
    }

}
