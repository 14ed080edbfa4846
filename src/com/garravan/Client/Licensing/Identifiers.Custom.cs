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
        public override string Type
        {
            get { return m_type; }
        }
    }
}
