using System;
using System.Linq;

namespace com.garravan.Client.Licensing
{
    /// <summary>
    /// This class represents an error returned by class library operation.
    /// </summary>
    public class LicenseError
    {
        /// <summary>
        /// No error.
        /// </summary>
        public const int ERROR_NONE = 0;

        /// <summary>
        /// Invalid data provided.
        /// </summary>
        public const int ERROR_INVALID_DATA = 9001;

        /// <summary>
        /// Invalid server key provided.
        /// </summary>
        public const int ERROR_INVALID_SERVER_KEY = 9002;

        /// <summary>
        /// Invalid client key provided.
        /// </summary>
        public const int ERROR_INVALID_CLIENT_KEY = 9003;

        /// <summary>
        /// Decryption failed.
        /// </summary>
        public const int ERROR_DECRYPTION_FAILED = 9004;

        /// <summary>
        /// Verification failed.
        /// </summary>
        public const int ERROR_VERIFICATION_FAILED = 9005;

        /// <summary>
        /// Encryption failed.
        /// </summary>
        public const int ERROR_ENCRYPTION_FAILED = 9006;

        /// <summary>
        /// Signing failed.
        /// </summary>
        public const int ERROR_SIGNING_FAILED = 9007;

        /// <summary>
        /// The activation code is no longer valid.
        /// </summary>
        public const int ERROR_SESSION_VERIFICATION_FAILED = 9008;

        /// <summary>
        /// An Installation ID is required, but is not present.
        /// </summary>
        public const int ERROR_INSTALLATIONID_REQUIRED = 9009;

        /// <summary>
        /// The activation code (Activation Code 1) is invalid.
        /// </summary>
        public const int ERROR_TRIGGER_CODE_INVALID = 9010;

        /// <summary>
        /// The activation data (Activation Code 2) is invalid.
        /// </summary>
        public const int ERROR_TRIGGER_CODE_EVENT_DATA_INVALID = 9011;

        /// <summary>
        /// Invalid/unsupported license type.
        /// </summary>
        public const int ERROR_INVALID_LICENSE_TYPE = 9012;

        /// <summary>
        /// The XML parser encountered an error.
        /// </summary>
        public const int ERROR_XML_PARSER_FAILED = 9013;

        /// <summary>
        /// XML node missing.
        /// </summary>
        public const int ERROR_XML_NODE_MISSING = 9014;

        /// <summary>
        /// Some or all of the arguments are invalid.
        /// </summary>
        public const int ERROR_INVALID_ARGUMENTS = 9015;

        /// <summary>
        /// The API context is invalid.
        /// </summary>
        public const int ERROR_CONTEXT_INVALID = 9016;

        /// <summary>
        /// String conversion failed.
        /// </summary>
        public const int ERROR_STRING_CONVERSION_FAILED = 9017;

        /// <summary>
        /// Date-time conversion failed.
        /// </summary>
        public const int ERROR_DATETIME_CONVERSION_FAILED = 9018;

        /// <summary>
        /// A Protection PLUS 5 SDK evaluation Encryption Envelope is presently being used for your evaluation and testing purposes only. DO NOT distribute your application with the evaluation envelope!
        /// </summary>
        public const int ERROR_PLUS_EVALUATION_WARNING = 9019;

        /// <summary>
        /// The Protection PLUS 5 SDK evaluation Encryption Envelope is invalid or expired.
        /// </summary>
        public const int ERROR_PLUS_EVALUATION_INVALID = 9020;

        /// <summary>
        /// The Product ID authorized in the license is invalid or not for this application.
        /// </summary>
        public const int ERROR_INVALID_PRODUCTID = 9021;

        /// <summary>
        /// The Product Option ID authorized in the license is invalid or not for this application.
        /// </summary>
        public const int ERROR_INVALID_PRODUCTOPTIONID = 9022;

