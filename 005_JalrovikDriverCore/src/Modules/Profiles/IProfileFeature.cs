namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// A feature view model whose settings are kept in profiles.
    /// </summary>
    public interface IProfileFeature
    {
        ErrStatus InitializeDefaults();

        ErrStatus RestoreDefault();

        ErrStatus ChangeDefaultSetting(VMCPropertyStorage propertyStorage);

        ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList);

        ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList);

        ErrStatus HandleImportProfile(VMCPropertyStorage propertyStorage);

        ErrStatus HandleExportProfile(VMCPropertyStorage propertyStorage);

        ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj);
    }
}
