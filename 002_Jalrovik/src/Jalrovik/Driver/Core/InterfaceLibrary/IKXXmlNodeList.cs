using System.Collections.Generic;

namespace Jalrovik.Driver.Core.InterfaceLibrary
{
    /// <summary>
    /// XMLノードのリスト
    /// </summary>
    public interface IKXXmlNodeList : IEnumerable<IKXXmlNode>
    {
    }
}
