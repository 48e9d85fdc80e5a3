/*
 * Carries one license's company details, SI details, serial numbers, hardware ID, version, product
 * code, activation status and modifying user as a serializable data contract. Each public property
 * reads and writes its own private field with no checks, so values are stored exactly as given,
 * including null strings.
 */
using System;
using System.Runtime.Serialization;


namespace Solderel.Lms.Business.DataContracts
{
    /// <summary>
    /// DataContract makes serialization opt-in: only the DataMember properties below are written,
    /// by property name, while the private fields carry no attribute and are reached through them.
    /// </summary>
    [DataContract]
    public class LicenseInfo
    {
        /// <summary>
        /// String fields start as null, so an unset text member is sent as null rather than empty.
        /// </summary>
        private string _CompanyName;
        private string _CompanyEmail;
        private string _CompanyAddress;
        private string _CompanyContact;
        private string _CompanyPhone1;
        private string _CompanyPhone2;
        private string _SIName;
        private string _SIEmail;
        private string _SIContact;
        private string _SIPhone1;
        private string _SIPhone2;
        /// <summary>
        /// SerialNos is a single string; nothing here splits or checks it.
        /// </summary>
        private string _SerialNos;
        /// <summary>
        /// HWID is kept as plain text with no format check.
        /// </summary>
        private string _HWID;
        private string _Version;
        private string _ProductCode;
        /// <summary>
        /// Int fields start at 0, so an unset ActivationStatus or ModifiedBy is sent as 0.
        /// </summary>
        private int _ActivationStatus;
        private int _ModifiedBy;
        /// <summary>
        /// Getter and setter only pass the value through; the same pattern repeats for every
        /// member.
        /// </summary>
        [DataMember]
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        [DataMember]
        public string CompanyEmail
        {
            get { return _CompanyEmail; }
            set { _CompanyEmail = value; }
        }
        [DataMember]
        public string CompanyAddress
        {
            get { return _CompanyAddress; }
            set { _CompanyAddress = value; }
        }
        [DataMember]
        public string CompanyContact
        {
            get { return _CompanyContact; }
            set { _CompanyContact = value; }
        }
        [DataMember]
        public string CompanyPhone1
        {
            get { return _CompanyPhone1; }
            set { _CompanyPhone1 = value; }
        }
        [DataMember]
        public string CompanyPhone2
        {
            get { return _CompanyPhone2; }
            set { _CompanyPhone2 = value; }
        }
        [DataMember]
        public string SIName
        {
            get { return _SIName; }
            set { _SIName = value; }
        }
        [DataMember]
        public string SIEmail
        {
            get { return _SIEmail; }
            set { _SIEmail = value; }
        }
        [DataMember]
        public string SIContact
        {
            get { return _SIContact; }
            set { _SIContact = value; }
        }
        [DataMember]
        public string SIPhone1
        {
            get { return _SIPhone1; }
            set { _SIPhone1 = value; }
        }
        [DataMember]
        public string SIPhone2
        {
            get { return _SIPhone2; }
            set { _SIPhone2 = value; }
        }
        [DataMember]
        public string SerialNos
        {
            get { return _SerialNos; }
            set { _SerialNos = value; }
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
        public string ProductCode
        {
            get { return _ProductCode; }
            set { _ProductCode = value; }
        }
        [DataMember]
        public int ActivationStatus
        {
            get { return _ActivationStatus; }
            set { _ActivationStatus = value; }
        }
        [DataMember]
        public int ModifiedBy
        {
            get { return _ModifiedBy; }
            set { _ModifiedBy = value; }
        }
    }

}
