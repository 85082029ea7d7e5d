/*
 * Sends AuditUtils.LogMessage records through each of its forms and checks the XML that the logger
 * prints. Output is the shared harness: it puts a fixed caller on the thread and redirects
 * Console.Out around a single call, so each test sees only its own text. Record parses everything
 * from the first '<' onward, and Attribute reads one attribute at a slash-separated element path.
 * The theories fix how each event type maps to its codes, active participant and participant
 * object. The facts cover null parameters, an unknown event type, a ready-made message and free
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Xml.Linq;

using MinoTia.HL7.ITS.Extension.EIS;
using MinoTia.Security.Audit;
using MinoTia.Security.Audit.Message;
using Xunit;

using AuditTrail = MinoTia.Security.Audit;

namespace MinoTia.EIS.Tests
{
    /// <summary>
    /// Calls AuditUtils as the service does and reads the records the audit logger writes to
    /// standard output. tests/App.config turns auditing on.
    /// </summary>
    public class AuditUtilsTests
    {
        /// <summary>
        /// Output puts these claims on the thread. The entity and query tests expect them back as
        /// UserID (the NameIdentifier claim) and, for entity changes, as AlternativeUserID (the
        /// Name claim).
        /// </summary>
        private const string ClientUserId = "u-7";
        private const string ClientUserName = "tester";

        /// <summary>
        /// Runs one call with a caller on the thread, as the service host sets it, and returns
        /// what the logger wrote.
        /// </summary>
        private static string Output(Action call)
        {
            // The principal is set on the same thread before the call, because the caller is read
            // from Thread.CurrentPrincipal. Each call sets it again, so no test depends on another
            // test's caller.
            Thread.CurrentPrincipal = new ClaimsPrincipal(new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.NameIdentifier, ClientUserId),
                new Claim(ClaimTypes.Name, ClientUserName)
            }, "test"));
            // The previous writer is kept so the finally block restores it even if the call
            // throws; otherwise later output would keep going into this StringWriter.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                call();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        private static XElement Record(string eventType, object parameters)
        {
            // The contract list is null, so the header line carries only the level, the facility
            // and a service id if one is given.
            string output = Output(() => AuditUtils.LogMessage(AuditLevel.Info, AuditFacility.EIS, eventType, parameters, null));
            // The header line holds no '<' here, so the first '<' starts the serialized
            // AuditMessage. If nothing XML was written, IndexOf gives -1 and Substring throws.
            return XElement.Parse(output.Substring(output.IndexOf('<')));
        }

        private static string Attribute(XElement record, string path, string name)
        {
            // Aggregate starts at the record and takes the first child matching each path segment
            // in turn: "EventIdentification/EventID" goes record, then EventIdentification, then
            // EventID. If a segment is missing, the next Element call runs on null and throws.
            XElement element = path.Split('/').Aggregate(record, (parent, child) => parent.Element(child));
            // The explicit string cast of an XAttribute gives null when the attribute is absent,
            // which lets the tests check that an attribute was not written.
            return (string)element.Attribute(name);
        }

        [Theory]
        [InlineData(AuditTrail.CodeSystem.EIS.ApplicationStart, AuditTrail.CodeSystem.EIS.ApplicationStart_C)]
        [InlineData(AuditTrail.CodeSystem.EIS.ApplicationStop, AuditTrail.CodeSystem.EIS.ApplicationStop_C)]
        public void ApplicationStartAndStop_RecordTheServerAndNoObject(string eventType, string eventId)
        {
            XElement record = Record(eventType, null);

            // Start and stop share the Application Activity type code 110100 and differ only in
            // the event id.
            Assert.Equal(AuditTrail.CodeSystem.EIS.ApplicationActivity_C, Attribute(record, "EventIdentification/EventTypeCode", "code"));
            Assert.Equal(eventId, Attribute(record, "EventIdentification/EventID", "code"));
            // These are RFC 3881's action code E (execute) and outcome 0, which is the XmlEnum
            // name given to Success.
            Assert.Equal("E", Attribute(record, "EventIdentification", "EventActionCode"));
            Assert.Equal("0", Attribute(record, "EventIdentification", "EventOutcomeIndicator"));
            // Application events name the server rather than the caller: the expected user id is
            // the process account's Environment.UserName.
            Assert.Equal(Environment.UserName, Attribute(record, "ActiveParticipant", "UserID"));
            Assert.NotEmpty(Attribute(record, "ActiveParticipant", "NetworkAccessPointID"));
            // Element returns null when the record has no child of that name, so this asserts that
            // no participant object was written.
            Assert.Null(record.Element("ParticipantObjectIdentification"));
        }

        /// <summary>
        /// The action and data life cycle codes follow RFC 3881: C with 1 (creation), U with 3
        /// (amendment) for update and activate, U with 14 (logical deletion) for inactivate, D with
        /// 15 (permanent erasure) for purge.
        /// </summary>
        [Theory]
        [InlineData(AuditTrail.CodeSystem.EIS.CreateEntity, AuditTrail.CodeSystem.EIS.CreateEntity_C, "C", "1")]
        [InlineData(AuditTrail.CodeSystem.EIS.UpdateTraitValues, AuditTrail.CodeSystem.EIS.UpdateTraitValues_C, "U", "3")]
        [InlineData(AuditTrail.CodeSystem.EIS.InactivateEntity, AuditTrail.CodeSystem.EIS.InactivateEntity_C, "U", "14")]
        [InlineData(AuditTrail.CodeSystem.EIS.ActivateEntity, AuditTrail.CodeSystem.EIS.ActivateEntity_C, "U", "3")]
        [InlineData(AuditTrail.CodeSystem.EIS.PurgeEntity, AuditTrail.CodeSystem.EIS.PurgeEntity_C, "D", "15")]
        public void EntityChanges_RecordTheClientAndTheEntity(string eventType, string eventId, string action, string lifeCycle)
        {
            XElement record = Record(eventType, new Entity { Identifier = "E-9", EntityTypeIdentifier = AuditTrail.CodeSystem.EIS.PersonTypeCode_C });

            Assert.Equal(AuditTrail.CodeSystem.EIS.EISEntityActivity_C, Attribute(record, "EventIdentification/EventTypeCode", "code"));
            Assert.Equal(eventId, Attribute(record, "EventIdentification/EventID", "code"));
            Assert.Equal(action, Attribute(record, "EventIdentification", "EventActionCode"));
            Assert.Equal(ClientUserId, Attribute(record, "ActiveParticipant", "UserID"));
            Assert.Equal(ClientUserName, Attribute(record, "ActiveParticipant", "AlternativeUserID"));
            // Assert.Single fails on zero or on several elements and returns the only one.
            XElement participant = Assert.Single(record.Elements("ParticipantObjectIdentification"));
            Assert.Equal("E-9", (string)participant.Attribute("ParticipantObjectID"));
            Assert.Equal(AuditTrail.CodeSystem.EIS.EntityIdentifier, Attribute(participant, "ParticipantObjectIDTypeCode", "code"));
            // The attribute is written only while ParticipantObjectDataLifeCycleSpecified is true;
            // if that flag were false, the cast would give null and the comparison would fail.
            Assert.Equal(lifeCycle, (string)participant.Attribute("ParticipantObjectDataLifeCycle"));
        }

        /// <summary>
        /// RFC 3881 object type codes: PSN gives 1 (person), ORG gives 3 (organization), and any
        /// other type, such as "DEV", is expected to give 4 (other).
        /// </summary>
        [Theory]
        [InlineData(AuditTrail.CodeSystem.EIS.PersonTypeCode_C, "1")]
        [InlineData(AuditTrail.CodeSystem.EIS.OrganizationTypeCode_C, "3")]
        [InlineData("DEV", "4")]
        public void EntityChanges_TypeCodeFollowsTheEntityType(string entityType, string typeCode)
        {
            XElement record = Record(AuditTrail.CodeSystem.EIS.CreateEntity, new Entity { Identifier = "E-9", EntityTypeIdentifier = entityType });

            Assert.Equal(typeCode, Attribute(record, "ParticipantObjectIdentification", "ParticipantObjectTypeCode"));
        }

        [Theory]
        [InlineData(AuditTrail.CodeSystem.EIS.GetInformationForEntity, AuditTrail.CodeSystem.EIS.GetInformationForEntity_C, nameof(TraitList))]
        [InlineData(AuditTrail.CodeSystem.EIS.FindEntitiesByTrait, AuditTrail.CodeSystem.EIS.FindEntitiesByTrait_C, nameof(TraitList))]
        [InlineData(AuditTrail.CodeSystem.EIS.FindEntitiesById, AuditTrail.CodeSystem.EIS.FindEntitiesById_C, "List<string>")]
        [InlineData(AuditTrail.CodeSystem.EIS.ListeEntitiesByEntityTypeAndDomain, AuditTrail.CodeSystem.EIS.ListeEntitiesByEntityTypeAndDomain_C, "List<Entity>")]
        public void Queries_RecordTheClientAndOneSearchCriteria(string eventType, string eventId, string parametersType)
        {
            // The parameter type travels as a string because InlineData takes only constants. The
            // (object) cast gives the nested conditional a common type, since TraitList and the
            // lists share none.
            object parameters = parametersType == nameof(TraitList) ? new TraitList()
                              : parametersType == "List<string>" ? new List<string> { "E-9" }
                              : (object)new List<Entity> { new Entity { Identifier = "E-9" } };

            XElement record = Record(eventType, parameters);

            Assert.Equal(AuditTrail.CodeSystem.EIS.Query_C, Attribute(record, "EventIdentification/EventTypeCode", "code"));
            Assert.Equal(eventId, Attribute(record, "EventIdentification/EventID", "code"));
            Assert.Equal("E", Attribute(record, "EventIdentification", "EventActionCode"));
            Assert.Equal(ClientUserId, Attribute(record, "ActiveParticipant", "UserID"));
            XElement participant = Assert.Single(record.Elements("ParticipantObjectIdentification"));
            // The object id is the event type name itself, not the searched value E-9, whatever
            // the parameter type.
            Assert.Equal(eventType, (string)participant.Attribute("ParticipantObjectID"));
            Assert.Equal(AuditTrail.CodeSystem.Common.SearchCriteria, Attribute(participant, "ParticipantObjectIDTypeCode", "code"));
            // RFC 3881 codes: object type 2 (system object) and life cycle 6 (access/use).
            Assert.Equal("2", (string)participant.Attribute("ParticipantObjectTypeCode"));
            Assert.Equal("6", (string)participant.Attribute("ParticipantObjectDataLifeCycle"));
        }

        [Fact]
        public void Query_WithNullParameters_HasNoObject()
        {
            // Null parameters still produce the event identification, but no participant object.
            XElement record = Record(AuditTrail.CodeSystem.EIS.FindEntitiesById, null);

            Assert.Equal(AuditTrail.CodeSystem.EIS.FindEntitiesById_C, Attribute(record, "EventIdentification/EventID", "code"));
            Assert.Null(record.Element("ParticipantObjectIdentification"));
        }

        [Fact]
        public void UnknownEventType_HasNoEventAndAnAnonymousParticipant()
        {
            // An unknown event type is expected to drop the event identification and to ignore the
            // entity it is given.
            XElement record = Record("NoSuchEvent", new Entity { Identifier = "E-9" });

            Assert.Null(record.Element("EventIdentification"));
            Assert.Null(Attribute(record, "ActiveParticipant", "UserID"));
            Assert.Null(Attribute(record, "ActiveParticipant", "AlternativeUserID"));
            // The access point attribute is written with an empty value rather than left out,
            // unlike UserID and AlternativeUserID.
            Assert.Equal(string.Empty, Attribute(record, "ActiveParticipant", "NetworkAccessPointID"));
            Assert.Null(record.Element("ParticipantObjectIdentification"));
        }

        [Fact]
        public void ReadyMessage_IsSentAsBuilt()
        {
            AuditMessage message = AuditTrailHelper.GetAuditMessage("other-service", AuditFacility.EIS);
            message.EventIdentification = AuditTrailHelper.GetEventIdentification("T-1", "X", "Type", "I-1", "X", "Id",
                                                                                  EventIdentificationTypeEventActionCode.D,
                                                                                  EventIdentificationTypeEventOutcomeIndicator.Success);
            Dictionary<string, object> contractList = new Dictionary<string, object> { { "Contract", "IEntityService" } };

            // This overload takes the message as built, without an event type or parameters.
            string output = Output(() => AuditUtils.LogMessage(AuditLevel.Info, AuditFacility.EIS, message, contractList));

            // The header is the first line. Splitting on '\n' leaves a trailing '\r' on a Windows
            // newline, which Contains does not mind.
            Assert.Contains("Contract=IEntityService", output.Split('\n')[0]);
            XElement record = XElement.Parse(output.Substring(output.IndexOf('<')));
            Assert.Equal("I-1", Attribute(record, "EventIdentification/EventID", "code"));
            Assert.Equal("D", Attribute(record, "EventIdentification", "EventActionCode"));
            Assert.Equal("other-service", Attribute(record, "AuditSourceIdentification", "AuditSourceID"));
            // No ActiveParticipant element means nothing was added: the message's participant list
            // starts empty, and XmlSerializer writes no element for an empty list.
            Assert.Empty(record.Elements("ActiveParticipant"));
        }

        [Fact]
        public void FreeText_IsSentUnderTheServiceId()
        {
            Dictionary<string, object> contractList = new Dictionary<string, object> { { "Contract", "IEntityService" } };

            // Splitting on Environment.NewLine with RemoveEmptyEntries drops the empty piece after
            // WriteLine's final newline, leaving the header and the message lines.
            string[] lines = Output(() => AuditUtils.LogMessage(AuditLevel.Info, AuditFacility.EIS, "merged by hand", contractList))
                             .Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            // Free text carries the EIS service id in the header even though the call passes none.
            Assert.Contains("service=" + AuditTrail.CodeSystem.SrvID.EIS, lines[0]);
            Assert.Contains("Contract=IEntityService", lines[0]);
            // Skip(1) leaves only the message lines; the text must come back as exactly one
            // unchanged line.
            Assert.Equal(new[] { "merged by hand" }, lines.Skip(1));
        }
    }
}
