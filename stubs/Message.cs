// Stand-in for the audit library's message model (MinoTia.Security.Audit.Message), which is not
// available here: the parts of the RFC 3881 audit message that the service fills in, written by
// XmlSerializer with the schema's element and attribute names.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MinoTia.Security.Audit.Message
{
    [XmlRoot("AuditMessage")]
    public class AuditMessage
    {
        public EventIdentificationType EventIdentification { get; set; }

        [XmlElement("ActiveParticipant")]
        public List<AuditMessageActiveParticipant> ActiveParticipant { get; set; } = new List<AuditMessageActiveParticipant>();

        public AuditSourceIdentificationType AuditSourceIdentification { get; set; }

        [XmlElement("ParticipantObjectIdentification")]
        public List<ParticipantObjectIdentificationType> ParticipantObjectIdentification { get; set; }
    }

    public class EventIdentificationType
    {
        public CodedValueType EventID { get; set; }

        public CodedValueType EventTypeCode { get; set; }

        [XmlAttribute]
        public EventIdentificationTypeEventActionCode EventActionCode { get; set; }

        [XmlAttribute]
        public DateTime EventDateTime { get; set; }

        [XmlAttribute]
        public EventIdentificationTypeEventOutcomeIndicator EventOutcomeIndicator { get; set; }
    }

    public enum EventIdentificationTypeEventActionCode
    {
        C,
        U,
        D,
        E
    }

    public enum EventIdentificationTypeEventOutcomeIndicator
    {
        [XmlEnum("0")]
        Success
    }

    public class CodedValueType
    {
        public CodedValueType()
        {
        }

        public CodedValueType(string code)
        {
            Code = code;
        }

        [XmlAttribute("code")]
        public string Code { get; set; }

        [XmlAttribute("codeSystemName")]
        public string CodeSystemName { get; set; }

        [XmlAttribute("displayName")]
        public string DisplayName { get; set; }
    }

    public class AuditMessageActiveParticipant
    {
        public AuditMessageActiveParticipant()
        {
        }

        public AuditMessageActiveParticipant(CodedValueType[] roleIDCode, string userID, string userName, string alternativeUserID,
                                             bool userIsRequestor, string networkAccessPointID, byte networkAccessPointTypeCode)
        {
            RoleIDCode = roleIDCode;
            UserID = userID;
            UserName = userName;
            AlternativeUserID = alternativeUserID;
            UserIsRequestor = userIsRequestor;
            NetworkAccessPointID = networkAccessPointID;
            NetworkAccessPointTypeCode = networkAccessPointTypeCode;
        }

        [XmlElement("RoleIDCode")]
        public CodedValueType[] RoleIDCode { get; set; }

        [XmlAttribute]
        public string UserID { get; set; }

        [XmlAttribute]
        public string AlternativeUserID { get; set; }

        [XmlAttribute]
        public string UserName { get; set; }

        [XmlAttribute]
        public bool UserIsRequestor { get; set; }

        [XmlAttribute]
        public string NetworkAccessPointID { get; set; }

        [XmlAttribute]
        public byte NetworkAccessPointTypeCode { get; set; }
    }

    public class AuditSourceIdentificationType
    {
        [XmlAttribute]
        public string AuditEnterpriseSiteID { get; set; }

        [XmlAttribute]
        public string AuditSourceID { get; set; }
    }

    public class ParticipantObjectIdentificationType
    {
        public CodedValueType ParticipantObjectIDTypeCode { get; set; }

        [XmlAttribute]
        public string ParticipantObjectID { get; set; }

        [XmlAttribute]
        public byte ParticipantObjectTypeCode { get; set; }

        [XmlAttribute]
        public byte ParticipantObjectDataLifeCycle { get; set; }

        /// <summary>
        /// XmlSerializer writes ParticipantObjectDataLifeCycle only while this is true.
        /// </summary>
        [XmlIgnore]
        public bool ParticipantObjectDataLifeCycleSpecified { get; set; }

        [XmlAttribute]
        public string ParticipantObjectSensitivity { get; set; }
    }
}
