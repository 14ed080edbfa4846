/*
 * Contract for building a plain-text request and processing an XmlNode response passed by
 * reference.
 */
using System;
using System.Xml;

namespace com.garravan.Client.WebService
{
    public interface IWebServiceCall
    {
        String GeneratePlainTextRequest();
        Boolean ProcessResponse(ref XmlNode response);
    }
}
