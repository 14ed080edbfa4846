namespace com.garravan.Client.Licensing
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Represents a <see cref="SystemValidation"/> that validates that the system hardware 
	/// matches the expected hardware.  The match can be at least one or an exact
	/// number of matches.
	/// </summary>
	public class SystemIdentifierValidation : SystemValidation
	{
		#region Constants

		/// <summary>
		/// The required matches value for an exact match.
		/// </summary>
		public const int REQUIRE_EXACT_MATCH = -1;

		/// <summary>
		/// The required matches value for at least one match.
		/// </summary>
		public const int REQUIRE_AT_LEAST_ONE_MATCH = 1;

		#endregion

		#region Private Fields

		private List<SystemIdentifier> authorizedIdentifiers;
		private List<SystemIdentifier> currentIdentifiers;
		private int requiredMatches;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemIdentifierValidation"/> class.
		/// </summary>
		public SystemIdentifierValidation()
		{
			this.authorizedIdentifiers = new List<SystemIdentifier>();
			this.currentIdentifiers    = new List<SystemIdentifier>();
			// Requiring an exact match is the default, so every authorized identifier must be
			// found.
			this.requiredMatches       = REQUIRE_EXACT_MATCH;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemIdentifierValidation"/> class.
		/// </summary>
		/// <param name="authorizedIdentifiers">
		/// The list of authorized system identifiers.
		/// </param>
		/// <param name="currentIdentifiers">
		/// The list of current system identifiers to compare.
		/// </param>
		/// <param name="requiredMatches">
		/// The number of authorized identifiers that must match with the current 
		/// identifiers for the validation to pass.  A value of 
		/// <see cref="REQUIRE_EXACT_MATCH"/> (default) will require an exact
		/// number of matches to authorized identifiers.  A value of
		/// <see cref="REQUIRE_AT_LEAST_ONE_MATCH"/> will require a least one 
		/// match of the identifiers.
		/// </param>
		public SystemIdentifierValidation(List<SystemIdentifier> authorizedIdentifiers,
		                                  List<SystemIdentifier> currentIdentifiers,
		                                  int                    requiredMatches)
		{
			this.authorizedIdentifiers = new List<SystemIdentifier>();
			this.currentIdentifiers    = new List<SystemIdentifier>();
			this.requiredMatches       = REQUIRE_EXACT_MATCH;

			// The caller's lists are kept as the same objects, not copied, so changes made to them
			// later are seen by Validate.
			this.authorizedIdentifiers = authorizedIdentifiers;
			this.currentIdentifiers    = currentIdentifiers;
			this.requiredMatches       = requiredMatches;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the number of matching identifiers required for a valid validation.
		/// </summary>
		public int RequiredMatches
		{
			get { return this.requiredMatches; }
			set { this.requiredMatches = value; }
		}

		/// <summary>
		/// Gets or sets the authorized identifiers.
		/// </summary>
		public List<SystemIdentifier> AuthorizedIdentifiers
		{
			get { return this.authorizedIdentifiers; }
			set { this.authorizedIdentifiers = value; }
		}

		/// <summary>
		/// Gets or sets the current identifiers.
		/// </summary>
		public List<SystemIdentifier> CurrentIdentifiers
		{
			get { return this.currentIdentifiers; }
			set { this.currentIdentifiers = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Validates the license.
		/// </summary>
		/// <returns>
		/// <c>true</c> if validation is successful; otherwise, <c>false</c>.
		/// </returns>
		public override bool Validate()
		{
			return this.Validate(string.Empty);
		}

		/// <summary>
		/// Validates the license.
		/// </summary>
		/// <param name="identifierType">
		/// The identifier type to restrict validation.  If the <paramref name="identifierType"/> 
		/// is empty or <c>null</c>, all identifiers of every type will be compared.
		/// </param>
		/// <returns>
		/// <c>true</c> if validation is successful; otherwise, <c>false</c>.
		/// </returns>
		public bool Validate(string identifierType)
		{
			int matchCount  = 0;
			int validations = 0;

			// Check for required matches without any authorized identifiers.
			if (this.requiredMatches != 0)
			{
				// Any nonzero requirement, exact match included, fails when nothing is authorized.
				// Only a requirement of 0 passes with an empty list.
				if (this.authorizedIdentifiers.Count == 0)
				{
					this.LicenseError = new LicenseError(9400);
					return false;
				}
			}

			foreach (SystemIdentifier authorized in this.authorizedIdentifiers)
			{
				// Count the authorized identifiers of the restricted type.
				if (!string.IsNullOrEmpty(identifierType))
				{
					// Type comparison is ordinal, so it is case-sensitive.
					if (authorized.Type.Equals(identifierType, StringComparison.Ordinal))
						validations++;
				}

				// Each authorized identifier counts at most once, because the inner loop stops at
				// its first match; duplicate current identifiers therefore add nothing.
				foreach (SystemIdentifier current in this.currentIdentifiers)
				{
					if (!string.IsNullOrEmpty(identifierType))
					{
						if (!current.Type.Equals(identifierType, StringComparison.Ordinal))
							continue;
					}

					// Uses the == operator of SystemIdentifier, which is reference equality unless
					// that type overloads it.
					if (authorized == current)
					{
						matchCount++;
						break;
					}
				}
			}

			// Reset only after the early 9400 return, so an empty authorized list keeps its error.
			this.LicenseError = new LicenseError(0);

			bool valid;

			if (this.requiredMatches == SystemIdentifierValidation.REQUIRE_EXACT_MATCH)
			{
				// With a type filter the target is the number of authorized identifiers of that
				// type. For example, 3 authorized with 2 of the given type need 2 matches.
				if (string.IsNullOrEmpty(identifierType))
					valid = (matchCount == this.authorizedIdentifiers.Count);
				else
					valid = (matchCount == validations);
			}
			else
			{
				// A requirement above the number of authorized identifiers can never be met. Any
				// negative value other than the exact-match constant always passes.
				valid = (matchCount >= this.requiredMatches);
			}

			if (valid)
				return true;

			this.LicenseError = new LicenseError(9400);
			return false;
		}

		#endregion
	}
}
