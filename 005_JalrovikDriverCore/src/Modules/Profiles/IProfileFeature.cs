namespace Jalrovik.Driver.Core.Modules.Profiles
{
    /// <summary>
    /// A feature view model whose settings are kept in profiles.
    /// </summary>
    public interface IProfileFeature
    {
        ErrStatus InitializeDefaults();

        ErrStatus RestoreDefault();

        ErrStatus GetDefaultSettingsInfo(ProfileDetailList profileDetailList);

        ErrStatus GetDiffFromDefault(VMCPropertyStorage propertyStorage, ProfileDetailList profileDetailList);

        ErrStatus ProfileRequest(ProfileRequestType request, params object[] obj);
    }
}
