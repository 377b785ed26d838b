using System.Windows.Controls;

namespace Jalrovik.Driver.DesktopApp.Features.View.Common
{
    /// <summary>
    /// One image choice of a group (collate, colour, EcoPrint): a toggle whose Content is the picture;
    /// checking one unchecks the others of the same panel.
    /// </summary>
    public class ToggleImage : RadioButton
    {
    }
}