        /// <summary>
        /// The envelope is invalid or not for this application.
        /// </summary>
        public const int ERROR_ENVELOPE_TYPE_INVALID = 9023;

        /// <summary>
        /// The license is under the minimum size required.
        /// </summary>
        public const int ERROR_INSUFFICIENT_IMAGE_SIZE = 9024;

        /// <summary>
        /// The license is invalid and could not be loaded.
        /// </summary>
        public const int ERROR_INVALID_IMAGE = 9025;

        /// <summary>
        /// The content is not in the expected format.
        /// </summary>
        public const int ERROR_INVALID_CONTENT_FORMAT = 9026;

        /// <summary>
        /// Web service configuration is not valid.
        /// </summary>
        public const int ERROR_WEBSERVICE_INVALID_CONFIGURATION = 9100;

        /// <summary>
        /// Web service call failed. Please check Internet connectivity.
        /// </summary>
        public const int ERROR_WEBSERVICE_CALL_FAILED = 9101;

        /// <summary>
        /// The web service returned an error.
        /// </summary>
        public const int ERROR_WEBSERVICE_RETURNED_FAILURE = 9102;

        /// <summary>
        /// Online validation is required, but could not be completed.
        /// </summary>
        public const int ERROR_REQUIRED_SERVER_VALIDATION_FAILED = 9103;

        /// <summary>
        /// The HTTP client failed to initialize.
        /// </summary>
        public const int ERROR_HTTP_INITIALIZATION_FAILED = 9104;

        /// <summary>
        /// The server could not be reached. Verify that the computer is connected to the Internet, and that the firewall/proxy is set-up properly.
        /// </summary>
        public const int ERROR_HTTP_CONNECTION_FAILED = 9105;

        /// <summary>
        /// The server could not be located. Verify that the computer is connected to the Internet, and that the firewall/proxy is set-up properly.
        /// </summary>
        public const int ERROR_HTTP_COULD_NOT_RESOLVE_HOST = 9106;

        /// <summary>
        /// The HTTPS request (SSL) failed.
        /// </summary>
        public const int ERROR_SSL_FAILED = 9107;

        /// <summary>
        /// The license could not be loaded.
        /// </summary>
        public const int ERROR_COULD_NOT_LOAD_LICENSE = 9200;

        /// <summary>
        /// The license could not be saved.
        /// </summary>
        public const int ERROR_COULD_NOT_SAVE_LICENSE = 9201;

        /// <summary>
        /// The license is not effective as of yet.
        /// </summary>
        public const int ERROR_LICENSE_NOT_EFFECTIVE_YET = 9202;

        /// <summary>
        /// The license has expired.
        /// </summary>
        public const int ERROR_LICENSE_EXPIRED = 9203;

        /// <summary>
        /// The system time could not be verified.
        /// </summary>
        public const int ERROR_LICENSE_ALIAS_VALIDATION_FAILED = 9204;

        /// <summary>
        /// The system time is not valid.
        /// </summary>
        public const int ERROR_LICENSE_ALIAS_VALIDATION_TIME_MISMATCH = 9205;

        /// <summary>
        /// The Network Session Certificate could not be saved.
        /// </summary>
        public const int ERROR_COULD_NOT_SAVE_NETWORK_CERTIFICATE = 9206;

        /// <summary>
        /// The Network Session Certificate's path is not valid.
        /// </summary>
        public const int ERROR_NETWORK_CERTIFICATE_INVALID_PATH = 9207;

        /// <summary>
        /// A valid Network Session Certificate is required.
        /// </summary>
        public const int ERROR_NETWORK_CERTIFICATE_REQUIRED = 9208;

        /// <summary>
        /// Failed to delete the license file.
        /// </summary>
        public const int ERROR_COULD_NOT_DELETE_FILE = 9209;

        /// <summary>
        /// The network path is not valid or is unavailable.
        /// </summary>
        public const int ERROR_NETWORK_SEMAPHORE_INVALID_PATH = 9210;

