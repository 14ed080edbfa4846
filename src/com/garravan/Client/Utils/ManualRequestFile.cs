using System;
using System.Text;
using System.Resources;
using System.IO;

namespace com.garravan.Client.Utils
{
	/// <summary>
	/// Manual request file processor.
	/// </summary>
	public class ManualRequestFile
	{
		private string _requestData;
		private string _requestFilePath;
		private string _requestFormUrl;
		private string _markupTop;
		private string _markupBottom;

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="Client.Utils.ManualRequestFile"/> class.
		/// </summary>
		/// <param name="requestData">XML data.</param>
		/// <param name="requestFilePath">Request file path.</param>
		public ManualRequestFile(string requestData, string requestFilePath)
		{
			_requestData = string.Empty;
			_requestFilePath = string.Empty;
			_requestFormUrl = @"https://secure.licensing-service.example/solo/customers/ManualRequest.aspx";
			// The markup is built once here; a subclass overriding MarkupTop or MarkupBottom
			// replaces what ToString uses.
			_markupTop = GetMarkupTop();
			_markupBottom = GetMarkupBottom();
			// These go through the setters, so the stored values are exactly what the caller
			// passed, null included.
			RequestData = requestData;
			RequestFilePath = requestFilePath;
		}

		/// <summary>
		/// Save this instance.
		/// </summary>
		public void Save()
		{
			// The whole page is written in one call and replaces any existing file at that path.
			File.WriteAllText(RequestFilePath, ToString());
		}

		/// <summary>
		/// Gets or sets the request data.
		/// </summary>
		/// <value>The request data.</value>
		public string RequestData
		{
			set
			{
				_requestData = value;
			}
			get
			{
				return _requestData;
			}
		}

		/// <summary>
		/// Gets or sets the request file path.
		/// </summary>
		/// <value>The request file path.</value>
		public string RequestFilePath
		{
			set
			{
				_requestFilePath = value;
			}
			get
			{
				return _requestFilePath;
			}
		}

		/// <summary>
		/// Gets or sets the markup top.
		/// </summary>
		/// <value>The markup top.</value>
		public virtual string MarkupTop
		{
			set
			{
				_markupTop = value;
			}
			get
			{
				return _markupTop;
			}
		}

		/// <summary>
		/// Gets or sets the markup bottom.
		/// </summary>
		/// <value>The markup bottom.</value>
		public virtual string MarkupBottom
		{
			set
			{
				_markupBottom = value;
			}
			get
			{
				return _markupBottom;
			}
		}

		/// <summary>
		/// Gets or sets the request form URL.
		/// </summary>
		/// <value>The request form URL.</value>
		public virtual string RequestFormUrl
		{
			set
			{
				_requestFormUrl = value;
			}
			get
			{
				return _requestFormUrl;
			}
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="Client.Utils.ManualRequestFile"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current
		/// <see cref="Client.Utils.ManualRequestFile"/>.</returns>
		public override string ToString()
		{
			// The order matters: the head holds the script that submits the form, and the form has
			// to sit between the body tags.
			return String.Format("{0}{1}{2}", MarkupTop, FormMarkup, MarkupBottom);
		}

		/// <summary>
		/// Gets the form markup.
		/// </summary>
		/// <value>The form markup.</value>
		protected virtual string FormMarkup
		{
			get
			{
				StringBuilder form = new StringBuilder();

				// RequestFormUrl is inserted without encoding, so a value containing a double
				// quote breaks the action attribute.
				form.AppendLine(@"<form method=""post"" action=""" + RequestFormUrl + @""" id=""ManualRequestForm""> ");
				// The request travels as a hidden textarea field named xmlRequest; the posted
				// value is the decoded text, so the server receives the original data.
				form.AppendLine(@"<textarea id=""xmlRequest"" name=""xmlRequest"" style=""display: none; visibility: hidden;"">" + XmlEncode(_requestData) + "</textarea>");
				form.AppendLine(@"     <input type=""submit"" value=""Download"" />");
				form.AppendLine(@"</form>");

				return form.ToString();
			}
		}

		static private string XmlEncode(string data)
		{
			// The ampersand has to be replaced first; otherwise the entities added for < and >
			// would be escaped a second time, so "<" would become "&amp;lt;".
			return data.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
		}

		static private string GetMarkupTop()
		{
			StringBuilder header = new StringBuilder();

			header.AppendLine("<!DOCTYPE html>");
			header.AppendLine(@"<html xmlns=""http://www.w3.org/1999/xhtml"" xml:lang=""en"" lang=""en"">");
			header.AppendLine("<head>");
			header.AppendLine("    <title>Manual Request</title>");
			header.AppendLine(@"    <meta http-equiv=""Content-Type"" content=""text/html; charset=iso-8859-1"" />");
			header.AppendLine("    <style type=\"text/css\">");
			header.AppendLine("    body {");
			header.AppendLine("        font-family: Verdana, Sans-Serif;");
			header.AppendLine("        font-size: 10pt;");
			header.AppendLine("    }");
			header.AppendLine("    </style>");
			header.AppendLine("    <script type=\"text/javascript\">");
			// The page posts itself on load; the Download button is there as a fallback when
			// scripts do not run.
			header.AppendLine("        window.onload = function() {");
			header.AppendLine("            var form = document.getElementById(\"ManualRequestForm\");");
			header.AppendLine("");
			header.AppendLine("            if (null != form)");
			header.AppendLine("                form.submit();");
			header.AppendLine("        }");
			header.AppendLine("    </script>");
			header.AppendLine("</head>");
			header.AppendLine("<body>");
			header.AppendLine(@"<p>If you are not prompted to download shortly, please click the Download button below.</p>");

			return header.ToString();
		}

		static private string GetMarkupBottom()
		{
			StringBuilder footer = new StringBuilder();

			footer.AppendLine("</body>");
			footer.AppendLine("</html>");

			return footer.ToString();
		}
	}
}
