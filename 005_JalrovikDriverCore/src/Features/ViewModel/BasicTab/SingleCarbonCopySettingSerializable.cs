namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
    /// <summary>
    /// One carbon copy setting as kept (XML) in the saved state.
    /// </summary>
    public class SingleCarbonCopySettingSerializable
    {
        public int Count { get; set; }

        public int CountMin { get; set; }

        public int CountMax { get; set; }

        public SourceViewModel.SourceValue MediaSource { get; set; }

        public MediaTypeViewModel.MediaTypeValue MediaType { get; set; }
    }
}