        /// <summary>
        /// The number of allowed concurrent users has been reached.
        /// </summary>
        public const int ERROR_NETWORK_LICENSE_FULL = 9211;

        /// <summary>
        /// Failed to create or lock the network semaphore.
        /// </summary>
        public const int ERROR_NETWORK_SEMAPHORE_LOCK_FAILED = 9212;

        /// <summary>
        /// The activation was successful; however, another activation is required to enable use of this application.
        /// </summary>
        public const int ERROR_MODULE_NOT_ACTIVE = 9213;

        /// <summary>
        /// File could not be opened or is missing.
        /// </summary>
        public const int ERROR_COULD_NOT_OPEN_FILE = 9214;

        /// <summary>
        /// File could not be read.
        /// </summary>
        public const int ERROR_COULD_NOT_READ_FILE = 9215;

        /// <summary>
        /// File could not be written.
        /// </summary>
        public const int ERROR_COULD_NOT_WRITE_FILE = 9216;

        /// <summary>
        /// Registry key could not be opened/created or is missing.
        /// </summary>
        public const int ERROR_COULD_NOT_OPEN_REGISTRY_KEY = 9217;

        /// <summary>
        /// Registry key value could not be read or is missing.
        /// </summary>
        public const int ERROR_COULD_NOT_READ_REGISTRY_KEY = 9218;

        /// <summary>
        /// Registry key value could not be written.
        /// </summary>
        public const int ERROR_COULD_NOT_WRITE_REGISTRY_KEY = 9219;

        /// <summary>
        /// I/O operation failed.
        /// </summary>
        public const int ERROR_IO_OPERATION_FAILED = 9220;

        /// <summary>
        /// File or registry key's permissions could not be read.
        /// </summary>
        public const int ERROR_COULD_NOT_READ_PERMISSIONS = 9221;

        /// <summary>
        /// File or registry key's permissions could not be set.
        /// </summary>
        public const int ERROR_COULD_NOT_SET_PERMISSIONS = 9222;

        /// <summary>
        /// Failed to export the SSL client certificate bundle.
        /// </summary>
        public const int ERROR_SSL_CERTIFICATE_EXPORT_FAILED = 9223;

        /// <summary>
        /// The client certificate for SSL communication could not be found.
        /// </summary>
        public const int ERROR_SSL_CERTIFICATE_UNAVAILABLE = 9224;

        /// <summary>
        /// The volume or downloadable license file could not be found or loaded.
        /// </summary>
        public const int ERROR_COULD_NOT_LOAD_VOLUME_DOWNLOADABLE_LICENSE = 9225;

        /// <summary>
        /// The license file version is incorrect.
        /// </summary>
        public const int ERROR_INVALID_ENCRYPTION_VERSION = 9226;

        /// <summary>
        /// The system time could not be verified.
        /// </summary>
        public const int ERROR_SYSTEM_TIME_VERIFICATION_FAILED = 9300;

        /// <summary>
        /// The system time is not valid.
        /// </summary>
        public const int ERROR_SYSTEM_TIME_INVALID = 9301;

        /// <summary>
        /// This application determined it is running in a virtual machine.
        /// </summary>
        public const int ERROR_VIRTUAL_MACHINE_DETECTED = 9302;

        /// <summary>
        /// This application determined it is running in a remote session.
        /// </summary>
        public const int ERROR_REMOTE_SESSION_DETECTED = 9303;

        /// <summary>
        /// The system could not be identified as the one to which this license was issued.
        /// </summary>
        public const int ERROR_LICENSE_SYSTEM_IDENTIFIERS_DONT_MATCH = 9400;

        /// <summary>
        /// Platform API or system call failed.
        /// </summary>
        public const int ERROR_PLATFORM_ERROR = 9401;

        /// <summary>
        /// The current operating system is not supported by this feature or function.
        /// </summary>
        public const int ERROR_UNSUPPORTED_OS = 9402;

