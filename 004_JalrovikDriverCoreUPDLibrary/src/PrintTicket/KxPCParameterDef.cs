/*
 * Holds a named parameter definition whose min, max, default, multiple, unit and mandatory values
 * are stored as strings, beside a separate value type.
 */
namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    class KxPCParameterDef
    {
        public string ParameterDefName { get; private set; }
        public KxPTPCNamespace Namespace { get; private set; }

        /// <summary>
        /// These stay null until set, because the constructors assign only the name and namespace.
        /// </summary>
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public string DefValue { get; set; }
        public string Multiple { get; set; }
        public string Unit { get; set; }
        public string Mandatory { get; set; }
        public KxPTPCValueType ParameterDefValueType { get; set; }

        public KxPCParameterDef(string name, KxPTPCNamespace ns = KxPTPCNamespace.Public)
        {
            ParameterDefName = name;
            Namespace = ns;
        }

        /// <summary>
        /// Calls nsFunc with the parameter name to pick the namespace before chaining.
        /// </summary>
        public KxPCParameterDef(string name, System.Func<string, KxPTPCNamespace> nsFunc) : this(name, nsFunc.Invoke(name))
        {
        }

    }
}
