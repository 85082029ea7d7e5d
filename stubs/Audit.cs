// Stand-in for the audit library (MinoTia.Security.Audit), which is not available here.
// AuditLogger stands in for the client of the audit record repository, a server that can't be had
// here: it writes each record to standard output. ServerInfo and ClientInfo stand in for the
// service host's request context.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

using MinoTia.Security.Audit.Message;

namespace MinoTia.Security.Audit
{
    public enum AuditLevel
    {
        Info
    }

    public enum AuditFacility
    {
        EIS
    }

    public static class AuditTrailHelper
    {
        /// <summary>
        /// A new message from the given service and facility, with no participant yet.
        /// </summary>
        public static AuditMessage GetAuditMessage(string serviceId, AuditFacility facility)
        {
            AuditMessage message = new AuditMessage();
            message.AuditSourceIdentification = new AuditSourceIdentificationType();
            message.AuditSourceIdentification.AuditSourceID = serviceId;
            message.AuditSourceIdentification.AuditEnterpriseSiteID = facility.ToString();
            return message;
        }

        /// <summary>
        /// The event identification with the given codes, action and outcome, stamped now (UTC).
        /// </summary>
        public static EventIdentificationType GetEventIdentification(string typeCode, string typeCodeSystem, string typeDisplayName,
                                                                     string idCode, string idCodeSystem, string idDisplayName,
                                                                     EventIdentificationTypeEventActionCode action,
                                                                     EventIdentificationTypeEventOutcomeIndicator outcome)
        {
            EventIdentificationType identification = new EventIdentificationType();
            identification.EventTypeCode = new CodedValueType(typeCode) { CodeSystemName = typeCodeSystem, DisplayName = typeDisplayName };
            identification.EventID = new CodedValueType(idCode) { CodeSystemName = idCodeSystem, DisplayName = idDisplayName };
            identification.EventActionCode = action;
            identification.EventOutcomeIndicator = outcome;
            identification.EventDateTime = DateTime.UtcNow;
            return identification;
        }
    }

    public static class AuditLogger
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(AuditMessage));

        public static void LogMessage(AuditLevel level, AuditFacility facility, AuditMessage message, Dictionary<string, object> contractList)
        {
            LogMessage(level, facility, null, message, contractList);
        }

        public static void LogMessage(AuditLevel level, AuditFacility facility, string serviceId, AuditMessage message, Dictionary<string, object> contractList)
        {
            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                Serializer.Serialize(writer, message, new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty }));
            }
            LogMessage(level, facility, serviceId, text.ToString(), contractList);
        }

        /// <summary>
        /// Writes one record: a header line with the level, the facility, the service id where
        /// given and the contract list's entries, then the message.
        /// </summary>
        public static void LogMessage(AuditLevel level, AuditFacility facility, string serviceId, string message, Dictionary<string, object> contractList)
        {
            string header = "AUDIT " + level + " " + facility;
            if (serviceId != null)
                header += " service=" + serviceId;
            if (contractList != null)
                header += string.Concat(contractList.Select(entry => " " + entry.Key + "=" + entry.Value));
            Console.WriteLine(header);
            Console.WriteLine(message);
        }
    }

    public interface IInfo
    {
        string GetUserId();
        string GetUserName();
        string GetIp();
    }

    /// <summary>
    /// The service itself: the account this process runs under, on this machine.
    /// </summary>
    public class ServerInfo : IInfo
    {
        public string GetUserId()
        {
            return Environment.UserName;
        }

        public string GetUserName()
        {
            return Environment.UserDomainName + "\\" + Environment.UserName;
        }

        public string GetIp()
        {
            return Dns.GetHostAddresses(Dns.GetHostName()).First(address => address.AddressFamily == AddressFamily.InterNetwork).ToString();
        }
    }

    /// <summary>
    /// The caller the service acts for: the principal the host sets on the thread for each
    /// request. Calls reach the service in-process here, so the caller's address is this machine's.
    /// </summary>
    public class ClientInfo : IInfo
    {
        public string GetUserId()
        {
            return (Thread.CurrentPrincipal as ClaimsPrincipal)?.FindFirst(ClaimTypes.NameIdentifier)?.Value;
        }

        public string GetUserName()
        {
            return Thread.CurrentPrincipal?.Identity?.Name;
        }

        public string GetIp()
        {
            return new ServerInfo().GetIp();
        }
    }
}
