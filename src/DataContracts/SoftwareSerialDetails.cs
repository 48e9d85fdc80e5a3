/*
 * Holds one serial's search result as a serializable data contract, filled by GetSerialDetails,
 * which maps each reader row into one instance through properties that simply read and write
 * private fields.
 */
using System;
using System.Runtime.Serialization;

namespace Solderel.Lms.Business.DataContracts
{
    [DataContract]
    public class SoftwareSerialDetails
    {
        /// <summary>
        /// Zero here can mean a null database ID as well as a stored 0, since the reader mapping
        /// turns null into 0.
        /// </summary>
        private long _SerialID;
        private string _SerialNumber;
        private int _SoftwareID;
        /// <summary>
        /// Status and IssuanceAllowed likewise read 0 for a database null.
        /// </summary>
        private int _Status;
        private int _IssuanceAllowed;
        /// <summary>
        /// Nullable so that a serial with no customer is kept apart from customer 0.
        /// </summary>
        private long? _CustomerID;
        private string _HWID;
        private string _Version;
        /// <summary>
        /// Reissue and StopLicense read false both for a stored false and for a database null.
        /// </summary>
        private bool _Reissue;
        private string _CompanyName;
        private string _CompanyEMail;
        /// <summary>
        /// Text members are null when the database value is null.
        /// </summary>
        private string _ProductCode;
        private bool _StopLicense;

        /// <summary>
        /// Serialized under the property name SerialID, not the field name.
        /// </summary>
        [DataMember]
        public long SerialID
        {
            get { return _SerialID; }
            set { _SerialID = value; }
        }
        [DataMember]
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }
        [DataMember]
        public int SoftwareID
        {
            get { return _SoftwareID; }
            set { _SoftwareID = value; }
        }
        [DataMember]
        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        [DataMember]
        public int IssuanceAllowed
        {
            get { return _IssuanceAllowed; }
            set { _IssuanceAllowed = value; }
        }
        [DataMember]
        public long? CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        [DataMember]
        public string HWID
        {
            get { return _HWID; }
            set { _HWID = value; }
        }
        [DataMember]
        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
        [DataMember]
        public bool Reissue
        {
            get { return _Reissue; }
            set { _Reissue = value; }
        }
        [DataMember]
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        [DataMember]
        public string CompanyEMail
        {
            get { return _CompanyEMail; }
            set { _CompanyEMail = value; }
        }
        [DataMember]
        public string ProductCode
        {
            get { return _ProductCode; }
            set { _ProductCode = value; }
        }
        [DataMember]
        public bool StopLicense
        {
            get { return _StopLicense; }
            set { _StopLicense = value; }
        }

    }
}
