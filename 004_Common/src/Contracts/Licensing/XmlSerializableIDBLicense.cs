/*
 * Holds a license record that XmlSerializer reads from and writes to an element named
 * IDBAnalyzerLicense, with one child element per public property. Each property only stores and
 * returns its private field, so no value is checked or converted here. The class derives from
 * IDBALicense and adds no behavior beyond these serializable members. Both dates start at
 * DateTime.MinValue, so a document without an Issued or ValidUntil element leaves that property at
 * DateTime.MinValue after deserialization.
 */
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using System;
using System.Xml.Serialization;

namespace LANTENOR.IDBAnalyzer.Contracts.Licensing
{
    /// <summary>
    /// The root element name must match the element in license documents; deserializing a document
    /// with another root element fails.
    /// </summary>
    [XmlRoot(ElementName = "IDBAnalyzerLicense")]
    public class XmlSerializableIDBLicense : IDBALicense
    {
        #region Private vars

        private string _issuer;
        /// <summary>
        /// DateTime.MinValue marks a date that the deserialized document did not supply.
        /// </summary>
        private DateTime _issued = DateTime.MinValue;
        private string _licenseName;
        private string _licenseDesc;
        private string _licensee;
        private string _boardSerial;

        private DateTime _validuntil = DateTime.MinValue;

        #endregion

        #region Constructor

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before
        /// filling its properties.
        /// </summary>
        public XmlSerializableIDBLicense()
        {

        }

        #endregion

        #region Public properties

        [XmlElement(ElementName = "Issuer")]
        public string Issuer
        {
            get
            {
                return this._issuer;
            }
            set
            {
                this._issuer = value;
            }
        }

        [XmlElement(ElementName = "Issued")]
        public DateTime Issued
        {
            get
            {
                return this._issued;
            }
            set
            {
                this._issued = value;
            }
        }

        [XmlElement(ElementName = "LicenseName")]
        public string LicenseName
        {
            get
            {
                return this._licenseName;
            }
            set
            {
                this._licenseName = value;
            }
        }

        [XmlElement(ElementName = "LicenseDesc")]
        public string LicenseDesc
        {
            get
            {
                return this._licenseDesc;
            }
            set
            {
                this._licenseDesc = value;
            }
        }


        [XmlElement(ElementName = "Licensee")]
        public string Licensee
        {
            get
            {
                return this._licensee;
            }
            set
            {
                this._licensee = value;
            }
        }

        [XmlElement(ElementName = "BoardSerial")]
        public string BoardSerial
        {
            get
            {
                return this._boardSerial;
            }
            set
            {
                this._boardSerial = value;
            }
        }

        /// <summary>
        /// The expiry date is kept exactly as read; nothing in this class compares it with the
        /// current time.
        /// </summary>
        [XmlElement(ElementName = "ValidUntil")]
        public DateTime ValidUntil
        {
            get
            {
                return this._validuntil;
            }
            set
            {
                this._validuntil = value;
            }
        }
        #endregion
    }
}
