using System.Runtime.InteropServices;
namespace AlroVex.SI.Licensing;

/// <summary>
/// Hidden from COM, unlike the seat pool option class, which carries a fixed Guid.
/// </summary>
[ComVisible(false)]
public class InvitationTokenResponse
{
    /// <summary>
    /// Both fields start null until assigned.
    /// </summary>
    private string email;

    private string token;

    public string Email
    {
        get
        {
            return email;
        }
        set
        {
            email = value;
        }
    }

    public string Token
    {
        get
        {
            return token;
        }
        set
        {
            token = value;
        }
    }

    /// <summary>
    /// Whether the invitation can be processed.
    /// </summary>
    public bool IsValid { get; set; }

    /// <summary>
    /// Why the invitation cannot be processed; null when it can.
    /// </summary>
    public string Message { get; set; }
}
