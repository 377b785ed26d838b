/*
 * The view's answer to a delete request; None lets deletion proceed.
 */
namespace Jalrovik.Driver.Core.Features.ViewModel.Common.EventArguments
{
    public enum EventResponseEnum
    {
        None
    }
}