        /// <summary>
        /// Memory could not be allocated.
        /// </summary>
        public const int ERROR_MEMORY_ALLOCATION = 9403;

        /// <summary>
        /// Required library unavailable.
        /// </summary>
        public const int ERROR_LIBRARY_UNAVAILABLE = 9404;

        /// <summary>
        /// Required library function unavailable.
        /// </summary>
        public const int ERROR_LIBRARY_FUNCTION_UNAVAILABLE = 9405;

        /// <summary>
        /// All three fields are written only through InitObject during construction and are exposed
        /// through getters alone, so an instance never changes after it is built.
        /// </summary>
        private int _errorNumber;
        private int _extendedErrorNumber;
        private Exception _errorException;

        /// <summary>
        /// Initializes a new instance of the com.garravan.Client.Licensing.LicenseError class.
        /// </summary>
        public LicenseError()
        {
            // The default instance holds ERROR_NONE with no extended number and no exception, so
            // its ErrorString is "No error.".
            InitObject(0, null);
        }

        /// <summary>
        /// Initializes a new instance of the com.garravan.Client.Licensing.LicenseError class.
        /// </summary>
        /// <param name="errorNumber">Error number.</param>
        public LicenseError(int errorNumber)
        {
            InitObject(errorNumber, null);
        }

        /// <summary>
        /// Initializes a new instance of the com.garravan.Client.Licensing.LicenseError class.
        /// </summary>
        /// <param name="errorNumber">Error number.</param>
        /// <param name="extendedErrorNumber">Extended error number.</param>
        public LicenseError(int errorNumber, int extendedErrorNumber)
        {
            InitObject(errorNumber, extendedErrorNumber, null);
        }

        /// <summary>
        /// Initializes a new instance of the com.garravan.Client.Licensing.LicenseError class.
        /// </summary>
        /// <param name="errorNumber">Error number.</param>
        /// <param name="errorException">An that occurred during invocation, if the error number is the result of an error thrown from a class library method.</param>
        public LicenseError(int errorNumber, Exception errorException)
        {
            // The exception's Message is appended to ErrorString only when errorNumber is nonzero.
            InitObject(errorNumber, errorException);
        }

        /// <summary>
        /// Initializes a new instance of the com.garravan.Client.Licensing.LicenseError class.
        /// </summary>
        /// <param name="errorNumber">Error number.</param>
        /// <param name="errorException">An that occurred during invocation, if the error number is the result of an error thrown from a class library method.</param>
        public LicenseError(int errorNumber, int extendedErrorNumber, Exception errorException)
        {
            // Every value is stored as passed. The extended number only affects
            // GetWebServiceErrorMessage and never changes ErrorString.
            InitObject(errorNumber, extendedErrorNumber, errorException);
        }

        private void InitObject(int errorNumber, Exception errorException)
        {
            // Overloads without an extended number store 0 for it, which GetWebServiceErrorMessage
            // reports as "Unknown".
            InitObject(errorNumber, 0, errorException);
        }

        /// <summary>
        /// Stores the values exactly as given. The error number is not checked against the
        /// constants, and a null exception is accepted, which ErrorString treats as having no extra
        /// detail.
        /// </summary>
        private void InitObject(int errorNumber, int extendedErrorNumber, Exception errorException)
        {
            _errorNumber = errorNumber;
            _extendedErrorNumber = extendedErrorNumber;
            _errorException = errorException;
        }

        /// <summary>
        /// Gets the error number.
        /// </summary>
        public int ErrorNumber
        {
            get
            {
                return _errorNumber;
            }
        }

        /// <summary>
        /// Gets the extended error number.
        /// </summary>
        public int ExtendedErrorNumber
        {
            get
            {
                return _extendedErrorNumber;
            }
        }

