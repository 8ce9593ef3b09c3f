/*
 * Verifies an XmlDocument and reports the outcome as a boolean.
 */
using System.Xml;

namespace LANTENOR.IDBAnalyzer.Contracts.Licensing
{
    public interface IPublicKey
    {
        bool VerifyXml(XmlDocument xmlDocument);
    }
}
