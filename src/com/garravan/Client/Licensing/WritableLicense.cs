using System;
using System.Collections.Generic ;
using System.IO ;
using System.Xml ;
using com.garravan.Client.Encryption ;
using com.garravan.Client.Utils ;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// This class extends License so that a decrypted license can be changed, re-signed and saved,
    /// and it keeps alias copies holding the same signed content.
    /// </summary>
    public abstract class WritableLicense : License
    {
        private List<LicenseAlias> aliases;
        private DateTime lastUpdated;

        //*************************************************************************
        //	Constructor: WritableLicense()
        //
        /// <summary>
        /// Initializes a new instance of the WritableLicense class.
        /// </summary>
        /// 
        /// <param name="encryptionKey">
        /// An EncryptionKey derived class that will be used to provide encryption
        /// keys for various encryption/decryption methods.
        /// </param>
        /// 
        /// <param name="useEncryptedFile">
        /// A boolean value the specifies whether or not the license file should be
        /// encrypted when stored.
        /// </param>
        /// 
        /// <param name="productId">
        /// An int that specifies the Product ID for this license.
        /// </param>
        /// 
        /// <param name="productVersion">
        /// A String specifying the current version of the product.
        /// </param>
        //*************************************************************************
        public WritableLicense( AuthorEncryptionKey encryptionKey, bool useEncryptedFile, bool useWebServiceEncryption, int productId, string productVersion, List<SystemIdentifierAlgorithm> identifierAlgorithms ) : base( encryptionKey, useEncryptedFile, useWebServiceEncryption, productId, productVersion, identifierAlgorithms )
        {
            // The alias list starts empty, so all the alias operations succeed trivially until
            // AddAlias is called.
            this.aliases = new List<LicenseAlias>();
            // DateTime.MinValue marks a license that has never been stamped. It never lies in the
            // future, so WriteLicenseFile's time check passes.
            this.lastUpdated = DateTime.MinValue;

            // A new licence can be filled in and written before any licence was loaded into it.
            Author.Writable = true;
            Customer.Writable = true;
            Distributor.Writable = true;
            Product.Writable = true;
            ( ProductOption as LicenseDataObject ).Writable = true;
        }

        //*************************************************************************
        //	Property: LastUpdated
        /// <summary>
        /// Gets the date and time this license was last modified.
        /// </summary>
        /// 
        /// <value>
        /// A DateTime value that contains the date and time this license was last
        /// modified.
        /// </value>
        //*************************************************************************
        public DateTime LastUpdated
        {
            get
            {
                return this.lastUpdated;
            }
        }

        //*************************************************************************
        //	Property: Aliases
        /// <summary>
        /// Gets the List of LicenseAlias's held by this instance.
        /// </summary>
        /// 
        /// <value>
        /// A List of LicenseAlias's that contains all the aliases that have been
        /// added to this instance.  (see the AddAlias() method below)
        /// </value>
        /// 
        /// <remarks>
        /// The use of aliases is beyond the scope of this document. 
        /// </remarks>
        //*************************************************************************
        public List<LicenseAlias> Aliases
        {
            get
            {
                // The live list is returned, not a copy. Adding to it or removing from it changes
                // what WriteAliases, CheckAliases and DeleteAliases operate on.
                return this.aliases;
            }
        }
        //*************************************************************************
        //	Method: initializeFromXml()
        /// <summary>
        /// Reads the license from the specified XML document and makes its data
        /// objects writable.
        /// </summary>
        /// 
        /// <param name="xml">
        /// The XML document that contains the license.
        /// </param>
        /// 
        /// <returns>
        /// A boolean value that specifies whether or not the method completed
        /// successfully.  If not, the LastError property can be examined for
        /// information about the error.
        /// </returns>
        //*************************************************************************
        protected override bool initializeFromXml( XmlDocument xml )
        {
            try
            {
                // LastUpdated is read before the base parse. If the element is absent, the field
                // keeps its previous value, which is DateTime.MinValue on a new instance.
                XmlHelper.GetNodeValue( xml, "descendant::GarraVan/PrivateData/License/LastUpdated", ref this.lastUpdated );

                // The base result is not checked before the data objects are marked writable. A
                // false result is still returned to the caller, but the objects are writable by
                // that point.
                bool result = base.initializeFromXml( xml );

                //------------------------------------------------------------------
                //	license file is now writable
                //------------------------------------------------------------------
                Author.Writable = true ;
                Customer.Writable = true;
                Distributor.Writable = true;
                Product.Writable = true;
                ( ProductOption as LicenseDataObject ).Writable = true;
                return result;
            }
            catch ( Exception e )
            {
                // Any exception, including one thrown by the base parse, is reported as error 9200
                // with the exception attached, and the method returns false instead of throwing.
                LastError = new LicenseError( 9200, e ); return false;
            }
        }

        //*************************************************************************
        //	Mehod: Load()
        /// <summary>
        /// Parses the XML license contained in the specified string.
        /// </summary>
        /// 
        /// <param name="data">
        /// The XML license.
        /// </param>
        /// 
        /// <returns>
        /// A boolean value that specifies whether or not the method completed
        /// successfully.  If not, the LastError member can be examined for
        /// information about the error.
        /// </returns>
        //*************************************************************************
        public override bool Load( string data )
        {
            // Load first applies the stored-error guards, then decrypts and verifies the data, and
            // only then parses it.
            XmlRsaDecryption	decryption ;

            // Both flags are cleared before any check runs, so any early return leaves them false.
            // They are set back to true only after Process succeeds.
            faf = false;
            this.b = false;

            //------------------------------------------------------------------
            //	an encryption key discrepancy stops the load
            //------------------------------------------------------------------
            if ( 9003 == LastError.ErrorNumber )
                return false;

            if ( 9002 == LastError.ErrorNumber )
                return false;

            decryption = new XmlRsaDecryption( GetEncryptionKey(), data );

            // When the flag is false, the data is treated as signed but not encrypted. This
            // mirrors the choice GetWritableLicenseFile makes when writing, so a file written by
            // this class can be read back with the same setting.
            if ( this.c == false )
                decryption.EncryptionOptions = XmlRsaEncryptionOptions.OmitEncryption;

            // The signature is accepted if it verifies under either key. This matters because
            // GetWritableLicenseFile signs with the client key, while content received from the
            // web service may carry a different signature.
            decryption.VerifyWithBothKeys = true;

            //------------------------------------------------------------------
            //	decypher the article
            //------------------------------------------------------------------
            if ( !decryption.Process() )
            {
                // A failed decryption reports error 9226 only when all three conditions hold. The
                // key's envelope must match the compared value, older envelopes must not be
                // allowed, and the input must lack the PrivateSection1 attribute on its root
                // EncryptedData element. In every other failure case, the decryption object's own
                // LastError is passed through unchanged.
                if ( decryption.EncryptionKey.Envelope.GetKeyVersion() == AuthorEncryptionKeyVersion.Version2
                    && decryption.EnvelopeUpgradeBehavior != EnvelopeUpgradeBehaviorOptions.AllowOlder
                    && decryption.InputDocument.SelectSingleNode( "/EncryptedData/@PrivateSection1" ) == null )
                {
                    LastError = new LicenseError( 9226 );

                    return false;
                }

                LastError = decryption.LastError;

                return false;
            }

            // The decrypted document is kept on the instance before parsing, so it is still held
            // even if initializeFromXml then fails.
            this.g = decryption.OutputDocument;
            faf = true;
            this.b = true;

            // The return value reflects parsing only. Decryption and signature checks have already
            // passed by the time this line runs.
            return initializeFromXml( this.g );
        }

        public override bool ProcessActivateInstallationLicenseFileResponse( XmlNode response, ref string licenseContent )
        {
            // The base class updates licenseContent from the response first. The content is then
            // reloaded through base.Load so this instance reflects what the service returned.
            if ( !base.ProcessActivateInstallationLicenseFileResponse( response, ref licenseContent ) )
                return false;

            try
            {
                // base.Load is called explicitly so the base loading logic runs, not the Load
                // override in this class.
                if ( !base.Load( licenseContent ) )
                {
                    LastError = new LicenseError( 9001 ); return false ;
                }
                else
                    this.lastUpdated = DateTime.UtcNow;

                return true;
            }
            catch ( Exception e )
            {
                // Exceptions raised while reloading are reported as error 9001, the same code used
                // for a plain load failure. The exception itself is attached so the two cases can
                // still be told apart.
                LastError = new LicenseError( 9001, e ); return false;
            }
        }

        //*************************************************************************
        //	Method: ProcessLicenseRefreshResponse()
        /// <summary>
        /// Processes the response from the License Refresh transaction with the
        /// Web Licensing Service.
        /// </summary>
        /// 
        /// <param name="response">
        /// An XmlNode that contains the response from the License Refresh
        /// transaction with the web service. 
        /// </param>
        /// 
        /// <param name="licenseContent">
        /// A String that will be updated to contain the updated license content
        /// for the license.
        /// </param>
        /// 
        /// <returns>
        /// A boolean value that specifies whether or not the method completed
        /// successfully.  If not, the LastError member can be examined for
        /// information about the error.
        /// </returns>
        /// 
        /// <remarks>
        /// The Author should not have to call this method, as it will be called
        /// internally to this library as necessary.
        /// </remarks>
        //*************************************************************************
        public override bool ProcessLicenseRefreshResponse( XmlNode response, ref string licenseContent )
        {
            // The order is the same as for activation: the base class first processes the refresh
            // response and fills licenseContent, then the content is reloaded into this instance.
            if ( !base.ProcessLicenseRefreshResponse( response, ref licenseContent ) )
                return false;

            try
            {
                if ( !base.Load( licenseContent ) )
                {
                    LastError = new LicenseError( 9001 ); return false ;
                }
                else
                    this.lastUpdated = DateTime.UtcNow;

                return true;
            }
            catch ( Exception e )
            {
                LastError = new LicenseError( 9001, e ); return false ;
            }
        }

        //*************************************************************************
        //	Method: ProcessDeactivateInstallationLicenseFileResponse()
        /// <summary>
        /// Processes the response from the Deactivate Installation transaction
        /// with the Web Licensing Service.
        /// </summary>
        /// 
        /// <param name="response">
        /// An XmlNode that contains the response from the License File
        /// Deactivate Installation transaction with the web service. 
        /// </param>
        /// 
        /// <returns>
        /// A boolean value that specifies whether or not the method completed
        /// successfully.  If not, the LastError member can be examined for
        /// information about the error.
        /// </returns>
        /// 
        /// <remarks>
        /// The Author should not have to call this method, as it will be called
        /// internally to this library as necessary.
        /// </remarks>
        //*************************************************************************
        public override bool ProcessDeactivateInstallationResponse( XmlNode response )
        {
            // Local changes are made only when the base class reports success. On failure, the
            // installation ID and dates stay exactly as they were.
            bool result = base.ProcessDeactivateInstallationResponse( response );

            if ( result )
            {
                // Clearing the installation ID detaches the license from the deactivated
                // installation.
                InstallationID = "";

                // Both dates are set to midnight of the previous local day. For example, if the
                // local time is 10:00 on a given day, both become 00:00 of the day before. The
                // license's effective window therefore ends before today.
                EffectiveStartDate = DateTime.Now.AddDays( -1 ).Date ;
                EffectiveEndDate = DateTime.Now.AddDays( -1 ).Date ;
            }

            return result;
        }

        //*************************************************************************
        //	Method: GetWritableLicenseFile()
        /// <summary>
        /// Gets the license contents for the licese file for this license object.
        /// </summary>
        /// 
        /// <param name="lfContent">
        /// A String that will be updated to contain the new License File content.
        /// </param>
        /// 
        /// <returns>
        /// A boolean that specified whether or not the operation was successful.
        /// If not, the LastError member can be examined for more information.
        /// </returns>
        //*************************************************************************
        public virtual bool GetWritableLicenseFile( ref string lfContent )
        {
            XmlDocument		    licArticle ;
            XmlRsaEncryption	encryption ;

            //------------------------------------------------------------------
            //	an encryption key discrepancy stops the write
            //------------------------------------------------------------------
            if ( 9003 == LastError.ErrorNumber )
                return false;

            if ( 9002 == LastError.ErrorNumber )
                return false;

            //---------------------------------------------------------------------
            //	an expired evaluation stops the write
            //---------------------------------------------------------------------
            if ( 9020 == LastError.ErrorNumber )
                return false;

            if ( GetEncryptionKey().IsEvaluationExpired == true )
            {
                LastError = new LicenseError( 9020 );

                return false;
            }

            //------------------------------------------------------------------
            //	generate the license content
            //------------------------------------------------------------------
            try
            {
                // ToXml replaces this document on the next line. The try block reports any
                // exception from building the XML as error 9001.
                licArticle = new XmlDocument() ;
                
                licArticle = ToXml() ;
            }
            catch ( Exception e )
            {
                LastError = new LicenseError( 9001, e ) ;
        
                return false ;
            }
            
            //------------------------------------------------------------------
            //	encrypt it
            //------------------------------------------------------------------
            encryption = new XmlRsaEncryption( GetEncryptionKey(), licArticle ) ;

            // The encryption choice must match the flag that Load checks. Otherwise a written file
            // could not be read back by this class.
            if ( this.c == true )
                encryption.EncryptionOptions = XmlRsaEncryptionOptions.UseClientKey;
            else
                encryption.EncryptionOptions = XmlRsaEncryptionOptions.OmitEncryption;

            // The content is always signed with the client key, even when encryption is omitted.
            encryption.SignatureOptions = XmlRsaSignatureOptions.UseClientKey;

            if ( !encryption.Process() )
            {
                LastError = encryption.LastError ;
                
                return false ;
            }
            else
            {
                // lfContent is assigned only on success. On failure, the caller's string is left
                // unchanged.
                lfContent = encryption.OutputDocumentString ;
            }

            return true ;
        }

        //*************************************************************************
        //	Method: AddAlias()
        /// <summary>
        /// Adds the specified LicenseAlias to this license.
        /// </summary>
        /// 
        /// <param name="alias">
        /// The LicenseAlias object to add to this license.
        /// </param>
        /// 
        /// <remarks>
        /// The use of aliases is beyond the scope of this document.
        /// </remarks>
        //*************************************************************************
        public void AddAlias( LicenseAlias alias )
        {
            // Aliases are added without a null or duplicate check. A duplicate alias is written,
            // checked and deleted once for each time it was added.
            this.aliases.Add( alias );
        }

        //*************************************************************************
        //	Method: WriteAliases()
        /// <summary>
        /// Writes any license aliases (see the AddAlias m/f above) to the file
        /// system.
        /// </summary>
        /// 
        /// <param name="filesToWrite">
        /// An integer value that specifies how many alias files are to be written.
        /// </param>
        /// 
        /// <param name="filesWritten">
        /// An integer value that specifies how manh alias files were written.
        /// </param>
        /// 
        /// <remarks>
        /// The use of aliases is beyond the scope of the document.
        /// </remarks>
        //*************************************************************************
        public virtual bool WriteAliases( out int filesToWrite, out int filesWritten )
        {
            // forceUpdate is false in this overload, so aliases dated in the future stop the
            // write.
            return WriteAliases( out filesToWrite, out filesWritten, false ) ;
        }

        //*************************************************************************
        //	Method: WriteAliases()
        /// <summary>
        /// Writes any license aliases (see the AddAlias m/f above) to the file
        /// system.
        /// </summary>
        /// 
        /// <param name="filesToWrite">
        /// An integer value that specifies how many alias files are to be written.
        /// </param>
        /// 
        /// <param name="filesWritten">
        /// An integer value that specifies how manh alias files were written.
        /// </param>
        /// 
        /// <param name="forceUpdate">
        /// a boolean value that specifies whether or not to force the update of the
        /// alias file(s).
        /// </param>
        /// 
        /// If forceUpdate == true, alias will be written regardless of the
        /// LastUpdated member of the LicenseAlias class)
        /// 
        /// <remarks>
        /// The use of aliases is beyond the scope of the document.
        /// </remarks>
        //*************************************************************************
        public virtual bool WriteAliases( out int filesToWrite, out int filesWritten, bool forceUpdate )
        {
            // filesWritten is set before any check so that both out values are defined on every
            // return path.
            string licenseContent = "" ;
        
            filesWritten = 0;
            // With no aliases, the method reports success and writes nothing, without generating
            // license content.
            filesToWrite = this.aliases.Count;

            if ( filesToWrite == 0 )
                return true;

            //------------------------------------------------------------------
            //	update the aliases
            //------------------------------------------------------------------
            if ( GetWritableLicenseFile( ref licenseContent ) )
            {
                foreach ( LicenseAlias alias in Aliases )
                {
                    // An alias whose LastUpdated lies in the future stops the loop, unless
                    // forceUpdate is true. Aliases already written keep their new content and the
                    // rest stay untouched. Because filesWritten then falls short of filesToWrite,
                    // the method returns false.
                    if (!forceUpdate && (alias.LastUpdated > DateTime.UtcNow))
                    {
                        LastError = new LicenseError( 9205 );
                        break;
                    }

                    if ( alias.WriteAlias( licenseContent ) )
                    {
                        filesWritten += 1;
                    }
                    else
                    {
                        // A failed alias does not stop the loop; the remaining aliases are still
                        // attempted. Only the last failure's error is kept in LastError.
                        LastError = alias.LastError;
                    }
                }

                // Success means every alias was written. For example, 3 aliases with 2 written
                // returns false, and filesWritten reports 2.
                return filesWritten == filesToWrite;
            }
            else
                return false ; //	get the license file content failure
        }

        //*************************************************************************
        //	Method: CheckAliases()
        /// <summary>
        /// Verifies that any aliases (see the AddAlias m/f above) exist (i.e. have
        /// been written.
        /// </summary>
        /// 
        /// <param name="numToValidate">
        /// An integer that specifies the number of alias files that were expected.
        /// </param>
        /// 
        /// <param name="numValid">
        /// An integer that specifies the number of alias files that were actually
        /// found.
        /// </param>
        /// 
        /// <returns>
        /// A boolean that specifies whether or not the operation completed
        /// successfully.  If not, the LastError member can be examined for more
        /// information about the operation.
        /// </returns>
        /// 
        /// <remarks>
        /// The use of aliases is beyond the scope of this document.
        /// </remarks>
        //*************************************************************************
        public bool CheckAliases( out int numToValidate, out int numValid )
        {
            numToValidate = this.aliases.Count;
            numValid = 0 ;

            // With no aliases, the check succeeds and both counts are zero.
            if ( numToValidate == 0 )
                return true ;

            foreach ( LicenseAlias alias in Aliases )
            {
                // Every alias is checked, even after a failure. numValid counts the successes, and
                // LastError keeps only the last failure.
                if ( alias.CheckAlias() )
                    numValid += 1 ;
                
                else
                    LastError = alias.LastError ;
            }

            return numValid == numToValidate;
        }

        //*************************************************************************
        //	Method: DeleteAliases()
        /// <summary>
        /// Attempts to delete the written aliases (see the AddAlias() m/f above)
        /// from the file system.
        /// </summary>
        /// 
        /// <returns>
        /// A boolean that specifies whether or not the operation completed
        /// successfully.  If not, the LastError member can be examined for more
        /// information about the operation.
        /// </returns>
        /// 
        /// <remarks>
        /// The use of aliases is beyond the scope of this document.
        /// </remarks>
        //*************************************************************************
        public bool DeleteAliases()
        {
            try
            {
                // Deletion stops at the first alias that fails and returns false. Aliases after it
                // are not attempted, while those before it have already been deleted.
                foreach ( LicenseAlias alias in Aliases )
                {
                    if ( !alias.DeleteAlias() )
                    {
                        LastError = alias.LastError ;
                        
                        return false ;
                    }
                }
            }
            catch ( System.Exception exc )
            {
                // Any exception thrown while deleting is reported as error 9209.
                LastError = new LicenseError( 9209, exc ) ;
            
                return false ;
            }

            // An empty alias list returns true without doing anything.
            return true ;
        }

        //*************************************************************************
        //	Method: WriteLicenseFile()
        /// <summary>
        /// Writes the license to a license file.
        /// </summary>
        /// 
        /// <param name="path">
        /// A String that contains the full path where the license is to be written.
        /// </param>
        /// 
        /// <returns>
        /// A boolean value that specifies whether or not the method completed
        /// successfully.  If not, the LastError member can be examined for
        /// information about the error.
        /// </returns>
        //*************************************************************************
        public bool WriteLicenseFile( string path )
        {
            string licenseContent = "";

            //---------------------------------------------------------------------
            //	a last update in the future stops the write
            //---------------------------------------------------------------------
            if ( LastUpdated > DateTime.UtcNow )
            {
                LastError = new LicenseError( 9205 );

                return false;
            }

            //---------------------------------------------------------------------
            //	if the content doesn't write out, stop
            //---------------------------------------------------------------------
            if ( !GetWritableLicenseFile( ref licenseContent ) )
                return false;

            return base.WriteLicenseFile( path, licenseContent );
        }

        //*************************************************************************
        //	Method: WriteAliasToLicenseFile()
        /// <summary>
        /// Writes the specified license alias to the specified file.
        /// </summary>
        /// 
        /// <param name="alias">
        /// The alias to write.
        /// </param>
        /// 
        /// <param name="path">
        /// A String that contains the path where the alias is to be written.
        /// </param>
        /// 
        /// <returns>
        /// A boolean value that specifies whether or not the method completed
        /// successfully.  If not, the LastError member can be examined for
        /// information about the error.
        /// </returns>
        /// 
        /// <remarks>
        /// The use of aliases is beyond the scope of this document.
        /// </remarks>
        //*************************************************************************
        public bool WriteAliasToLicenseFile( LicenseAlias alias, string path )
         {
            try
            {
                // WriteAllText creates the file or overwrites it in full with the alias contents.
                File.WriteAllText(path, alias.Contents);
                try
                {
                    // This follow-up call on the written file is best effort. Any exception it
                    // throws is ignored, so the method still returns true once the text has been
                    // written.
                    IOHelper.HideFile( path );
                }
                catch ( Exception )
                {
                }
            }
            catch ( System.Exception e )
            {
                // Only a failure of the write itself produces error 9201 and a false result.
                LastError = new LicenseError( 9201, e );
                
                return false ;
            }

            return true ;
        }

        //*************************************************************************
        //	Property: LicenseID
        /// <summary>
        /// Gets/sets the numerical identifier for this license.
        /// </summary>
        /// 
        /// <value>
        /// An Integer value that corresponds to the to the unique identifier for
        /// this license.
        /// </value>
        //*************************************************************************
        public override int LicenseID
        {
            get
            {
                return this.p;
            }
            set
            {
                this.p = value;
            }
        }


        //*************************************************************************
        //	Property: ActivationPassword
        /// <summary>
        /// Gets/sets a value that specifies the hosted-licensing activation
        /// password.
        /// </summary>
        /// 
        /// <value>
        /// A String containing the hosted licensing activation password.
        /// </value>
        //*************************************************************************
        public override string ActivationPassword
        {
            get
            {
                return this.q; ;
            }
            set
            {
                this.q = value;
            }
        }

        //*************************************************************************
        //	Property: QuantityOrdered
        /// <summary>
        /// Gets/sets a value that specifies the quantity of licenses for this
        /// license.
        /// </summary>
        /// 
        /// <value>
        /// An Integer value that specifies the quantity of licenses for this
        /// license.
        /// </value>
        //*************************************************************************
        public override int QuantityOrdered
        {
            get { return this.r; }
            set { this.r = value; }
        }
        //*************************************************************************
        //	Property: InstallationID
        /// <summary>
        /// Gets/sets a value that specifies the ID of the installation as per the
        /// Web licensing Service.
        /// </summary>
        /// 
        /// <value>
        /// A String value containing the ID as per the Wveb Licensing Service.
        /// </value>
        //*************************************************************************
        public override string InstallationID
        {
            get
            {
                return this.s;
            }
            set
            {
                this.s = value;
            }
        }
        //*************************************************************************
        //	Property: SignatureDate
        /// <summary>
        /// Gets/sets a value that specifies the signature date of this license.
        /// </summary>
        /// 
        /// <value>
        /// A DateTime value that contains the signature date for this license.
        /// </value>
        //*************************************************************************
        public override DateTime SignatureDate
        {
            get
            {
                return this.u;
            }

            set
            {
                this.u = value;
            }
        }
        //*************************************************************************
        //	Property: EffectiveStartDate
        /// <summary>
        /// Gets/sets a value that specifies the License effective start date.
        /// </summary>
        /// 
        /// <value>
        /// A DateTime value that contains the license effective start date.
        /// </value>
        //*************************************************************************
        public override DateTime EffectiveStartDate
        {
            get
            {
                return this.v;
            }
            set
            {
                this.v = value;
            }
        }
        //*************************************************************************
        //	Property: EffectiveEndDate
        /// <summary>
        /// Gets/sets a value that specifies the License Effective End date.
        /// </summary>
        /// 
        /// <value>
        /// A DateTime value that contains the license effective end date.
        /// </value>
        //*************************************************************************
        public override DateTime EffectiveEndDate
        {
            get
            {
                return this.w;
            }

            set
            {
                this.w = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedString1
        /// <summary>
        /// Gets/sets a user-definable String value for this license.
        /// </summary>
        /// 
        /// <value>A String that contins the first user-definable String value.</value>
        //*************************************************************************
        public override string UserDefinedString1
        {
            get
            {
                return this.x;
            }

            set
            {
                this.x = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedString2
        /// <summary>
        /// Gets/sets a user-definable String value for this license.
        /// </summary>
        /// 
        /// <value>
        /// A String that contins the second user-definable String value.
        /// </value>
        //*************************************************************************
        public override string UserDefinedString2
        {
            get
            {
                return this.y;
            }

            set
            {
                this.y = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedString3
        /// <summary>
        /// Gets/sets a user-definable String value for this license.
        /// </summary>
        /// 
        /// <value>
        /// A String that contins the third user-definable String value.
        /// </value>
        //*************************************************************************
        public override string UserDefinedString3
        {
            get
            {
                return this.z;
            }

            set
            {
                this.z = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedString4
        /// <summary>
        /// Gets/sets a user-definable String value for this license.
        /// </summary>
        /// 
        /// <value>
        /// A String that contins the fourth user-definable String value.
        /// </value>
        //*************************************************************************
        public override string UserDefinedString4
        {
            get
            {
                return this.aa;
            }

            set
            {
                this.aa = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedString5
        /// <summary>
        /// Gets/sets a user-definable  String value for this license.
        /// </summary>
        /// 
        /// <value>
        /// A String that contins the fifth user-definable String value.
        /// </value>
        //*************************************************************************
        public override string UserDefinedString5
        {
            get
            {
                return this.ab;
            }

            set
            {
                this.ab = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedString6
        /// <summary>
        /// Gets/sets a user-definable  String value for this license.
        /// </summary>
        /// 
        /// <value>
        /// A String that contins the sixth user-definable String value.
        /// </value>
        //*************************************************************************
        public override string UserDefinedString6
        {
            get
            {
                return this.ac;
            }

            set
            {
                this.ac = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedString7
        /// <summary>
        /// Gets/sets a user-definable  String value for this license.
        /// </summary>
        /// 
        /// <value>
        /// A String that contins the seventh user-definable String value.
        /// </value>
        //*************************************************************************
        public override string UserDefinedString7
        {
            get
            {
                return this.ad;
            }

            set
            {
                this.ad = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedString8
        /// <summary>
        /// Gets/sets a user-definable  String value for this license.
        /// </summary>
        /// 
        /// <value>
        /// A String that contins the eighth user-definable String value.
        /// </value>
        //*************************************************************************
        public override string UserDefinedString8
        {
            get
            {
                return this.ae;
            }

            set
            {
                this.ae = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedString9
        /// <summary>
        /// Gets/sets a user-definable String value for this license.
        /// </summary>
        /// 
        /// <value>
        /// A String that contins the ninth user-definable String value.
        /// </value>
        //*************************************************************************
        public override string UserDefinedString9
        {
            get
            {
                return this.af;
            }

            set
            {
                this.af = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedString10
        /// <summary>
        /// Gets/sets a user-definable  String value for this license.
        /// </summary>
        /// 
        /// <value>
        /// A String that contins the tenth user-definable String value.
        /// </value>
        //*************************************************************************
        public override string UserDefinedString10
        {
            get
            {
                return this.ag;
            }

            set
            {
                this.ag = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedDate1
        /// <summary>
        /// Gets/sets a user-definable DateTime value for the license.
        /// </summary>
        /// 
        /// <value>
        /// A DateTime value that contains the first user-definable datetime value.
        /// </value>
        //*************************************************************************
        public override DateTime UserDefinedDate1
        {
            get
            {
                return this.am;
            }
            set
            {
                this.am = value;
            }
        }
        //*************************************************************************
        //	Property: UserDefinedDate2
        /// <summary>
        /// Gets/sets a user-definable DateTime value for the license.
        /// </summary>
        /// 
        /// <value>
        /// A DateTime value that contains the second user-definable datetime
        /// value.
        /// </value>
        //*************************************************************************
        public override DateTime UserDefinedDate2
        {
            get { return this.an; }
            set { this.an = value; }
        }

        //*************************************************************************
        //	Property: UserDefinedDate3
        /// <summary>
        /// Gets/sets a user-definable DateTime value for the license.
        /// </summary>
        /// 
        /// <value>
        /// A DateTime value that contains the third user-definable datetime value.
        /// </value>
        //*************************************************************************
        public override DateTime UserDefinedDate3
        {
            get { return this.ao; }
            set { this.ao = value; }
        }
        //*************************************************************************
        //	Property: UserDefinedDate4
        /// <summary>
        /// Gets/sets a user-definable DateTime value for the license.
        /// </summary>
        /// 
        /// <value>
        /// A DateTime value that contains the fourth user-definable datetime
        /// value.
        /// </value>
        //*************************************************************************
        public override DateTime UserDefinedDate4
        {
            get { return this.ap; }
            set { this.ap = value; }
        }

        //*************************************************************************
        //	Property: UserDefinedDate5
        /// <summary>
        /// Gets/sets a user-definable DateTime value for the license.
        /// </summary>
        /// 
        /// <value>
        /// A DateTime value that contains the fifth user-definable datetime value.
        /// </value>
        //*************************************************************************
        public override DateTime UserDefinedDate5
        {
            get { return this.aq; }
            set { this.aq = value; }
        }

        //*************************************************************************
        //	Property:UserDefinedNumber1
        /// <summary>
        /// Gets/sets a user-definable Integer value for the license.
        /// </summary>
        /// 
        /// <value>
        /// An Integer value that contains the first user-definable datetinteger
        /// value.
        /// </value>
        //*************************************************************************
        public override int UserDefinedNumber1
        {
            get
            {
                return this.ah;
            }
            set
            {
                this.ah = value;
            }
        }
        //*************************************************************************
        //	Property:UserDefinedNumber2
        /// <summary>
        /// Gets/sets a user-definable Integer value for the license.
        /// </summary>
        /// 
        /// <value>
        /// An Integer value that contains the second user-definable integer value.
        /// </value>
        //*************************************************************************
        public override int UserDefinedNumber2
        {
            get
            {
                return this.ai;
            }

            set
            {
                this.ai = value;
            }
        }
        //*************************************************************************
        //	Property:UserDefinedNumber3
        /// <summary>
        /// Gets/sets a user-definable Integer value for the license.
        /// </summary>
        /// 
        /// <value>
        /// An Integer value that contains the third user-definable integer value.
        /// </value>
        //*************************************************************************
        public override int UserDefinedNumber3
        {
            get
            {
                return this.aj;
            }

            set
            {
                this.aj = value;
            }
        }
        //*************************************************************************
        //	Property:UserDefinedNumber4
        /// <summary>
        /// Gets/sets a user-definable Integer value for the license.
        /// </summary>
        /// 
        /// <value>
        /// An Integer value that contains the fourth user-definable integer value.
        /// </value>
        //*************************************************************************
        public override int UserDefinedNumber4
        {
            get
            {
                return this.ak;
            }

            set
            {
                this.ak = value;
            }
        }
        //*************************************************************************
        //	Property:UserDefinedNumber5
        /// <summary>
        /// Gets/sets a user-definable Integer value for the license.
        /// </summary>
        /// 
        /// <value>
        /// An Integer value that contains the fifth user-definable integer value.
        /// </value>
        //*************************************************************************
        public override int UserDefinedNumber5
        {
            get
            {
                return this.al;
            }

            set
            {
                this.al = value;
            }
        }
        //*************************************************************************
        //	Property:UserDefinedFloat1
        /// <summary>
        /// Gets/sets a user-definable Decimal value for the license.
        /// </summary>
        /// 
        /// <value>
        /// a decimal value that contains the first user-definable decimal value.
        /// </value>
        //*************************************************************************
        public override decimal UserDefinedFloat1
        {
            get
            {
                return this.ar;
            }

            set
            {
                this.ar = value;
            }
        }
        //*************************************************************************
        //	Property:UserDefinedFloat2
        /// <summary>
        /// Gets/sets a user-definable Decimal value for the license.
        /// </summary>
        /// 
        /// <value>
        /// A Decimal value that contains the second user-definable decimal value.
        /// </value>
        //*************************************************************************
        public override decimal UserDefinedFloat2
        {
            get
            {
                return this.@as;
            }

            set
            {
                this.@as = value;
            }
        }
        //*************************************************************************
        //	Property:UserDefinedFloat3
        /// <summary>
        /// Gets/sets a user-definable Decimal value for the license.
        /// </summary>
        /// 
        /// <value>
        /// A Decimal value that contains the third user-definable decimal value.
        /// </value>
        //*************************************************************************
        public override decimal UserDefinedFloat3
        {
            get
            {
                return this.at;
            }

            set
            {
                this.at = value;
            }
        }
        //*************************************************************************
        //	Property:UserDefinedFloat4
        /// <summary>
        /// Gets/sets a user-definable Decimal value for the license.
        /// </summary>
        /// 
        /// <value>
        /// A Decimal value that contains the fourth user-definable decimal value.
        /// </value>
        //*************************************************************************
        public override decimal UserDefinedFloat4
        {
            get
            {
                return this.au;
            }

            set
            {
                this.au = value;
            }
        }
        //*************************************************************************
        //	Property:UserDefinedFloat5
        /// <summary>
        /// Gets/sets a user-definable Decimal value for the license.
        /// </summary>
        /// 
        /// <value>
        /// A Decimal value that contains the fifth user-definable decimal value.
        /// </value>
        //*************************************************************************
        public override decimal UserDefinedFloat5
        {
            get
            {
                return this.av;
            }

            set
            {
                this.av = value;
            }
        }
        //*************************************************************************
        //	Property:LatestVersion
        /// <summary>
        /// Gets/sets a value that specifies the highest version of the product
        /// that is covered by this license.
        /// </summary>
        /// 
        /// <value>
        /// A String that specifies the latest version number of the product that can
        /// be used by with this license.
        /// </value>
        //*************************************************************************
        public override string LatestVersion
        {
            get
            {
                return this.aw ;
            }

            set
            {
                this.aw = value;
            }
        }

        //*************************************************************************
        //	Property: CurrentVersion
        /// <summary>
        /// Gets/sets a value that specifies the version of the product as per the
        /// caller.
        /// </summary>
        /// 
        /// <value>
        /// A String that specifies the current version of the product.
        /// </value>
        //*************************************************************************
        public override string CurrentVersion
        {
            get
            {
                return this.ax;
            }

            set
            {
                this.ax = value;
            }
        }
        //*************************************************************************
        //	Property: TriggerCode
        /// <summary>
        /// Gets/sets the Core Lock Key.
        /// </summary>
        /// 
        /// <value>
        /// An Integer that specifies the Core Lock Key for this license.
        /// </value>
        //*************************************************************************
        public override int TriggerCode
        {
            get { return this.ay; }
            set { this.ay = value; }
        }
        //*************************************************************************
        //	Property: TriggerCodeFixedValue
        /// <summary>
        /// Gets/sets the fixed value that goes with the TriggerCode of this
        /// license.
        /// </summary>
        /// 
        /// <value>
        /// An Integer value that specifies the fixed value for the TriggerCode.
        /// </value>
        //*************************************************************************
        public override int TriggerCodeFixedValue
        {
            get { return this.az; }
            set { this.az = value; }
        }
        //*************************************************************************
        //	Property: LicenseCustomData
        /// <summary>
        /// Gets/sets the custom data for this license (an author-specific string)
        /// that was passed in the licensing WebService request.
        /// </summary>
        /// 
        /// <value>
        /// A String value that contains the custom data for this license.
        /// </value>
        //*************************************************************************
        public override string LicenseCustomData
        {
            get
            {
                return this.a0;
            }

            set
            {
                this.a0 = value;
            }
        }

        //*************************************************************************
        //	Property: LicenseCounter
        /// <summary>
        /// Gets/sets the license counter.
        /// </summary>
        /// 
        /// <value>
        /// An Integer that specifies the license counter.
        /// </value>
        //*************************************************************************
        public override int LicenseCounter
        {
            get
            {
                return this.a1;
            }

            set
            {
                this.a1 = value;
            }
        }

        //*************************************************************************
        //	Property: LicenseeEmail
        /// <summary>
        /// Gets/sets a String that contains the licensee email of the owner of
        /// this license.
        /// </summary>
        /// 
        /// <value>
        /// A String that corresponds to the Licensee email.
        /// </value>
        //*************************************************************************
        public override string LicenseeEmail
        {
            get { return this.a2; }
            set { this.a2 = value; }
        }

        //*************************************************************************
        //	Property: LicenseeName
        /// <summary>
        /// Gets/sets a String that corresponds to the Licensee's name.
        /// </summary>
        /// 
        /// <value>
        /// A String that corresponds to the Licensee name.
        /// </value>
        //*************************************************************************
        public override string LicenseeName
        {
            get
            {
                return this.a3;
            }

            set
            {
                this.a3 = value;
            }
        }

        //*************************************************************************
        //	Property: LicenseUpdate
        /// <summary>
        /// Get/sets the offline license update content as per the
        /// "License Update" parameter of the License File Update transaction
        /// with the Web Licesing Service.
        /// </summary>
        /// 
        /// <value>
        /// A String that contains the license update.
        /// </value>
        //*************************************************************************
        public override string LicenseUpdate
        {
            get { return this.a4; }
            set { this.a4 = value; }
        }
        //*************************************************************************
        //	Property: SerialNumber
        /// <summary>
        /// Gets/sets the license serial number.
        /// </summary>
        /// 
        /// <value>
        /// A String that contains the license serial number.
        /// </value>
        //*************************************************************************
        public override string SerialNumber
        {
            get
            {
                return this.a5;
            }

            set
            {
                this.a5 = value;
            }
        }
        //*************************************************************************
        //	Property: ExternalReference1
        /// <summary>
        /// Gets/sets an external reference to the primary source.
        /// </summary>
        /// 
        /// <value>
        /// A String that contains the external reference.
        /// </value>
        //*************************************************************************
        public override string ExternalReference1
        {
            get
            {
                return this.a6;
            }

            set
            {
                this.a6 = value;
            }
        }
        //*************************************************************************
        //	Property: ExternalReference1Source
        /// <summary>
        /// Gets/sets the source of the External Reference 1 value.
        /// </summary>
        /// 
        /// <value>
        /// A String that contains the source for the External Reference 1 value.
        /// </value>
        //*************************************************************************
        public override string ExternalReference1Source
        {
            get { return this.a7; }
            set { this.a7 = value; }
        }
        //*************************************************************************
        //	Property: ExternalReference2
        /// <summary>
        /// Gets/sets an external reference to the secondary source.
        /// </summary>
        /// 
        /// <value>
        /// A String that contains the external reference.
        /// </value>
        //*************************************************************************
        public override string ExternalReference2
        {
            get { return this.a8; }
            set { this.a8 = value; }
        }
        //*************************************************************************
        //	Property: ExternalReference2Source
        /// <summary>
        /// Gets/sets the source for the External Reference 2 value.
        /// </summary>
        /// 
        /// <value>
        /// A String that contains the source for the External Reference 2 value.
        /// </value>
        //*************************************************************************
        public override string ExternalReference2Source
        {
            get { return this.a9; }
            set { this.a9 = value; }
        }
        //*************************************************************************
        //	Method: ToXml
        /// <summary>
        /// Builds the XML document for this license, including the last update
        /// time and the current system identifiers.
        /// </summary>
        /// 
        /// <returns>
        /// An XmlDocument that contains the license.
        /// </returns>
        //*************************************************************************
        internal override XmlDocument ToXml()
        {
            // The base class builds the document first, and this override only appends to it. Any
            // element this class adds must go after the base call, or the base call would
            // overwrite it.
            XmlDocument result = base.ToXml() ;
            // The XPath is relative to the document element, so the base document must have
            // PrivateData/License directly beneath its root. If that node is missing, LicenseNode
            // is null and the element cannot be attached. GetWritableLicenseFile catches the
            // resulting exception and reports it as error 9001.
            XmlElement LicenseNode = (XmlElement)result.DocumentElement.SelectSingleNode( "PrivateData/License" );
            // The LastUpdated element is stamped with the current UTC time each time the document
            // is built, not with the lastUpdated field. Every call to GetWritableLicenseFile
            // therefore produces content carrying a fresh timestamp. After this content is loaded
            // again through initializeFromXml, that timestamp becomes LastUpdated.
            XmlHelper.AddNewElement( ref result, ref LicenseNode, "LastUpdated", DateTime.UtcNow );

            // Identifiers are embedded only when at least one is present. With an empty
            // CurrentIdentifiers list, no activation data is imported and the license element
            // holds only the base content plus LastUpdated.
            if ( CurrentIdentifiers.Count > 0 )
                XmlHelper.ImportDocument( ref result, ref LicenseNode, SystemIdentifier.GenerateActivationDataXml( CurrentIdentifiers ) );

            return result;
        }
    }
}
