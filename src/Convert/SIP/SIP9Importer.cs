namespace AlroVex.SI.Convert.SIP
{
    using System.Collections.Generic;
    using System.Data.Common;
    using Microsoft.Win32;
    using AlroVex.SI.Convert;
    using AlroVex.SI.Convert.SIP.DataV9;
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
#pragma warning disable CA1416

    /// <summary>
    /// A class for importing *.sip v9 files to v11 format.
    /// </summary>
    /// <seealso cref="SI"/>
    internal partial class SIP9Importer
    {
        private SIPImporter _importer = null;
        private bool _keepNewDefaults = false;
        /// <summary>
        /// The null-forgiving initialisers on these fields mean the constructor does not set them;
        /// they must be assigned before any import step reads them.
        /// </summary>
        private SIProjectDB _newDB = null !;
        private SIP9DB _oldDB = null !;
        private string _tempSourceFilename = null !;
        private string _tempTargetFilename = null !;
        /// <summary>
        /// Keys are model signatures from the old project, values the signatures used in the new
        /// one; created elsewhere, so it is unusable until then.
        /// </summary>
        private Dictionary<string, string> _oldNewModelSignature = null !;

        /// <summary>
        /// Initializes a new instance of the <see cref="SIP9Importer"/> class.
        /// The class imports SIP V9 files to V11 format.
        /// </summary>
        /// <param name="importer">The <see cref="SIPImporter"/> invoking the method.</param>
        /// <param name="keepNewDefaults">Flag indicating whether new "recent" values should be kept or perhaps overwritten by old "recent" values.</param>
        public SIP9Importer(SIPImporter importer, bool keepNewDefaults)
        {
            _importer = importer;
            // Only stored here; decides whether new "recent" values survive or old ones overwrite
            // them.
            _keepNewDefaults = keepNewDefaults;
        }
    }
}
