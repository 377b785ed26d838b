/*
 * Names the slots of the per-user storage. UserPropertyBagKXStorage uses each member's ToString as
 * the property key, so renaming a member leaves data stored under the old name unread.
 */
namespace Jalrovik.Driver.Core.Helpers.Storage
{
    /// <summary>
    /// Slots of the per-user data storage (the user property bag key is the member name).
    /// </summary>
    public enum KXDataStorageID
    {
        /// <summary>
        /// Twenty-six profile slots, numbered 0 to 25.
        /// </summary>
        CustomProfileData0,
        CustomProfileData1,
        CustomProfileData2,
        CustomProfileData3,
        CustomProfileData4,
        CustomProfileData5,
        CustomProfileData6,
        CustomProfileData7,
        CustomProfileData8,
        CustomProfileData9,
        CustomProfileData10,
        CustomProfileData11,
        CustomProfileData12,
        CustomProfileData13,
        CustomProfileData14,
        CustomProfileData15,
        CustomProfileData16,
        CustomProfileData17,
        CustomProfileData18,
        CustomProfileData19,
        CustomProfileData20,
        CustomProfileData21,
        CustomProfileData22,
        CustomProfileData23,
        CustomProfileData24,
        CustomProfileData25,
        /// <summary>
        /// Three colour adjustment slots, numbered from 1 unlike the profile slots.
        /// </summary>
        ColorAdjustCustom1,
        ColorAdjustCustom2,
        ColorAdjustCustom3
    }
}
