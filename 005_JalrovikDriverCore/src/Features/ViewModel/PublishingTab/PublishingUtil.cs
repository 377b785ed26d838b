using System.Collections.Generic;
using System.Linq;
using Jalrovik.Driver.Core.Features.ViewModel.BasicTab;

namespace Jalrovik.Driver.Core.Features.ViewModel.PublishingTab
{
    /// <summary>
    /// Helpers of the publishing-tab view models.
    /// </summary>
    public class PublishingUtil
    {
        //  The media a cover is taken from: the media types, then the sources, by name, as the source and media type view models offer them.
        //  The selected item is looked up again by name in the new list, else the first item is selected.
        public static ErrStatus GetMediaSourceAndTypeList(ViewModelContainer viewModelContainer, ref FListElement<string> selected, out List<FListElement<string>> mediaList)
        {
            mediaList = new List<FListElement<string>>();
            MediaTypeViewModel vmMediaType = viewModelContainer.GetFeatureViewModel(FeatureType.MediaType) as MediaTypeViewModel;
            SourceViewModel vmSource = viewModelContainer.GetFeatureViewModel(FeatureType.Source) as SourceViewModel;
            if (vmMediaType?.MediaTypeList == null || vmSource?.SourceList == null)
            {
                return ErrStatus.STATUS_NOT_AVAILABLE;
            }

            foreach (FListElement<MediaTypeViewModel.MediaTypeValue> item in vmMediaType.MediaTypeList)
            {
                mediaList.Add(new FListElement<string>(item.enumType.ToString(), item.constraint) { displayName = item.displayName });
            }
            foreach (FListElement<SourceViewModel.SourceValue> item in vmSource.SourceList)
            {
                mediaList.Add(new FListElement<string>(item.enumType.ToString(), item.constraint) { displayName = item.displayName });
            }

            string selectedName = selected?.enumType;
            selected = mediaList.FirstOrDefault(x => x.enumType == selectedName) ?? mediaList.FirstOrDefault();
            return ErrStatus.STATUS_OK;
        }
    }
}
