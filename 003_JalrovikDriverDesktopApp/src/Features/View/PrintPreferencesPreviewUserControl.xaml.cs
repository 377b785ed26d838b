/*
 * A preview panel that switches among its device, document and imaging preview items. The switch
 * follows the settings tab in use and changes to feature view models. When the DataContext
 * changes, the control unhooks its handlers from the old container's feature view models and hooks
 * them to the new one's. Each handler reacts only to certain property names while certain tabs are
 * current, and selects the matching preview. A LayoutUpdated handler also selects a preview on
 * entering the Layout or Imaging tab, and a converter turns an enum into its integer value.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Effects;
using Jalrovik.Driver.Core.Features;
using Jalrovik.Driver.Core.Features.ViewModel;
using System.ComponentModel;
using Microsoft.ApplicationInsights.DataContracts;
using Jalrovik.Driver.DesktopApp.Helpers.Controls;
using Jalrovik.Driver.Core;
using Jalrovik.Driver.Core.Modules;

namespace Jalrovik.Driver.DesktopApp.Features.View
{
    /// <summary>
    /// Interaction logic for PrintPreferencesPreviewUserControl.xaml
    /// </summary>
    public partial class PrintPreferencesPreviewUserControl : UserControl
    {
        /// <summary>
        /// Every property handler reads the current tab through this field. It is refreshed on each
        /// layout pass and each DataContext change.
        /// </summary>
        private ViewModelContainer vmContainer;
        /// <summary>
        /// The preview the LayoutUpdated handler last chose, starting at Device, the enum's
        /// default. The property handlers never change it.
        /// </summary>
        private PreviewEnum selected;
        public enum PreviewEnum
        {
            Device,
            Layout,
            Imaging,
        }
       

        public PrintPreferencesPreviewUserControl()
        {
            InitializeComponent();
            // LayoutUpdated fires after every layout pass. Because of the check against selected,
            // the preview switches only once per move to Layout or Imaging, so a preview the user
            // picks afterwards on that tab is kept. Going Layout, Basic, Layout leaves selected at
            // Layout, so no switch happens on the return.
            this.LayoutUpdated += delegate (object sender, System.EventArgs e)
            {
                //When there is a change, we would like to see it in the preview immediately.
                vmContainer = this.DataContext as ViewModelContainer;
                if (vmContainer != null)
                {
                    if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Layout) &&
                        this.selected != PreviewEnum.Layout)
                    {
                        this.DocumentPreview.IsSelected = true;
                        this.selected = PreviewEnum.Layout;
                    }
                    else if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Imaging) &&
                       this.selected != PreviewEnum.Imaging)
                    {
                        this.ImagingPreview.IsSelected = true;
                        this.selected = PreviewEnum.Imaging;
                    }

                }
            };

            this.DataContextChanged += PrintPreferencesPreviewUserControl_DataContextChanged;
        }

        private void PrintPreferencesPreviewUserControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            //Follow the features the preview shows, on the container now set.
            vmContainer = e.NewValue as ViewModelContainer;
            // The old container is unhooked first so its view models stop driving this preview and
            // no longer hold this control through their events.
            SubscribePropertyChanged(e.OldValue as ViewModelContainer, false);
            SubscribePropertyChanged(e.NewValue as ViewModelContainer, true);
        }

        private void SubscribePropertyChanged(ViewModelContainer container, bool subscribe)
        {
            // A null container, such as the old value on the first assignment, makes this a no-op.
            if (container == null || container.featureVMListByFeatureType == null)
            {
                return;
            }
            // Maps each feature to its handler. The dictionary is rebuilt on every call, but
            // method-group delegates on the same target and method compare equal, so the removal
            // below still finds handlers added earlier.
            var handlers = new System.Collections.Generic.Dictionary<FeatureType, PropertyChangedEventHandler>()
            {
                { FeatureType.PrintSize, PrintSize_PropertyChanged },
                { FeatureType.Orientation, Orientation_PropertyChanged },
                { FeatureType.Collate, CollateReverse_PropertyChanged },
                { FeatureType.Duplex, Duplex_PropertyChanged },
                { FeatureType.NUp, NUp_PropertyChanged },
                { FeatureType.Staple, Staple_PropertyChanged },
                { FeatureType.Punch, Punch_PropertyChanged },
                { FeatureType.Source, Source_PropertyChanged },
                { FeatureType.Destination, Destination_PropertyChanged },
                { FeatureType.Poster, Poster_PropertyChanged },
                { FeatureType.BindAllDocuments, BindingEdge_PropertyChanged },
                { FeatureType.ColorAdjustment, ColorAdjustment_PropertyChanged },
                { FeatureType.JobStorage, JobStorage_PropertyChanged },
            };
            foreach (var handler in handlers)
            {
                FeatureViewModel fvm = container.GetFeatureViewModel(handler.Key);
                // Features this container does not have are skipped.
                if (fvm == null)
                {
                    continue;
                }
                // Removing before adding leaves at most one subscription per handler, even if the
                // same container is set twice. Removing a handler that was never added does
                // nothing.
                fvm.PropertyChanged -= handler.Value;
                if (subscribe)
                {
                    fvm.PropertyChanged += handler.Value;
                }
            }
        }

        private void PrintSize_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A PrintSize change on the Basic tab brings up the document preview.
            if (e.PropertyName == ("PrintSize"))
            {
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic))
                {
                    // The preview is switched only when it is not already showing.
                    if (!this.DocumentPreview.IsSelected)
                    {
                        this.DocumentPreview.IsSelected = true;
                    }
                }
            }
        }

        private void Orientation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ("OrientationProp"))
            {
                // An orientation change on the Basic tab shows the document preview.
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic) || vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic))
                {
                    if (!this.DocumentPreview.IsSelected)
                    {
                        this.DocumentPreview.IsSelected = true;
                    }
                }
            }
        }

        private void CollateReverse_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ("CollateReverse"))
            {
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic) ||
                    vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic))
                {
                    if (!this.DocumentPreview.IsSelected)
                    {
                        this.DocumentPreview.IsSelected = true;
                    }
                }
            }
        }

        private void Duplex_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ("DuplexProp"))
            {
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic) ||
                    vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic))
                {
                    if (!this.DocumentPreview.IsSelected)
                    {
                        this.DocumentPreview.IsSelected = true;
                    }
                }
            }
        }

        private void NUp_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The four N-up properties switch to the document preview on the Layout or Basic tab.
            if (e.PropertyName == ("NUpBool") || e.PropertyName == ("NUpFiltered") || e.PropertyName == ("NUpDirection") || e.PropertyName == ("NUpBorderStyle"))
            {
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Layout) ||
                    vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic))
                {
                    if (!this.DocumentPreview.IsSelected)
                    {
                        this.DocumentPreview.IsSelected = true;
                    }
                }
            }
        }

        private void Staple_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ("StapleBool") || e.PropertyName == ("StapleFilteredList"))
            {
                // Staple and punch changes show the document preview on the Finishing or Basic
                // tab.
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Finishing) ||
                    vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic))
                {
                    if (!this.DocumentPreview.IsSelected)
                    {
                        this.DocumentPreview.IsSelected = true;
                    }
                }
            }
        }

        private void Punch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ("PunchBool"))
            {
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Finishing) ||
                    vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic))
                {
                    if (!this.DocumentPreview.IsSelected)
                    {
                        this.DocumentPreview.IsSelected = true;
                    }
                }
            }
        }

        private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Source and destination changes bring up the device preview instead of the document
            // preview.
            if (e.PropertyName == ("Source"))
            {
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic))
                {
                    if (!this.DevicePreview.IsSelected)
                    {
                        this.DevicePreview.IsSelected = true;
                    }
                }
            }
        }

        private void Destination_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ("Destination"))
            {
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Basic))
                {
                    if (!this.DevicePreview.IsSelected)
                    {
                        this.DevicePreview.IsSelected = true;
                    }
                }
            }
        }

        private void Poster_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ("PosterBool") || e.PropertyName == ("PosterFiltered"))
            {
                // Poster changes act only on the Layout tab.
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Layout))
                {
                    if (!this.DocumentPreview.IsSelected)
                    {
                        this.DocumentPreview.IsSelected = true;
                    }
                }
            }
        }

        private void BindingEdge_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This handler is registered for the BindAllDocuments feature and watches five
            // property names, including both gutter values.
            if (e.PropertyName == ("BindingEdgeBooklet") || e.PropertyName == ("FeedingEdgeBool") || e.PropertyName == ("FeedingEdgeFiltered") || e.PropertyName == ("GutterX") || e.PropertyName == ("GutterY"))
            {
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Layout))
                {
                    if (!this.DocumentPreview.IsSelected)
                    {
                        this.DocumentPreview.IsSelected = true;
                    }
                }
            }
        }

        private void ColorAdjustment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ("ColorAdjustmentOption"))
            {
                // A color adjustment change brings up the imaging preview, and only on the Imaging
                // tab.
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Imaging))
                {
                    if (!this.ImagingPreview.IsSelected)
                    {
                        this.ImagingPreview.IsSelected = true;
                    }
                }
            }
        }

        private void JobStorage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ("JobStorageBool"))
            {
                // Turning job storage on or off on the Job tab shows the device preview.
                if (vmContainer.TabVM.SelectedTabInTabEnumType.Equals(TabEnum.Job))
                {
                    if (!this.DevicePreview.IsSelected)
                    {
                        this.DevicePreview.IsSelected = true;
                    }
                }
            }
        }
    }

    // the number an enum value stands for, as the pages per sheet of NUpViewModel.NUpValue
    [ValueConversion(typeof(Enum), typeof(int))]
    public class EnumIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Gives the enum's underlying value, so a member defined as 4 yields 4. A null value
            // gives 0.
            return System.Convert.ToInt32(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion is one-way, so a binding that writes back through this converter
            // throws.
            throw new NotSupportedException();
        }
    }
}
