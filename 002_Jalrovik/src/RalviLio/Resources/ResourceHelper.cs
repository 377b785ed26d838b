/*
 * Supplies this project's IKXResourceHelper implementation together with an empty internal
 * ResourceHelperStatic class.
 */
using System;
using Jalrovik.Driver.Core.InterfaceLibrary;

namespace RalviLio.Resources
{
    public class ResourceHelper : IKXResourceHelper
    {
        public string GetStringFromResource(string resourceName)
        {
            throw new NotImplementedException();
        }
    }

    internal class ResourceHelperStatic
    {
    }
}
