namespace Jalrovik.Driver.Core.Modules.TabReset
{
    /// <summary>
    /// Interface to be implemented by the classes providing reset feature.
    /// </summary>
    public interface ITabResetFeature
    {
        /// <summary>
        /// IsResetPossible method
        /// </summary>
        /// <param name="tab"> A tab enum to test reset</param>
        /// <param name="baseStorage"> Current profile setting</param>
        /// <returns> boolean </returns>
        bool IsResetPossible(TabEnum tab, VMCPropertyStorage baseStorage);
    }
}
