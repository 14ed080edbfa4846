using System.Collections.Generic;

namespace com.garravan.Client.Licensing
{
	/// <summary>
	/// Represents a <see cref="SystemValidation"/> of a license's product and product option.
	/// </summary>
	public class LicenseProductValidation : SystemValidation
	{
		#region Private Fields

		/// <summary>
		/// Set once by the constructor; Validate reads its Product and ProductOption, so a null
		/// license fails there rather than at construction.
		/// </summary>
		private License license;
		private List<int> validProductIDs;
		private List<int> validProductOptionIDs;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseProductValidation"/> class.
		/// </summary>
		/// <param name="license">
		/// The license to validate.
		/// </param>
		/// <param name="validProductID">
		/// The valid product ID.
		/// </param>
		public LicenseProductValidation(License license, int validProductID)
		{
			// Both lists are always created, so Validate can test Count without a null check, even
			// when no option IDs are given.
			validProductIDs = new List<int>();
			validProductOptionIDs = new List<int>();

			this.license = license;
			this.validProductIDs.Add(validProductID);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseProductValidation"/> class.
		/// </summary>
		/// <param name="license">
		/// The license to validate.
		/// </param>
		/// <param name="validProductID">
		/// The valid product ID.
		/// </param>
		/// <param name="validProductOptionID">
		/// The valid product option ID.
		/// </param>
		public LicenseProductValidation(License license, int validProductID, int validProductOptionID)
		{
			validProductIDs = new List<int>();
			validProductOptionIDs = new List<int>();

			this.license = license;
			this.validProductIDs.Add(validProductID);
			this.validProductOptionIDs.Add(validProductOptionID);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseProductValidation"/> class.
		/// </summary>
		/// <param name="license">
		/// The license to validate.
		/// </param>
		/// <param name="validProductIDs">
		/// The valid product IDs.
		/// </param>
		public LicenseProductValidation(License license, IEnumerable<int> validProductIDs)
		{
			this.validProductIDs = new List<int>();
			validProductOptionIDs = new List<int>();

			this.license = license;

			// The caller's sequence is copied here, so later changes to it do not affect this
			// validation. A null sequence throws here.
			foreach (int id in validProductIDs)
			{
				this.validProductIDs.Add(id);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseProductValidation"/> class.
		/// </summary>
		/// <param name="license">
		/// The license to validate.
		/// </param>
		/// <param name="validProductID">
		/// The valid product ID.
		/// </param>
		/// <param name="validProductOptionIDs">
		/// The valid product option IDs.
		/// </param>
		public LicenseProductValidation(License license, int validProductID, IEnumerable<int> validProductOptionIDs)
		{
			validProductIDs = new List<int>();
			this.validProductOptionIDs = new List<int>();

			this.license = license;
			this.validProductIDs.Add(validProductID);

			foreach (int id in validProductOptionIDs)
			{
				this.validProductOptionIDs.Add(id);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseProductValidation"/> class.
		/// </summary>
		/// <param name="license">
		/// The license to validate.
		/// </param>
		/// <param name="validProductIDs">
		/// The valid product IDs.
		/// </param>
		/// <param name="validProductOptionIDs">
		/// The valid product option IDs.
		/// </param>
		public LicenseProductValidation(License license, IEnumerable<int> validProductIDs, IEnumerable<int> validProductOptionIDs)
		{
			this.validProductIDs = new List<int>();
			this.validProductOptionIDs = new List<int>();

			this.license = license;
			
			foreach (int id in validProductIDs)
			{
				this.validProductIDs.Add(id);
			}
			
			foreach (int id in validProductOptionIDs)
			{
				this.validProductOptionIDs.Add(id);
			}
		}

		#endregion

		#region Method

		/// <summary>
		/// Validates the license.
		/// </summary>
		/// <returns>
		/// <c>true</c> if validation is successful; otherwise, <c>false</c>.
		/// </returns>
		public override bool Validate()
		{
			// Reset first so a result left over from an earlier call is never reported after a
			// later success.
			this.LicenseError = new LicenseError(0);

			// An empty product list accepts any product.
			if (this.validProductIDs.Count == 0)
				return true;

			// A product appearing more than once in the list changes nothing, since the loop stops
			// at the first match.
			bool validProductValid = false;

			// Evaluate the valid product list from the validation context.
			foreach (int validProductID in this.validProductIDs)
			{
				if (validProductID == this.license.Product.ProductID)
				{
					validProductValid = true;
					break;
				}
			}

			if (!validProductValid)
			{
				// A product mismatch is reported before options are looked at, so 9022 only
				// appears when the product itself matched.
				this.LicenseError = new LicenseError(9021);
				return false;
			}

			// With no option IDs any option of a matching product passes, and the license's
			// ProductOption is never read.
			if (validProductOptionIDs.Count == 0)
				return true;

			// The license has at least one required valid option, the license's
			//	product option must match one of those IDs.
			bool validOptionValid = false;

			foreach (int optionID in validProductOptionIDs)
			{
				if (optionID == this.license.ProductOption.ProdOptionID)
				{
					validOptionValid = true;
					break;
				}
			}

			if (validOptionValid)
				return true;

			// Reached only when the product matched and option IDs were given, but none equals the
			// license's option.
			this.LicenseError = new LicenseError(9022);
			return false;
		}

		#endregion
	}
}