        /// <summary>
        /// Gets the error string.
        /// </summary>
        public string ErrorString
        {
            get
            {
                // Every path through the switch assigns a value, so this starting value is always
                // replaced before the return.
                string errorString = "";
                switch (_errorNumber)
                {
                    case ERROR_NONE:
                    // An unlisted number shares this branch with ERROR_NONE, so any code without
                    // its own case, such as 9027 or a negative value, reads "No error." before any
                    // exception text is appended. A constant added above needs its own case here
                    // to get a distinct message.
                    default:
                        errorString = "No error.";
                        break;
                    case ERROR_INVALID_DATA:
                        errorString = "Invalid data provided.";
                        break;
                    case ERROR_INVALID_SERVER_KEY:
                        errorString = "Invalid server key provided.";
                        break;
                    case ERROR_INVALID_CLIENT_KEY:
                        errorString = "Invalid client key provided.";
                        break;
                    case ERROR_DECRYPTION_FAILED:
                        errorString = "Decryption failed.";
                        break;
                    case ERROR_VERIFICATION_FAILED:
                        errorString = "Verification failed.";
                        break;
                    case ERROR_ENCRYPTION_FAILED:
                        errorString = "Encryption failed.";
                        break;
                    case ERROR_SIGNING_FAILED:
                        errorString = "Signing failed.";
                        break;
                    case ERROR_SESSION_VERIFICATION_FAILED:
                        errorString = "The activation code is no longer valid.";
                        break;
                    case ERROR_INSTALLATIONID_REQUIRED:
                        errorString = "An Installation ID is required, but is not present.";
                        break;
                    case ERROR_TRIGGER_CODE_INVALID:
                        errorString = "The activation code (Activation Code 1) is invalid.";
                        break;
                    case ERROR_TRIGGER_CODE_EVENT_DATA_INVALID:
                        errorString = "The activation data (Activation Code 2) is invalid.";
                        break;
                    case ERROR_INVALID_LICENSE_TYPE:
                        errorString = "Invalid/unsupported license type.";
                        break;
                    case ERROR_XML_PARSER_FAILED:
                        errorString = "The XML parser encountered an error.";
                        break;
                    case ERROR_XML_NODE_MISSING:
                        errorString = "XML node missing.";
                        break;
                    case ERROR_INVALID_ARGUMENTS:
                        errorString = "Some or all of the arguments are invalid.";
                        break;
                    case ERROR_CONTEXT_INVALID:
                        errorString = "The API context is invalid.";
                        break;
                    case ERROR_STRING_CONVERSION_FAILED:
                        errorString = "String conversion failed.";
                        break;
                    case ERROR_DATETIME_CONVERSION_FAILED:
                        errorString = "Date-time conversion failed.";
                        break;
                    case ERROR_PLUS_EVALUATION_WARNING:
                        errorString = "A Protection PLUS 5 SDK evaluation Encryption Envelope is presently being used for your evaluation and testing purposes only. DO NOT distribute your application with the evaluation envelope!";
                        break;
                    case ERROR_PLUS_EVALUATION_INVALID:
                        errorString = "The Protection PLUS 5 SDK evaluation Encryption Envelope is invalid or expired.";
                        break;
                    case ERROR_INVALID_PRODUCTID:
                        errorString = "The Product ID authorized in the license is invalid or not for this application.";
                        break;
                    case ERROR_INVALID_PRODUCTOPTIONID:
                        errorString = "The Product Option ID authorized in the license is invalid or not for this application.";
                        break;
                    case ERROR_ENVELOPE_TYPE_INVALID:
                        errorString = "The envelope is invalid or not for this application.";
                        break;
                    case ERROR_INSUFFICIENT_IMAGE_SIZE:
                        errorString = "The license is under the minimum size required.";
                        break;
                    case ERROR_INVALID_IMAGE:
                        errorString = "The license is invalid and could not be loaded.";
                        break;
                    case ERROR_INVALID_CONTENT_FORMAT:
                        errorString = "The content is not in the expected format.";
                        break;
                    case ERROR_WEBSERVICE_INVALID_CONFIGURATION:
                        errorString = "Web service configuration is not valid.";
                        break;
                    case ERROR_WEBSERVICE_CALL_FAILED:
                        errorString = "Web service call failed. Please check Internet connectivity.";
                        break;
                    case ERROR_WEBSERVICE_RETURNED_FAILURE:
                        errorString = "The web service returned an error.";
                        break;
                    case ERROR_REQUIRED_SERVER_VALIDATION_FAILED:
                        errorString = "Online validation is required, but could not be completed.";
                        break;
                    case ERROR_HTTP_INITIALIZATION_FAILED:
                        errorString = "The HTTP client failed to initialize.";
                        break;
                    case ERROR_HTTP_CONNECTION_FAILED:
                        errorString = "The server could not be reached. Verify that the computer is connected to the Internet, and that the firewall/proxy is set-up properly.";
                        break;
                    case ERROR_HTTP_COULD_NOT_RESOLVE_HOST:
                        errorString = "The server could not be located. Verify that the computer is connected to the Internet, and that the firewall/proxy is set-up properly.";
                        break;
                    case ERROR_SSL_FAILED:
                        errorString = "The HTTPS request (SSL) failed.";
                        break;
                    case ERROR_COULD_NOT_LOAD_LICENSE:
                        errorString = "The license could not be loaded.";
                        break;
                    case ERROR_COULD_NOT_SAVE_LICENSE:
                        errorString = "The license could not be saved.";
                        break;
                    case ERROR_LICENSE_NOT_EFFECTIVE_YET:
                        errorString = "The license is not effective as of yet.";
                        break;
                    case ERROR_LICENSE_EXPIRED:
                        errorString = "The license has expired.";
                        break;
                    // These two alias-validation codes return the same texts as
                    // ERROR_SYSTEM_TIME_VERIFICATION_FAILED and ERROR_SYSTEM_TIME_INVALID. Callers
                    // that need to tell them apart have to compare ErrorNumber rather than the
                    // message.
                    case ERROR_LICENSE_ALIAS_VALIDATION_FAILED:
                        errorString = "The system time could not be verified.";
                        break;
                    case ERROR_LICENSE_ALIAS_VALIDATION_TIME_MISMATCH:
                        errorString = "The system time is not valid.";
                        break;
                    case ERROR_COULD_NOT_SAVE_NETWORK_CERTIFICATE:
                        errorString = "The Network Session Certificate could not be saved.";
                        break;
                    case ERROR_NETWORK_CERTIFICATE_INVALID_PATH:
                        errorString = "The Network Session Certificate's path is not valid.";
                        break;
                    case ERROR_NETWORK_CERTIFICATE_REQUIRED:
                        errorString = "A valid Network Session Certificate is required.";
                        break;
                    case ERROR_COULD_NOT_DELETE_FILE:
                        errorString = "Failed to delete the license file.";
                        break;
                    case ERROR_NETWORK_SEMAPHORE_INVALID_PATH:
                        errorString = "The network path is not valid or is unavailable.";
                        break;
                    case ERROR_NETWORK_LICENSE_FULL:
                        errorString = "The number of allowed concurrent users has been reached.";
                        break;
                    case ERROR_NETWORK_SEMAPHORE_LOCK_FAILED:
                        errorString = "Failed to create or lock the network semaphore.";
                        break;
                    case ERROR_MODULE_NOT_ACTIVE:
                        errorString = "The activation was successful; however, another activation is required to enable use of this application.";
                        break;
                    case ERROR_COULD_NOT_OPEN_FILE:
                        errorString = "File could not be opened or is missing.";
                        break;
                    case ERROR_COULD_NOT_READ_FILE:
                        errorString = "File could not be read.";
                        break;
                    case ERROR_COULD_NOT_WRITE_FILE:
                        errorString = "File could not be written.";
                        break;
                    case ERROR_COULD_NOT_OPEN_REGISTRY_KEY:
                        errorString = "Registry key could not be opened/created or is missing.";
                        break;
                    case ERROR_COULD_NOT_READ_REGISTRY_KEY:
                        errorString = "Registry key value could not be read or is missing.";
                        break;
                    case ERROR_COULD_NOT_WRITE_REGISTRY_KEY:
                        errorString = "Registry key value could not be written.";
                        break;
                    case ERROR_IO_OPERATION_FAILED:
                        errorString = "I/O operation failed.";
                        break;
                    case ERROR_COULD_NOT_READ_PERMISSIONS:
                        errorString = "File or registry key's permissions could not be read.";
                        break;
                    case ERROR_COULD_NOT_SET_PERMISSIONS:
                        errorString = "File or registry key's permissions could not be set.";
                        break;
                    case ERROR_SSL_CERTIFICATE_EXPORT_FAILED:
                        errorString = "Failed to export the SSL client certificate bundle.";
                        break;
                    case ERROR_SSL_CERTIFICATE_UNAVAILABLE:
                        errorString = "The client certificate for SSL communication could not be found.";
                        break;
                    case ERROR_COULD_NOT_LOAD_VOLUME_DOWNLOADABLE_LICENSE:
                        errorString = "The volume or downloadable license file could not be found or loaded.";
                        break;
                    case ERROR_INVALID_ENCRYPTION_VERSION:
                        errorString = "The license file version is incorrect.";
                        break;
                    case ERROR_SYSTEM_TIME_VERIFICATION_FAILED:
                        errorString = "The system time could not be verified.";
                        break;
                    case ERROR_SYSTEM_TIME_INVALID:
                        errorString = "The system time is not valid.";
                        break;
                    case ERROR_VIRTUAL_MACHINE_DETECTED:
                        errorString = "This application determined it is running in a virtual machine.";
                        break;
                    case ERROR_REMOTE_SESSION_DETECTED:
                        errorString = "This application determined it is running in a remote session.";
                        break;
                    case ERROR_LICENSE_SYSTEM_IDENTIFIERS_DONT_MATCH:
                        errorString = "The system could not be identified as the one to which this license was issued.";
                        break;
                    case ERROR_PLATFORM_ERROR:
                        errorString = "Platform API or system call failed.";
                        break;
                    case ERROR_UNSUPPORTED_OS:
                        errorString = "The current operating system is not supported by this feature or function.";
                        break;
                    case ERROR_MEMORY_ALLOCATION:
                        errorString = "Memory could not be allocated.";
                        break;
                    case ERROR_LIBRARY_UNAVAILABLE:
                        errorString = "Required library unavailable.";
                        break;
                    case ERROR_LIBRARY_FUNCTION_UNAVAILABLE:
                        errorString = "Required library function unavailable.";
                        break;
                }

                // The exception message is appended only when the error number is not ERROR_NONE
                // and an exception is present. A LicenseError built with number 0 and an exception
                // still reads just "No error.", and for any other number the text is the mapped
                // message, one space, then the exception's Message.
                if (_errorNumber != ERROR_NONE && _errorException != null)
                    errorString += " " + _errorException.Message;

                return errorString;
            }
        }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        public Exception ErrorException
        {
            get
            {
                // May be null. ErrorString has already folded its Message into the text for
                // nonzero error numbers.
                return _errorException;
            }
        }

