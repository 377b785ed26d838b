/*
 * Turns the available print-quality choices into a plain list of option names, read from the
 * PrintQuality view model when the container has one registered. If none is registered the list
 * stays empty and the method still returns STATUS_OK.
 */
using System;
using System.Collections.Generic;
using Jalrovik.Driver.Core.Features.ViewModel.ImagingTab;

using Jalrovik.Driver.Core.Modules.KXPrintSchema;

namespace Jalrovik.Driver.Core.Features.ViewModel.ImagingTab
{
    public class ImagingUtil
    {
        public static ErrStatus GetPrintQualityList(ViewModelContainer viewModelContainer, ref String selectedOption, out List<FListElement<String>> optionList)
        {
            optionList = new List<FListElement<string>>();
            if (viewModelContainer.featureVMListByFeatureType.ContainsKey(FeatureType.PrintQuality))
            {
                PrintQualityViewModel printQualityViewModel = viewModelContainer.GetFeatureViewModel(FeatureType.PrintQuality) as PrintQualityViewModel;

                foreach (var element in printQualityViewModel.PrintQualityList)
                {
                    // Each option is represented by its enum member name.
                    string enumValue = element.enumType.ToString();
                    // Every entry is given ConstraintType.None, so the list carries no constraint
                    // state.
                    ConstraintType constraintType = ConstraintType.None;
                    optionList.Add(new FListElement<string>(enumValue, constraintType));
                }
            }

            return ErrStatus.STATUS_OK;
        }
    }
}
