/*
 * Describes a named feature with a namespace, a list of options and a list of nested sub-features,
 * so features can form a tree.
 */
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    class KxPCFeature
    {
        public string FeatureName { get; private set; }
        public KxPTPCNamespace Namespace { get; private set; }

        public List<KxPCOption> Options { get; set; }
        public List<KxPCFeature> SubFeatures { get; set; }

        public KxPCFeature(string name, KxPTPCNamespace ns = KxPTPCNamespace.Public)
        {
            FeatureName = name;
            Namespace = ns;
            // Both lists start empty rather than null, though their public setters allow replacing
            // them.
            Options = new List<KxPCOption>();
            SubFeatures = new List<KxPCFeature>();
        }

        /// <summary>
        /// Calls nsFunc with the feature name to pick the namespace, then chains to the other
        /// constructor.
        /// </summary>
        public KxPCFeature(string name, System.Func<string, KxPTPCNamespace> nsFunc) : this(name, nsFunc.Invoke(name))
        {
        }

    }
}
