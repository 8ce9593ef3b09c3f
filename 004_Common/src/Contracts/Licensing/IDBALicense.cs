using System;
using System.Xml.Serialization;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;

namespace LANTENOR.IDBAnalyzer.Contracts.Licensing
{
    /// <summary>
    /// Represents IDB Analyzer software license.
    /// Contains all of the information about license as well as
    /// the instance of a digital signature (class signature that implements ISignature interface).
    /// </summary>
    public interface IDBALicense
    {
        /// <summary>
        /// Issuer (of the license) information.
        /// </summary>
        string Issuer { get; }
        /// <summary>
        /// Date time of license issuance.
        /// </summary>
        DateTime Issued { get; }
        /// <summary>
        /// The license name.
        /// </summary>
        string LicenseName { get; }
        /// <summary>
        /// The license description.
        /// </summary>
        string LicenseDesc { get; }
        /// <summary>
        /// Who the license is issued to.
        /// </summary>
        string Licensee { get; }
        /// <summary>
        /// Software activation code
        /// </summary>
        string BoardSerial { get; }
        /// <summary>
        /// Date until the license is valid.
        /// </summary>
        DateTime ValidUntil { get; }
    }
}
