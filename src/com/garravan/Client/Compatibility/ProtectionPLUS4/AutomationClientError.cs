/*
 * Enumerates the error codes an automation client can report, starting with SWKERR_NONE at 0 and
 * covering socket, proxy, WinINet, file, cryptographic, web service and log failures. No member
 * has an explicit value, so each code is its position counted from zero, which is what the
 * trailing comments record. Inserting, removing or reordering a member would change the number of
 * every member after it.
 */
namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
    public enum AutomationClientError
    {
        /// <summary>
        /// Because this member is 0, it is the value a default-initialized AutomationClientError
        /// holds.
        /// </summary>
        SWKERR_NONE /*0*/,
        SWKERR_WINSOCK_STARTUP_ERROR /*1*/,
        SWKERR_WINSOCK_CANNOT_RESOLVE_HOST /*2*/,
        SWKERR_WINSOCK_CANNOT_CREATE_SOCKET /*3*/,
        SWKERR_WINSOCK_CANNOT_CONNECT_TO_SERVER /*4*/,
        SWKERR_WINSOCK_CANNOT_SEND_DATA /*5*/,
        SWKERR_WINSOCK_CANNOT_READ_DATA /*6*/,
        SWKERR_NO_MORE_SOFTWARE_KEYS_AVAILABLE /*7*/,
        SWKERR_INVALID_SERVER_RESPONSE /*8*/,
        SWKERR_CANNOT_ALLOCATE_MEMORY /*9*/,
        SWKERR_WINSOCK_CANNOT_RESOLVE_PROXY /*10*/,
        SWKERR_WININET_UNAVAILABLE /*11*/,
        SWKERR_WININET_FUNCTION_UNAVAILABLE /*12*/,
        SWKERR_NO_CONNECTION /*13*/,
        SWKERR_INTERNAL_ERROR /*14*/,
        SWKERR_WINSOCK_CONNECT_ERROR /*15*/,
        SWKERR_WINSOCK_BUFFER_OVERFLOW /*16*/,
        SWKERR_PARTIAL_CONNECTION /*17*/,
        SWKERR_INVALID_PROXY_LOGIN /*18*/,
        SWKERR_SERVER_DOWN /*19*/,
        SWKERR_FILE_ERROR /*20*/,
        SWKERR_FTP_FILENOTFOUND /*21*/,
        SWKERR_CANCEL /*22*/,
        SWKERR_ERROR_CREATING_WINDOW /*23*/,
        SWKERR_COULD_NOT_CREATE_FILE /*24*/,
        SWKERR_ITEMNOTFOUND /*25*/,
        SWKERR_INVALIDPASSWORD /*26*/,
        SWKERR_UPLOADFAILED /*27*/,
        SWKERR_CONNECTION_TIMEOUT /*28*/,
        SWKERR_OS_INVALID /*29*/,
        SWKERR_INVALID_PARAMETERS /*=30*/,
        SWKERR_HTTP_FILENOTFOUND /*31*/,
        SWKERR_ENCRYPTION_FAILED /*32*/,
        SWKERR_SIGNING_FAILED /*33*/,
        SWKERR_DECRYPTION_FAILED /*34*/,
        SWKERR_VERIFICATION_FAILED /*35*/,
        SWKERR_CANONICALIZATION_FAILED /*36*/,
        SWKERR_WEBSERVICE_RETURNED_FAILURE /*37*/,
        SWKERR_LOG_ENTRYNOTFOUND /*38*/,
        SWKERR_LOG_CANNOT_ERASE /*39*/,
        SWKERR_LOG_CANNOT_OPEN /*40*/,
        /// <summary>
        /// As the last member this is 41, so appending a new code after it leaves every existing
        /// number unchanged.
        /// </summary>
        SWKERR_CANNOT_PARSE_RESPONSE /*41*/
    }
}
