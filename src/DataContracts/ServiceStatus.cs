/*
 * Holds a service mode number and a status message as a serializable data contract; an unset mode
 * is 0 and an unset message null.
 */
using System.Runtime.Serialization;

namespace Solderel.Lms.Business.DataContracts
{
    [DataContract]
    public class ServiceStatus
    {
        private int _ServiceMode;
        private string _StatusMessage;

        [DataMember]
        public int ServiceMode
        {
            get { return _ServiceMode; }
            set { _ServiceMode = value; }
        }

        [DataMember]
        public string StatusMessage
        {
            get { return _StatusMessage; }
            set { _StatusMessage = value; }
        }
    }
}
