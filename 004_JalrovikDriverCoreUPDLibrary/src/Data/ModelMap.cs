using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalrovik.Driver.Core.UPDLibrary.Data
{
    /// <summary>
    /// Maps a printer model to its driver model and to the names of its data in UPDdpb.xml and UPDgpd.xml.
    /// </summary>
    internal class ModelMap
    {
        #region Members

        private class ModelEntry
        {
            public string ModelName;
            public string DriverName;
            public bool IsJpRegion;
            public bool IsPCLXLSupported;
            public string DpbName;
            public string GpdName;

            public ModelEntry(string modelName, string driverName, bool isJpRegion, bool isPCLXLSupported, string dpbName, string gpdName)
            {
                ModelName = modelName;
                DriverName = driverName;
                IsJpRegion = isJpRegion;
                IsPCLXLSupported = isPCLXLSupported;
                DpbName = dpbName;
                GpdName = gpdName;
            }
        }

        // A model that has data of its own for Japan has a second entry with isJpRegion = true.
        private static readonly List<ModelEntry> _Models = new List<ModelEntry>()
            {
                //               queue model name          driver model name            JP     PCL XL  DPB name      GPD name
                new ModelEntry("Jalrovik CP-3520ci", "Jalrovik CP-3520ci KX", false, true,  "CP3520ci", "JLCP3520.GPD"),
                new ModelEntry("Jalrovik MP-4030i",  "Jalrovik MP-4030i KX",  false, false, "MP4030i",  "JLMP4030.GPD"),
            };

        public string ModelName { get; private set; }

        public string DpbName { get; private set; }

        public string GpdName { get; private set; }

        #endregion

        #region Constructors

        public ModelMap(string driverModel, bool isJpRegion, bool isPCLXL)
        {
            var entries = _Models.Where(x => String.Equals(x.DriverName, driverModel, StringComparison.OrdinalIgnoreCase) && (!isPCLXL || x.IsPCLXLSupported));
            var entry = entries.FirstOrDefault(x => x.IsJpRegion == isJpRegion) ?? entries.FirstOrDefault(x => !x.IsJpRegion);

            if (entry == null)
            {
                throw new ArgumentException("Unknown driver model: " + driverModel);
            }

            ModelName = entry.ModelName;
            DpbName = entry.DpbName;
            GpdName = entry.GpdName;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the driver model for the model name of a queue, or null when the universal driver does not serve it in that PDL.
        /// </summary>
        public static string GetDriverName(string queueModelName, bool isPcl)
        {
            return _Models.FirstOrDefault(x => String.Equals(x.ModelName, queueModelName, StringComparison.OrdinalIgnoreCase) && (!isPcl || x.IsPCLXLSupported))?.DriverName;
        }

        #endregion
    }
}