        /// <summary>
        /// Gets the error string.
        /// </summary>
        public override string ToString()
        {
            // Produces the same text as ErrorString, including any appended exception message, so
            // string interpolation and logging show the full detail.
            return ErrorString;
        }

        /// <summary>
        /// Gets the web service error message for the extended error number of the given error.
        /// </summary>
        /// <param name="lastError">Last license error.</param>
        /// <returns>Web service error message.</returns>
        public static string GetWebServiceErrorMessage(LicenseError lastError)
        {
            // Throws NullReferenceException when lastError is null, because ExtendedErrorNumber is
            // read without a check. The extended number is 0 unless it was passed to a
            // constructor, and 0 maps to "Unknown".
            return GetWebServiceErrorMessage(lastError.ExtendedErrorNumber);
        }

        /// <summary>
        /// Gets the web service error message for the given extended error number.
        /// </summary>
        /// <param name="extendedErrorCode">Web service error code.</param>
        /// <returns>Web service error message.</returns>
        public static string GetWebServiceErrorMessage(int extendedErrorCode)
        {
            string message = "";
            // The extended codes are the service's own numbering and are separate from the ERROR_
            // constants of this class. Only 5000 through 5037 have their own texts.
            switch (extendedErrorCode)
            {
                case 5000:
                    message = "Invalid EncryptionKeyID";
                    break;
                case 5001:
                    message = "Encryption Required";
                    break;
                case 5002:
                    message = "Signature Required";
                    break;
                case 5003:
                    message = "Decryption Failure";
                    break;
                case 5004:
                    message = "Verification Failure";
                    break;
                case 5005:
                    message = "Invalid Parameters";
                    break;
                case 5006:
                    message = "Security Check Failure";
                    break;
                case 5007:
                    message = "Invalid ComputerID";
                    break;
                case 5008:
                    message = "Invalid Activation Data";
                    break;
                case 5009:
                    message = "Unregistered Customer";
                    break;
                case 5010:
                    message = "Invalid ProductID";
                    break;
                case 5011:
                    message = "Invalid ProdOptionID";
                    break;
                case 5012:
                    message = "Invalid Product Version";
                    break;
                case 5013:
                    message = "No Remaining Activations";
                    break;
                case 5014:
                    message = "Invalid Option Type";
                    break;
                case 5015:
                    message = "Invalid InstallationID";
                    break;
                case 5016:
                    message = "Deactivated Installation";
                    break;
                case 5017:
                    message = "Invalid License Status";
                    break;
                case 5018:
                    message = "No Remaining Deactivations";
                    break;
                case 5019:
                    message = "License Expired";
                    break;
                case 5020:
                    message = "Internal Authentication Failed";
                    break;
                case 5021:
                    message = "Invalid IP Address";
                    break;
                case 5022:
                    message = "Invalid System Time";
                    break;
                case 5023:
                    message = "Protection PLUS 5 SDK Access Not Enabled";
                    break;
                case 5024:
                    message = "Invalid Xml Document";
                    break;
                case 5025:
                    message = "Plug-in Failed";
                    break;
                case 5026:
                    message = "Plug-in Processing Failed";
                    break;
                case 5027:
                    message = "Invalid Network Session";
                    break;
                case 5028:
                    message = "No Network Seats Remaining";
                    break;
                case 5029:
                    message = "Invalid Trigger Code Data";
                    break;
                case 5030:
                    message = "Protection PLUS 5 SDK evaluation expired";
                    break;
                case 5031:
                    message = "SOLO Server evaluation expired";
                    break;
                case 5032:
                    message = "Access to the network floating licensing features in SOLO Server are not enabled";
                    break;
                case 5033:
                    message = "Account Closed";
                    break;
                case 5034:
                    message = "An invalid domain was used when trying to open a network session";
                    break;
                case 5035:
                    message = "The License Counter value is not valid";
                    break;
                case 5036:
                    message = "The Product Option is not configured for this feature";
                    break;
                case 5037:
                    message = "The License Counter could not be decremented further";
                    break;
                default:
                    // Codes that have no case are split by range. 6000 through 6999 inclusive give
                    // "Custom Error", and anything else, including 0, 4999, 5038 and 7000, gives
                    // "Unknown", so this method never returns an empty string.
                    if (extendedErrorCode >= 6000 && extendedErrorCode < 7000)
                        message = "Custom Error";
                    else
                        message = "Unknown";
                    break;
            }

            return message;
        }
    }
}
