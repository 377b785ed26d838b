/*
 * Holds one page size with its width and height limits. A custom entry can be renamed and resized;
 * a predefined one cannot. Each accepted edit goes through ChangePending, which sets
 * IsPendingCommit and calls pageSizeChanged with true. CommitChange copies the current name and
 * size into the committed fields and UndoChange copies them back; both call pageSizeChanged with
 * false. A size edit on a predefined entry calls addNewCustomPageSize and drops the value entered.
 */
using System;
using Jalrovik.Driver.Core.Features.ViewModel.Common;
using Jalrovik.Driver.Core.Helpers;

namespace Jalrovik.Driver.Core.Features.ViewModel.BasicTab
{
    /// <summary>
    /// One entry of the page size list. A custom size can be edited; its changes stay pending until CommitChange.
    /// </summary>
    public class SinglePageSizeViewModel : BindableBase
    {
        #region Fields
        protected LengthNumber _WidthMinValue;
        protected LengthNumber _WidthMaxValue;
        protected LengthNumber _HeightMinValue;
        protected LengthNumber _HeightMaxValue;
        protected Action _AddNewCustomPageSize;
        protected Action<bool> _PageSizeChanged;

        /// <summary>
        /// Values that UndoChange restores. They stay unset until the first CommitChange.
        /// </summary>
        protected string _CommittedDisplayName;
        protected LengthNumber _CommittedWidth;
        protected LengthNumber _CommittedHeight;
        #endregion

        public SinglePageSizeViewModel(string enumType, string description, string displayName,
            LengthNumber width, LengthNumber height,
            LengthNumber widthMinValue, LengthNumber widthMaxValue, LengthNumber heightMinValue, LengthNumber heightMaxValue,
            GlobalSettings.UnitOfMeasure units, bool isCustom, Action addNewCustomPageSize, Action<bool> pageSizeChanged)
        {
            this.enumType = enumType;
            this._displayName = displayName;
            this._Width = width;
            this._Height = height;
            this._WidthMinValue = widthMinValue;
            this._WidthMaxValue = widthMaxValue;
            this._HeightMinValue = heightMinValue;
            this._HeightMaxValue = heightMaxValue;
            this.bIsCustom = isCustom;
            this._AddNewCustomPageSize = addNewCustomPageSize;
            this._PageSizeChanged = pageSizeChanged;

            // A custom size is new and pending until it is committed once.
            this.IsNewPaperSize = isCustom;
            this.IsPendingCommit = isCustom;
        }

        #region Properties
        public string enumType { get; protected set; }

        public bool bIsCustom { get; protected set; }

        public bool IsNewPaperSize { get; protected set; }

        private bool _IsPendingCommit;
        public bool IsPendingCommit
        {
            get { return _IsPendingCommit; }
            protected set
            {
                // Raises the notification on every set, even when the value does not change.
                _IsPendingCommit = value;
                NotifyPropertyChange("IsPendingCommit");
            }
        }

        private string _displayName;
        public string displayName
        {
            get { return _displayName; }
            set
            {
                // Renaming a predefined entry is ignored silently; unlike a size edit, it does not
                // call addNewCustomPageSize.
                if (bIsCustom && value != _displayName)
                {
                    _displayName = value;
                    NotifyPropertyChange("displayName");
                    ChangePending();
                }
            }
        }

        //  Editing the size of a predefined page size starts a new custom size.
        private LengthNumber _Width;
        public LengthNumber Width
        {
            get { return _Width; }
            set
            {
                if (!bIsCustom)
                {
                    _AddNewCustomPageSize?.Invoke();
                }
                else if (value != _Width)
                {
                    // The comparison runs before clamping. With a maximum of 300 mm, entering 320
                    // mm stores 300 mm and marks a change pending even if 300 mm was already set.
                    _Width = Clamp(value, _WidthMinValue, _WidthMaxValue);
                    NotifyPropertyChange("Width");
                    ChangePending();
                }
            }
        }

        private LengthNumber _Height;
        public LengthNumber Height
        {
            get { return _Height; }
            set
            {
                if (!bIsCustom)
                {
                    _AddNewCustomPageSize?.Invoke();
                }
                else if (value != _Height)
                {
                    _Height = Clamp(value, _HeightMinValue, _HeightMaxValue);
                    NotifyPropertyChange("Height");
                    ChangePending();
                }
            }
        }

        //  Width and height in microns.
        public int width
        {
            // Reads Microns, so a 210 mm width reads as 210000.
            get { return _Width.Microns; }
        }

        public int height
        {
            get { return _Height.Microns; }
        }
        #endregion

        #region Methods
        public void CommitChange()
        {
            _CommittedDisplayName = _displayName;
            _CommittedWidth = _Width;
            _CommittedHeight = _Height;
            // Only a commit clears IsNewPaperSize; UndoChange leaves it as it was.
            IsNewPaperSize = false;
            IsPendingCommit = false;
            _PageSizeChanged?.Invoke(false);
        }

        public void UndoChange()
        {
            // Restores the committed values without clamping or ChangePending, and raises the
            // three notifications only after all fields are back.
            _displayName = _CommittedDisplayName;
            _Width = _CommittedWidth;
            _Height = _CommittedHeight;
            IsPendingCommit = false;
            NotifyPropertyChange("displayName");
            NotifyPropertyChange("Width");
            NotifyPropertyChange("Height");
            _PageSizeChanged?.Invoke(false);
        }

        protected void ChangePending()
        {
            IsPendingCommit = true;
            _PageSizeChanged?.Invoke(true);
        }

        protected static LengthNumber Clamp(LengthNumber value, LengthNumber minValue, LengthNumber maxValue)
        {
            // Both bounds are inclusive: a value equal to minValue or maxValue is returned
            // unchanged.
            if (value < minValue)
            {
                return minValue;
            }
            if (value > maxValue)
            {
                return maxValue;
            }
            return value;
        }
        #endregion
    }
}
