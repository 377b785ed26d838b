/*
 * Queries Windows package deployment through PackageManager and turns each package found into a
 * PackageDetail stored in a FindPackageResult. Both query methods start with a fresh result whose
 * Packages list is empty. They catch exceptions and set IsError and ErrorMessage instead of
 * throwing, so callers must check IsError, and any packages added before a failure stay in the
 * list. GetCurrentUserSid returns the SID string that GetUserMainPackages takes as its argument.
 * The private helpers print package fields and the package's users to the console, turning SIDs
 * into account names when they can.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Windows.ApplicationModel;
using Windows.Management.Deployment;

namespace Jalrovik.StoreLibrary
{
    public class FindPackageResult
    {
        public Boolean IsPrintCenterInstalled { get; set; }

        public Boolean IsPrintWorkflowVersion { get; set; }

        public List<PackageDetail> Packages { get; set; }

        public bool IsError { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class PackageDetail
    {
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string FamilyName { get; set; }
        public string PublisherDisplayName { get; set; }
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }

        public PackageDetail()
        {
        }

        /// <summary>
        /// Copies fields from a deployment Package. A null package or a null Id leaves the matching
        /// properties at their defaults (null strings, zero versions) without throwing.
        /// </summary>
        public PackageDetail(Package package)
        {
            if (package != null)
            {
                DisplayName = package.DisplayName;
                PublisherDisplayName = package.PublisherDisplayName;

                if (package.Id != null)
                {
                    this.Name = package.Id.Name;
                    this.FullName = package.Id.FullName;
                    this.FamilyName = package.Id.FamilyName;
                    // Only major and minor are kept, so packages that differ only in build or
                    // revision give the same ToString text.
                    this.MajorVersion = package.Id.Version.Major;
                    this.MinorVersion = package.Id.Version.Minor;
                }
            }
        }

        public override string ToString()
        {
            // For example, Name "Foo" with version 2.2 gives "Foo 2.2", and a detail built from a
            // null package gives " 0.0".
            return String.Format("{0} {1}.{2}", Name, MajorVersion, MinorVersion);
        }
    }

    public class StoreManager : IStoreManager
    {
        public const string JALROVIK_PRINT_CENTER_2_2_FULL_PACKAGE_NAME = "A97ECD55.JALROVIKPrintCenter_2.2.10323.0_x86__kqmhh0ktdt7dg";
        public const string LANBERIA_PRINT_CENTER_2_2_FULL_PACKAGE_NAME = "TAJaltaZaGmbH.LANBERIAPrintCenter_2.2.10410.0_x86__h5e8vsnevp54y";

        #region IStoreManager members

        public const string PRINT_CENTER = "PrintCenter";
        public const string JALROVIK_PRINT_CENTER = "JALROVIKPrintCenter"; 
        public const string LANBERIA_PRINT_CENTER = "LANBERIAPrintCenter";

        public FindPackageResult GetUserMainPackages(string userSid)
        {
            // Packages is set at the start so callers get an empty list rather than null when the
            // query fails.
            FindPackageResult result = new FindPackageResult { Packages = new List<PackageDetail>() };

            //
            // PackageTypes.Main        (value = 1) Get main packages only
            // PackageTypes.Framework   (value = 2) Get framework packages only
            // PackageTypes.Resource    (value = 4) Get resource packages only
            // PackageTypes.Bundle      (value = 8) Get bundle only
            //
            PackageTypes packageFilter = PackageTypes.Main;

            PackageManager packageManager = new PackageManager();

            try
            {
                // The query is limited to main packages that belong to the given user SID. Any
                // exception from the query or the enumeration is recorded on the result rather
                // than rethrown.
                foreach (var package in packageManager.FindPackagesForUserWithPackageTypes(userSid, packageFilter))
                {
                    // If the enumeration throws partway through, the packages already added stay
                    // in the result alongside IsError.
                    result.Packages.Add(new PackageDetail(package));
                }
            }
            catch (Exception e)
            {
                result.IsError = true;
                result.ErrorMessage = e.Message;
            }

            return result;
        }

        public  FindPackageResult GetAllPackages()
        {
            FindPackageResult result = new FindPackageResult { Packages = new List<PackageDetail>() };

            PackageManager packageManager = new PackageManager();

            try
            {
                // FindPackages lists packages for all users, so it can fail with access denied,
                // and that case gets its own message below.
                var packages = packageManager.FindPackages();
                foreach (var package in packages)
                {
                    result.Packages.Add(new PackageDetail(package));
                }
            }
            catch (UnauthorizedAccessException)
            {
                result.IsError = true;
                result.ErrorMessage = string.Format("packageManager.FindPackages() failed because access was denied. This program must be run from an elevated command prompt.");
            }
            catch (Exception e)
            {
                result.IsError = true;
                result.ErrorMessage = e.Message;
            }

            return result;
        }

        public string GetCurrentUserSid()
        {
            // Returns the current process user's SID in string form, which can be passed directly
            // as the userSid argument of GetUserMainPackages.
            return WindowsIdentity.GetCurrent().User.Value;
        }

        #endregion IStoreManager members

        #region Private methods

        private static void DisplayPackageUsers(PackageManager packageManager, Package package)
        {
            // FindUsers is keyed by the package full name and returns one entry for each user who
            // has this package.
            IEnumerable<PackageUserInformation> packageUserInformationList = packageManager.FindUsers(package.Id.FullName);
            Console.Write("Users: ");
            foreach (PackageUserInformation packageUserInformation in packageUserInformationList)
            {
                Console.Write("{0} ", SidToAccountName(packageUserInformation.UserSecurityId));
            }
            Console.WriteLine();
        }

        private static string SidToAccountName(string sidString)
        {
            // The SecurityIdentifier constructor throws on a malformed string, and that happens
            // outside the try, so only a failed mapping is caught and falls back to the raw SID.
            SecurityIdentifier sid = new SecurityIdentifier(sidString);
            try
            {
                return sid.Translate(typeof(NTAccount)).ToString();
            }
            catch (IdentityNotMappedException)
            {
                return sidString;
            }
        }

        private static void DisplayPackageInfo(Package package)
        {
            Console.WriteLine("Name: {0}", package.Id.Name);
            Console.WriteLine("FullName: {0}", package.Id.FullName);
            Console.WriteLine("Version: {0}.{1}.{2}.{3}", package.Id.Version.Major,
                package.Id.Version.Minor, package.Id.Version.Build, package.Id.Version.Revision);
            Console.WriteLine("Publisher: {0}", package.Id.Publisher);
            Console.WriteLine("PublisherId: {0}", package.Id.PublisherId);
            // Reads the install folder path from InstalledLocation.
            Console.WriteLine("Installed Location: {0}", package.InstalledLocation.Path);
            Console.WriteLine("IsFramework: {0}", package.IsFramework);
        }
        #endregion Private methods
    }
}
