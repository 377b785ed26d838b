namespace Jalrovik.Driver.Core.Features.ViewModel
{
    /// <summary>
    /// What the ViewModelContainer is doing with its view models.
    /// </summary>
    public enum ViewModelState
    {
        /// <summary>
        /// This is the first member, value 0, and the default of an unset field.
        /// </summary>
        Initilizing,
        Idle,
        SaveState,
        RestoreState,
        FinalInitialization
    }
}
