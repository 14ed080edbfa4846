/*
 * Defines the domain-name kind of identifier, whose Type is always the constant
 * "DomainNameIdentifier". Its value-only and parameterless constructors name instances from a
 * counter of this class, separate from the base counter.
 */
using System;

namespace com.garravan.Client.Licensing
{
    public class DomainNameIdentifier : SystemIdentifier
    {
        protected static int m_domainNameIdentifierId = 1;

		public DomainNameIdentifier()
            : base()
        {
            // The base() call has already taken a base-counter name, which is overwritten here.
            // The first such instance becomes "DomainNameIdentifier1" and the counter moves to 2.
            m_name = "DomainNameIdentifier" + m_domainNameIdentifierId;
            m_domainNameIdentifierId++;
        }

        public DomainNameIdentifier(string value)
            : base()
        {
            m_name = "DomainNameIdentifier" + m_domainNameIdentifierId;
            m_domainNameIdentifierId++;
            m_value = value;
        }

        public DomainNameIdentifier(string name, string value)
            : base(name, value)
        {
        }

        public DomainNameIdentifier(string name, string value, string hash)
            : base(name, value, hash, "DomainNameIdentifier")
        {
        }

        /// <summary>
        /// Ignores m_type, so the type passed by the four-argument constructor has no effect on
        /// Type.
        /// </summary>
        public override string Type
        {
            get { return "DomainNameIdentifier"; }
        }
    }
}
