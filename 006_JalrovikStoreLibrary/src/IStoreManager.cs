/*
 * Declares the contract for finding installed packages and the current user's SID.
 */
namespace Jalrovik.StoreLibrary
{
    public interface  IStoreManager
    {
        FindPackageResult GetUserMainPackages(string userSid);

        FindPackageResult GetAllPackages();

        string GetCurrentUserSid();
    }
}
