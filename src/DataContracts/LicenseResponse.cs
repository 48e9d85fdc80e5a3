/*
 * Returns an error code, error message, license bytes, activation code and license file name to a
 * caller as a serializable data contract.
 */
using System.Runtime.Serialization;

namespace Solderel.Lms.Business.DataContracts
{
    [DataContract]
    public class LicenseResponse
    {
        /// <summary>
        /// Starts at 0 when never set.
        /// </summary>
        private int _ErrorCode;
        private string _ErrorMessage;
        /// <summary>
        /// The getter returns the stored array itself, so changes made through it change this
        /// response's data.
        /// </summary>
        private byte[] _LicenseData;
        private string _ActivationCode;
        /// <summary>
        /// Null until set.
        /// </summary>
        private string _LicenseFileName;
        [DataMember]
        public int ErrorCode
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; }
        }
        [DataMember]
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set { _ErrorMessage = value; }
        }
        [DataMember]
        public byte[] LicenseData
        {
            get { return _LicenseData; }
            set { _LicenseData = value; }
        }
        [DataMember]
        public string ActivationCode
        {
            get { return _ActivationCode; }
            set { _ActivationCode = value; }
        }
        [DataMember]
        public string LicenseFileName
        {
            get { return _LicenseFileName; }
            set { _LicenseFileName = value; }
        }
    }
}
