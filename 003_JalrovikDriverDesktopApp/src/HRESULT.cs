/*
 * Lists COM-style result codes; unchecked casts let the failure codes above int.MaxValue fit the
 * int-backed enum as negative values.
 */
namespace Jalrovik.Driver.DesktopApp
{
    internal enum HRESULT
    {
        S_OK = unchecked(0),
        S_FALSE = unchecked(1),
        S_PT_NO_CONFLICT = unchecked(0x00040001),

        E_INVALIDARG = unchecked((int)0x80070057),
        E_OUTOFMEMORY = unchecked((int)0x8007000E),
        ERROR_NOT_FOUND = unchecked((int)0x80070490),
    }
}
