using System;
using System.Security.Cryptography;
using System.Xml;
using System.Web;
using System.Net.Cache;

namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
   /// <summary>
   /// Posts evaluation registration fields to a web form and exposes the returned registration
   /// number through RegistrationID.
   /// </summary>
   public class PostEvalData : AutomationClientWebFormCall
   {
      /// <summary>
      /// Creates an instance of the PostEvalData object.
      /// </summary>
      /// <param name="url">URL of the page to request.</param>
      public PostEvalData(string url) : base(url, com.garravan.Client.WebService.WebFormCallHttpMethod.Post)
      {
         // Every text field starts as "" so CallWebForm's IsNullOrEmpty checks skip unset fields;
         // setting one to null later behaves the same as leaving it empty.
         this.CompanyName = "";
         this.Email = "";
         this.FirstName = "";
         this.LastName = "";
         this.Address1 = "";
         this.Address2 = "";
         this.City = "";
         this.StateProvince = "";
         this.PostalCode = "";
         this.Country = "";
         this.Phone = "";
         this.Source = "";
         this.UserDefinedString1 = "";
         this.UserDefinedString2 = "";
         this.UserDefinedString3 = "";
         this.UserDefinedString4 = "";
         this.UserDefinedString5 = "";
         this.UserDefinedString6 = "";
         this.UserDefinedString7 = "";
      }

      /// <summary>
      /// Overrides the response module calling to be able to ensure return function was called successfully and parse response.
      /// </summary>
      public override bool CallWebForm()
      {
         // Fields are added to PostValues before validation, so if ProductID or Email is rejected,
         // FromApp (and ProductID) are already in the collection when the method returns false.
         PostValues.Add("FromApp", "true");

         // Zero and negative values are rejected before any request is sent; the failure is
         // reported through LastException and a false return rather than a throw.
         if (ProductID < 1)
         {
            LastException = new System.ArgumentException("A valid Product ID is required.");
            return false;
         }

         // XmlConvert formats the number independently of the current culture, so a value like
         // 1234 is always sent as "1234" with no group separators.
         PostValues.Add("ProductID", System.Xml.XmlConvert.ToString(ProductID));

         // Only null or "" is rejected; whitespace or a malformed address is passed through to the
         // form as is.
         if (string.IsNullOrEmpty(Email))
         {
            LastException = new System.ArgumentException("A valid Email Address is required.");
            return false;
         }

         PostValues.Add("Email", Email);

         if (!string.IsNullOrEmpty(CompanyName)) PostValues.Add("CompanyName", CompanyName);

         // A DistributorID of zero or less is treated as unset and the field is left out of the
         // post.
         if (DistributorID > 0) PostValues.Add("DistributorID", System.Xml.XmlConvert.ToString(DistributorID));

		   if (!string.IsNullOrEmpty(FirstName))  PostValues.Add("FirstName", FirstName);

         if (!string.IsNullOrEmpty(LastName)) PostValues.Add("LastName", LastName);

         if (!string.IsNullOrEmpty(Address1)) PostValues.Add("Address1", Address1);

         if (!string.IsNullOrEmpty(Address2)) PostValues.Add("Address2", Address2);

         if (!string.IsNullOrEmpty(City)) PostValues.Add("City", City);

         if (!string.IsNullOrEmpty(StateProvince)) PostValues.Add("StateProvince", StateProvince);

         if (!string.IsNullOrEmpty(PostalCode)) PostValues.Add("PostalCode", PostalCode);

         if (!string.IsNullOrEmpty(Country)) PostValues.Add("Country", Country);

         if (!string.IsNullOrEmpty(Phone)) PostValues.Add("Phone", Phone);

         if (!string.IsNullOrEmpty(Source)) PostValues.Add("Source", Source);

         // The first five user-defined strings post under ud1 to ud5, while the sixth and seventh
         // use Misc6 and Misc7; these names are the keys the form receives.
         if (!string.IsNullOrEmpty(UserDefinedString1)) PostValues.Add("ud1", UserDefinedString1);

         if (!string.IsNullOrEmpty(UserDefinedString2)) PostValues.Add("ud2", UserDefinedString2);

         if (!string.IsNullOrEmpty(UserDefinedString3)) PostValues.Add("ud3", UserDefinedString3);

         if (!string.IsNullOrEmpty(UserDefinedString4)) PostValues.Add("ud4", UserDefinedString4);

         if (!string.IsNullOrEmpty(UserDefinedString5)) PostValues.Add("ud5", UserDefinedString5);

         if (!string.IsNullOrEmpty(UserDefinedString6)) PostValues.Add("Misc6", UserDefinedString6);

         if (!string.IsNullOrEmpty(UserDefinedString7)) PostValues.Add("Misc7", UserDefinedString7);

         // A failed base call returns false immediately, leaving RegistrationID unchanged.
         if (!base.CallWebForm()) return false;

         int keyValue = 0;

         // The marker text, including the trailing space, must match the reply exactly or the
         // registration number is not found.
         bool parsed = TryParseValueFromResponse("Registration id = ", out keyValue);

         // RegistrationID is set even when parsing fails, so it holds whatever
         // TryParseValueFromResponse wrote to keyValue rather than a value left over from an
         // earlier call.
         RegistrationID = keyValue;

         if (!parsed)
         {
            // Error code 8 marks a form call that succeeded but whose reply had no readable
            // "Registration id = " value; LastException is not set on this path.
            AutomationClientErrorCode = 8;
            return false;
         }

         return true;
      }

      #region Proerpties
      /// <summary>
      /// Product ID of the developer's product.
      /// </summary>
      public int ProductID { get; set; }

      /// <summary>
      /// Company name
      /// </summary>
      public string CompanyName { get; set; }

      /// <summary>
      /// Sales rep/distributor/affiliate ID.
      /// </summary>
      public int DistributorID { get; set; }

      /// <summary>
      /// Home email address for customer. Required.
      /// </summary>
      public string Email { get; set; }

      /// <summary>
      /// Registration first name.
      /// </summary>
      public string FirstName { get; set; }

      /// <summary>
      /// Registration Last Name.
      /// </summary>
      public string LastName { get; set; }

      /// <summary>
      /// Street Address #1
      /// </summary>
      public string Address1 { get; set; }

      /// <summary>
      /// Street Address Line #2 of address.
      /// </summary>
      public string Address2 { get; set; }

      /// <summary>
      /// City Name
      /// </summary>
      public string City { get; set; }

      /// <summary>
      /// State or Province
      /// </summary>
      public string StateProvince { get; set; }

      /// <summary>
      /// Zip Postal Code
      /// </summary>
      public string PostalCode { get; set; }

      /// <summary>
      /// Name of the home country.
      /// </summary>
      public string Country { get; set; }

      /// <summary>
      /// Phone Number
      /// </summary>
      public string Phone { get; set; }

      /// <summary>
      /// How they found out about your software
      /// </summary>
      public string Source { get; set; }

      /// <summary>
      /// Generic user defined string #1
      /// </summary>
      public string UserDefinedString1 { get; set; }

      /// <summary>
      /// Generic user defined string #2
      /// </summary>
      public string UserDefinedString2 { get; set; }

      /// <summary>
      /// Generic user defined string #3
      /// </summary>
      public string UserDefinedString3 { get; set; }

      /// <summary>
      /// Generic user defined string #4
      /// </summary>
      public string UserDefinedString4 { get; set; }

      /// <summary>
      /// Generic user defined string #5
      /// </summary>
      public string UserDefinedString5 { get; set; }

      /// <summary>
      /// Generic user defined string #6
      /// </summary>
      public string UserDefinedString6 { get; set; }

      /// <summary>
      /// Generic user defined string #7
      /// </summary>
      public string UserDefinedString7 { get; set; }

      /// <summary>
      /// Returns the resulting Registration ID after this object is called.
      /// </summary>
      public int RegistrationID { get; private set; }
      #endregion
   }
}
