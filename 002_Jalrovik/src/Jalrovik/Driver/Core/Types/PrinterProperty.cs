namespace Jalrovik.Driver.Core.Types
{
    /// <summary>
    /// One named property of a printer property bag.
    /// </summary>
    public class PrinterProperty
    {
        private IPrinterPropertyBag _PropertyBag;
        private string _Name;

        public PrinterProperty(IPrinterPropertyBag propertyBag, string name)
        {
            _PropertyBag = propertyBag;
            _Name = name;
        }
    }
}
