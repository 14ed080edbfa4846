using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AlroVex.SI.Licensing
{
    /// <summary>
    /// Represents an organization group invitation with complete information for list display
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class OrganizationGroupInvitation
    {
        private string idField;

        private string inviteeEmailField;

        private string recipientNameField;

        private string inviterNameField;

        private string invitationStateField;

        private string organizationIdField;

        private string organizationNameField;

        private string invitationScopeInformationField;

        private string messageField;

        private System.DateTime createdAtField;

        private System.Nullable<System.DateTime> validFromField;

        private System.Nullable<System.DateTime> validUntilField;

        private string tokenField;

        /// <summary>
        /// Gets or sets the invitation ID
        /// </summary>
        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <summary>
        /// Gets or sets the email address of the invitee
        /// </summary>
        public string InviteeEmail
        {
            get
            {
                return this.inviteeEmailField;
            }
            set
            {
                this.inviteeEmailField = value;
            }
        }

        /// <summary>
        /// Gets or sets the recipient name (if provided)
        /// </summary>
        public string RecipientName
        {
            get
            {
                return this.recipientNameField;
            }
            set
            {
                this.recipientNameField = value;
            }
        }

        /// <summary>
        /// Gets or sets the inviter name (if provided)
        /// </summary>
        public string InviterName
        {
            get
            {
                return this.inviterNameField;
            }
            set
            {
                this.inviterNameField = value;
            }
        }

        /// <summary>
        /// Gets or sets the invitation state
        /// </summary>
        public string InvitationState
        {
            get
            {
                return this.invitationStateField;
            }
            set
            {
                this.invitationStateField = value;
            }
        }

        /// <summary>
        /// Gets or sets the organization ID
        /// </summary>
        public string OrganizationId
        {
            get
            {
                return this.organizationIdField;
            }
            set
            {
                this.organizationIdField = value;
            }
        }

        /// <summary>
        /// Gets or sets the organization name
        /// </summary>
        public string OrganizationName
        {
            get
            {
                return this.organizationNameField;
            }
            set
            {
                this.organizationNameField = value;
            }
        }

        /// <summary>
        /// Gets or sets the scope information for the invitation
        /// </summary>
        public string InvitationScopeInformation
        {
            get
            {
                return this.invitationScopeInformationField;
            }
            set
            {
                this.invitationScopeInformationField = value;
            }
        }

        /// <summary>
        /// Gets or sets the optional personal message from the inviter
        /// </summary>
        public string Message
        {
            get
            {
                return this.messageField;
            }
            set
            {
                this.messageField = value;
            }
        }

        /// <summary>
        /// Gets or sets when the invitation was created
        /// </summary>
        public System.DateTime CreatedAt
        {
            get
            {
                return this.createdAtField;
            }
            set
            {
                this.createdAtField = value;
            }
        }

        /// <summary>
        /// Gets or sets when the invitation becomes valid (optional)
        /// </summary>
        public System.Nullable<System.DateTime> ValidFrom
        {
            get
            {
                return this.validFromField;
            }
            set
            {
                this.validFromField = value;
            }
        }

        /// <summary>
        /// Gets or sets when the invitation expires (optional)
        /// </summary>
        public System.Nullable<System.DateTime> ValidUntil
        {
            get
            {
                return this.validUntilField;
            }
            set
            {
                this.validUntilField = value;
            }
        }

        /// <summary>
        /// Gets or sets the invitation token
        /// </summary>
        public string Token
        {
            get
            {
                return this.tokenField;
            }
            set
            {
                this.tokenField = value;
            }
        }

        /// <summary>
        /// Gets the display text for this invitation (for list display)
        /// Shows organization name, scope information, inviter or "Organization Invitation"
        /// </summary>
        public string DisplayText
        {
            get
            {
                // The order of fallbacks matters: the organization name comes first, then scope
                // information, then the inviter, then the fixed text. Null and empty strings are
                // both skipped.
                if (!string.IsNullOrEmpty(this.OrganizationName))
                {
                    return this.OrganizationName;
                }
                else if (!string.IsNullOrEmpty(this.InvitationScopeInformation))
                {
                    return this.InvitationScopeInformation;
                }
                else if (!string.IsNullOrEmpty(this.InviterName))
                {
                    return $"Invitation from {this.InviterName}";
                }
                else
                {
                    return "Organization Invitation";
                }
            }
        }

        /// <summary>
        /// Gets the detail text for this invitation (for list display secondary text)
        /// Shows the inviter and how long ago the invitation was sent
        /// </summary>
        public string DetailText
        {
            get
            {
                List<string> parts = new List<string>();

                if (!string.IsNullOrEmpty(this.InviterName))
                {
                    parts.Add($"From {this.InviterName}");
                }

                string timeAgo = this.GetTimeAgoText();
                if (!string.IsNullOrEmpty(timeAgo))
                {
                    parts.Add(timeAgo);
                }

                if (parts.Count > 0)
                {
                    // The separator is only used between the parts that are present. If both parts
                    // are missing the result is an empty string, so the UI gets no detail line.
                    return string.Join(" • ", parts);
                }

                // No extra details
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets a human-readable "time ago" string for the invitation creation date
        /// </summary>
        private string GetTimeAgoText()
        {
            // DateTime.MinValue means no creation time was set. An empty string is returned so
            // that DetailText leaves the time part out and TooltipText skips the "Sent" line.
            if (this.CreatedAt == DateTime.MinValue)
            {
                return string.Empty;
            }

            // CreatedAt is converted with ToUniversalTime before subtracting, so a Local or
            // Unspecified value is treated as local time and a Utc value is left unchanged.
            // Example: a local 09:00 creation in a UTC+2 zone becomes 07:00 UTC, and at 08:30 UTC
            // the result is "1 hour ago". If the creation time lies in the future, elapsed is
            // negative and the result is "Just now".
            TimeSpan elapsed = DateTime.UtcNow - this.CreatedAt.ToUniversalTime();

            if (elapsed.TotalMinutes < 1)
            {
                return "Just now";
            }

            // Values are truncated, not rounded. For example, 59.9 minutes gives "59 minutes ago"
            // and 60 minutes gives "1 hour ago".
            if (elapsed.TotalMinutes < 60)
            {
                int minutes = (int)elapsed.TotalMinutes;
                return minutes == 1 ? "1 minute ago" : $"{minutes} minutes ago";
            }

            if (elapsed.TotalHours < 24)
            {
                int hours = (int)elapsed.TotalHours;
                return hours == 1 ? "1 hour ago" : $"{hours} hours ago";
            }

            if (elapsed.TotalDays < 7)
            {
                int days = (int)elapsed.TotalDays;
                // Exactly one whole day, from 24 up to but not including 48 hours, shows
                // "Yesterday" instead of "1 day ago".
                return days == 1 ? "Yesterday" : $"{days} days ago";
            }

            if (elapsed.TotalDays < 30)
            {
                // Weeks cover day 7 up to but not including day 30, so at most "4 weeks ago". For
                // example, 29 days gives 29 / 7 = 4.
                int weeks = (int)(elapsed.TotalDays / 7);
                return weeks == 1 ? "1 week ago" : $"{weeks} weeks ago";
            }

            if (elapsed.TotalDays < 365)
            {
                // A month is counted as 30 days, from day 30 up to but not including day 365. For
                // example, 364 days gives 12, so "12 months ago" can appear before the switch to a
                // date.
                int months = (int)(elapsed.TotalDays / 30);
                return months == 1 ? "1 month ago" : $"{months} months ago";
            }

            // From one year onward an absolute date is shown in local time, for example "3 Feb
            // 2021", with month names from the current culture.
            return this.CreatedAt.ToLocalTime().ToString("d MMM yyyy");
        }

        /// <summary>
        /// Gets the tooltip text for this invitation (shows more detail)
        /// </summary>
        public string TooltipText
        {
            get
            {
                var tip = new System.Text.StringBuilder();

                if (!string.IsNullOrEmpty(this.OrganizationName))
                {
                    tip.AppendLine($"Organization: {this.OrganizationName}");
                }

                if (!string.IsNullOrEmpty(this.InviterName))
                {
                    tip.AppendLine($"Invited by: {this.InviterName}");
                }

                if (!string.IsNullOrEmpty(this.InviteeEmail))
                {
                    tip.AppendLine($"To: {this.InviteeEmail}");
                }

                if (this.CreatedAt != DateTime.MinValue)
                {
                    tip.AppendLine($"Sent: {this.CreatedAt.ToLocalTime():g} ({this.GetTimeAgoText()})");
                }

                if (this.ValidUntil.HasValue)
                {
                    // ValidUntil is subtracted from UtcNow as it stands, with no ToUniversalTime,
                    // so the value is taken to be UTC already. A past expiry gives a negative span
                    // and falls through to "soon".
                    TimeSpan until = this.ValidUntil.Value - DateTime.UtcNow;
                    // Every test uses "greater than". A span of exactly 1 day, or 1.5 hours, does
                    // not meet the days test and shows "in 1 hours". Spans of 1 hour or less show
                    // "soon". The first two branches give the same text.
                    string untilText = until.TotalDays > 7 ? $"in {(int)until.TotalDays} days" :
                                     until.TotalDays > 1 ? $"in {(int)until.TotalDays} days" :
                                     until.TotalHours > 1 ? $"in {(int)until.TotalHours} hours" : "soon";
                    tip.AppendLine($"Expires: {this.ValidUntil.Value.ToLocalTime():g} ({untilText})");
                }

                if (!string.IsNullOrEmpty(this.Message))
                {
                    // A blank line sets the message apart from the header lines above it.
                    tip.AppendLine();
                    tip.AppendLine($"Message: \"{this.Message}\"");
                }

                // Scope information is left out when it equals the organization name. This keeps
                // the same text from appearing twice when DisplayText already fell back to the
                // organization name.
                if (!string.IsNullOrEmpty(this.InvitationScopeInformation) && this.InvitationScopeInformation != this.OrganizationName)
                {
                    tip.AppendLine();
                    tip.AppendLine($"Details: {this.InvitationScopeInformation}");
                }

                // TrimEnd removes the trailing newline left by the last AppendLine. If nothing was
                // appended the result is an empty string.
                return tip.ToString().TrimEnd();
            }
        }

        /// <summary>
        /// Gets the end of validity as ISO 8601 text, or empty when the invitation has none
        /// </summary>
        public string ValidUntilString => this.ValidUntil.HasValue ? this.ValidUntil.Value.ToString("o") : string.Empty;

        /// <summary>
        /// Gets whether this invitation has a personal message
        /// </summary>
        public bool HasMessage => !string.IsNullOrEmpty(this.Message);

        /// <summary>
        /// Gets whether this invitation is about to expire (within 7 days)
        /// </summary>
        public bool IsExpiringSoon
        {
            get
            {
                if (!this.ValidUntil.HasValue)
                    return false;

                TimeSpan remaining = this.ValidUntil.Value - DateTime.UtcNow;
                // Both ends of the range are kept. At 0 or below the invitation counts as expired,
                // not expiring soon. At exactly 7.0 days it still counts as expiring soon.
                return remaining.TotalDays <= 7 && remaining.TotalDays > 0;
            }
        }

        /// <summary>
        /// A persistent invitation has no end of validity.
        /// </summary>
        public bool IsPersistent => !this.ValidUntil.HasValue;

        /// <summary>
        /// Gets whether invitation is in pending state (no state yet, created or delivery requested)
        /// </summary>
        public bool IsPending
        {
            get
            {
                // A missing state counts as pending, so an invitation with no state still gets the
                // "Pending" status label.
                if (string.IsNullOrEmpty(this.InvitationState))
                    return true;

                // State names are compared without regard to case, so "Created" and "created" both
                // match. Any state other than the ones checked here or in the properties below is
                // neither pending nor any other status, yet StatusText still shows it as
                // "Pending".
                return this.InvitationState.Equals("created", StringComparison.OrdinalIgnoreCase) ||
                       this.InvitationState.Equals("deliveryRequested", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets whether invitation has been accepted
        /// </summary>
        public bool IsAccepted
        {
            get
            {
                if (string.IsNullOrEmpty(this.InvitationState))
                    return false;

                return this.InvitationState.Equals("accepted", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets whether invitation has been declined
        /// </summary>
        public bool IsDeclined
        {
            get
            {
                if (string.IsNullOrEmpty(this.InvitationState))
                    return false;

                return this.InvitationState.Equals("declined", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets whether invitation has been revoked/cancelled by inviter
        /// </summary>
        public bool IsRevoked
        {
            get
            {
                if (string.IsNullOrEmpty(this.InvitationState))
                    return false;

                return this.InvitationState.Equals("revoked", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets a human-readable text for the invitation status (for chip/badge display)
        /// </summary>
        public string StatusText
        {
            get
            {
                // The order of checks decides the label only if more than one flag could be true.
                // Any state that is not accepted, declined or revoked falls through to "Pending".
                if (this.IsAccepted)
                    return "Accepted";
                else if (this.IsDeclined)
                    return "Declined";
                else if (this.IsRevoked)
                    return "Revoked";
                else
                    return "Pending";
            }
        }
    }
}
