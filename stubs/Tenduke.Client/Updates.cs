// Stand-in for the licensing service client's update checks. Update checks are for licensed
// modules, and a client that is never signed in has none licensed, so no update is ever looked up.
using System;

namespace Tenduke.Client.Updates
{
    /// <summary>
    /// Which updates to look for.
    /// </summary>
    public enum EnumScope
    {
    }

    /// <summary>
    /// The licence and update state of one module of the product.
    /// </summary>
    public class LicensingController
    {
        public const string CCD = "CCD";

        private LicensingController(string module)
        {
            Module = module;
        }

        public string Module { get; }

        /// <summary>
        /// Whether the signed-in user holds a licence for the module; never, while not signed in.
        /// </summary>
        public bool IsModuleLicensed
        {
            get { return false; }
        }

        public static LicensingController Get(string module)
        {
            return new LicensingController(module);
        }

        public void RetrieveUpdates(EnumScope scope)
        {
            throw new InvalidOperationException("The user is not signed in to the licensing service.");
        }
    }
}
