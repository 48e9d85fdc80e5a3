/*
 * Carries one named software parameter with its ID and value; DataContractSerializer includes only
 * the three members marked DataMember.
 */
using System.Runtime.Serialization;

namespace Solderel.Lms.Business.DataContracts
{
    [DataContract]
    public class SoftwareParamList
    {
        [DataMember]
        public int ParamID
        {
            get;
            set;
        }

        [DataMember]
        public string ParamValue
        {
            get;
            set;
        }

        [DataMember]
        public string ParamName
        {
            get;
            set;
        }
    }
}
