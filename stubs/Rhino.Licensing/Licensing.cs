// Stands in for Rhino.Licensing: a licence validator checking the licence's XML signature.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Rhino.Licensing
{
    public enum LicenseType
    {
        None,
        Trial,
        Standard,
        Personal,
        Floating,
        Subscription
    }

    public class RhinoLicensingException : Exception
    {
    }

    public class LicenseNotFoundException : RhinoLicensingException
    {
    }

    /// <summary>
    /// Validates a licence given as text:
    /// &lt;license id="GUID" expiration="ISO date" type="Trial|Standard|..." ExtraName="value" ...&gt;
    /// &lt;name&gt;owner&lt;/name&gt; and an enveloped XML signature of the whole document &lt;/license&gt;.
    /// </summary>
    public class MemoryLicenseValidator : IDisposable
    {
        readonly string _PublicKey;
        readonly string _License;

        public MemoryLicenseValidator(string publicKey, string license)
        {
            _PublicKey = publicKey;
            _License = license;
        }

        public Guid UserId { get; private set; }
        public IDictionary<string, string> LicenseAttributes { get; } = new Dictionary<string, string>();
        public LicenseType LicenseType { get; private set; }
        public DateTime ExpirationDate { get; private set; }

        /// <summary>
        /// Throws LicenseNotFoundException unless the licence is signed with the public key's
        /// pair over the whole document and has not expired; then fills the properties.
        /// </summary>
        public void AssertValidLicense()
        {
            try
            {
                XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
                doc.LoadXml(_License);
                using (RSA rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(_PublicKey);
                    SignedXml signed = new SignedXml(doc);
                    XmlNodeList signatures = doc.DocumentElement.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
                    if (doc.DocumentElement.Name != "license" || signatures.Count != 1)
                        throw new LicenseNotFoundException();
                    signed.LoadXml((XmlElement)signatures[0]);
                    if (signed.SignedInfo.References.Count != 1 || ((Reference)signed.SignedInfo.References[0]).Uri != "" || !signed.CheckSignature(rsa))
                        throw new LicenseNotFoundException();
                }
                XmlElement root = doc.DocumentElement;
                UserId = new Guid(root.GetAttribute("id"));
                ExpirationDate = DateTime.Parse(root.GetAttribute("expiration"), CultureInfo.InvariantCulture);
                LicenseType = (LicenseType)Enum.Parse(typeof(LicenseType), root.GetAttribute("type"));
                foreach (XmlAttribute attribute in root.Attributes)
                {
                    if (attribute.Name != "id" && attribute.Name != "expiration" && attribute.Name != "type")
                        LicenseAttributes[attribute.Name] = attribute.Value;
                }
                if (ExpirationDate < DateTime.Now)
                    throw new LicenseNotFoundException();
            }
            catch (Exception e) when (!(e is LicenseNotFoundException))
            {
                throw new LicenseNotFoundException();
            }
        }

        public void Dispose()
        {
        }
    }
}
