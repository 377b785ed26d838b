/*
 * Extends the option base type with a constraint fixed at construction, while the name and
 * namespace pass to the base constructor.
 */
namespace Jalrovik.Driver.Core.UPDLibrary.PrintTicket
{
    class KxPCOption : KxPTOption
    {
		public KxPTPCConstraint Constraint { get; private set; }

        public KxPCOption(string name, KxPTPCConstraint constraint, KxPTPCNamespace ns = KxPTPCNamespace.Public) : base(name, ns)
		{
            Constraint = constraint;
		}

        /// <summary>
        /// The namespace comes from nsFunc applied to the option name.
        /// </summary>
        public KxPCOption(string name, KxPTPCConstraint constraint, System.Func<string, KxPTPCNamespace> nsFunc) : this(name, constraint, nsFunc.Invoke(name))
        {
        }
    }
}
