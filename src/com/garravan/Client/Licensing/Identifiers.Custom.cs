using System;

namespace com.garravan.Client.Licensing
{
    public sealed class CustomSystemIdentifier : SystemIdentifier
    {
        /// <summary>
        /// Consumes a number from the counter only when no name is given.
        /// </summary>
        private static string GetNameOrDefault(string name)
        {
            if (!string.IsNullOrEmpty(name)) { return name; }
            return "CustomSystemIdentifier" + (m_customIdNumber++);
        }

        private static int m_customIdNumber = 1;

        /// <summary>
        /// An identifier of a type this library does not know; a missing name gets a numbered
        /// default.
        /// </summary>
        public CustomSystemIdentifier(string name, string value, string hash, string type)
            : base(GetNameOrDefault(name), value, hash, type)
        {
        }
        public override string Type
        {
            get { return m_type; }
        }
    }
}
