/*
 * Builds and writes audit records for the EIS service. The static constructor decides once, from
 * the AuditProtocol setting, whether auditing is on, and each public LogMessage overload skips
 * AuditLogger when it is off. The overload taking an event type and a parameters object passes
 * them to CreateMessage. CreateMessage maps the event type string to an event identification, a
 * lifecycle byte and a server-side or client-side participant, then describes the parameters as a
 * participant object. The other two overloads forward a ready message or plain text. Every method
 * wraps its body in try/finally so the IWTrace exit record is written even when the body throws.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using MinoTia.Security.Audit;
using MinoTia.Security.Audit.CodeSystem;
using MinoTia.Security.Audit.Message;
using Minotia.Configuration;
using MinoTia.Tracing;
using MinoTia.HL7.ITS.Extension.EIS;

using AuditTrail = MinoTia.Security.Audit;

namespace MinoTia.EIS
{
    /// <summary>
    /// Holds no instance state. The flag and the service id below are set during type
    /// initialisation and only read afterwards, so callers need no setup call before logging.
    /// </summary>
    public static class AuditUtils
    {
        /// <summary>
        /// Read by all three LogMessage overloads and assigned only in the static constructor. A
        /// change to AuditProtocol therefore takes effect only when the type is initialised again,
        /// in a new process or application domain.
        /// </summary>
        private static bool isAuditEnabled = false;
        /// <summary>
        /// Service identifier passed to AuditTrailHelper.GetAuditMessage when a message is built.
        /// It is also passed to AuditLogger by the string and event-type overloads, but the
        /// overload taking a ready AuditMessage does not pass it.
        /// </summary>
        private static readonly string EISServiceId = AuditTrail.CodeSystem.SrvID.EIS;

        /// <summary>
        /// Runs once, before the first use of any member of this class; its only job is to set
        /// isAuditEnabled.
        /// </summary>
        static AuditUtils()
        {
            #region DEBUG
            // Captured before the traced work so that the Exit call in finally receives both the
            // start time and the end time.
            DateTime startTime = DateTime.UtcNow;
            if (IWTrace.IsEntryEnabled)
            {
                IWTrace.Entry(System.Reflection.MethodBase.GetCurrentMethod(), startTime);
            }
            #endregion DEBUG

            try
            {
                // Auditing is on for any AuditProtocol value except none, compared without regard
                // to case: NONE or None turn it off, and any other text turns it on. If this line
                // throws, the exception escapes the static constructor, and the runtime reports a
                // TypeInitializationException on every later use of the class.
                isAuditEnabled = !ConfigurationManager.ServiceAppSettings["AuditProtocol"].Equals("none", System.StringComparison.InvariantCultureIgnoreCase);
            }
            finally
            {
                #region DEBUG
                // Sits in finally so that the exit trace is written whether or not reading the
                // setting throws.
                if (IWTrace.IsExitEnabled)
                {
                    IWTrace.Exit(MethodBase.GetCurrentMethod(), DateTime.UtcNow, startTime);
                }
                #endregion DEBUG
            }
        }

        /// <summary>
        /// Builds a complete AuditMessage for one event. The if/else chain compares eventType with
        /// ordinal, case-sensitive string equality against the EIS code constants, and the first
        /// match sets the event identification, the kind of event and the lifecycle byte. An
        /// eventType that matches none of them leaves EventIdentification as GetAuditMessage
        /// returned it and leaves the kind empty, so no user data is read. The message still gets
        /// one active participant with null user ids and an empty address, and no participant
        /// object.
        /// </summary>
        private static AuditMessage CreateMessage(string eventType, object parameters)
        {
            #region DEBUG
            DateTime startTime = DateTime.UtcNow;
            if (IWTrace.IsEntryEnabled)
            {
                IWTrace.Entry(System.Reflection.MethodBase.GetCurrentMethod(), startTime);
            }
            #endregion DEBUG

            try
            {
                // Starts from the helper's base message for the EIS service id and facility. The
                // code below only adds an active participant, or overwrites EventIdentification
                // and the participant object list.
                AuditMessage message = AuditTrailHelper.GetAuditMessage(EISServiceId, AuditFacility.EIS);

                // Records which kind of event matched: ApplicationActivity for start and stop,
                // Application for entity and query events. It decides where the active
                // participant's details come from and whether a participant object is built, and
                // it stays empty when no branch matches.
                string eventIdentificationType = string.Empty;
                // Lifecycle code for the participant object, where 0 means none is set. The start
                // and stop branches leave it at 0, while every entity and query branch sets a
                // nonzero value.
                byte eventLifeCycle = 0;

                #region ApplicationActivity
                // Start and stop share the ApplicationActivity type codes and differ only in their
                // indicator codes. Both use action E and outcome Success, and neither sets a
                // lifecycle, so their messages carry server details and no participant object.
                if (eventType == AuditTrail.CodeSystem.EIS.ApplicationStart)
                {
                    //EVENT IDENTIFICATION

                    #region APPLICATION
                    //set event identification type as ApplicationActivity
                    eventIdentificationType = AuditTrail.CodeSystem.EIS.ApplicationActivity;

                    // Arguments go in a fixed order: type code, code system and display name, then
                    // the same three for the indicator, then the action code, then the outcome.
                    // The outcome passed is Success here and in every other branch.
                    message.EventIdentification =
                        AuditTrailHelper.GetEventIdentification(
                           #region EVENT IDENTIFICATION TYPE

                            AuditTrail.CodeSystem.EIS.ApplicationActivity_C,
                            AuditTrail.CodeSystem.EIS.ApplicationActivity_CS,
                            AuditTrail.CodeSystem.EIS.ApplicationActivity_CD,

                           #endregion EVENT IDENTIFICATION TYPE

                           #region EVENT IDENTIFICATION INDICATOR

                            AuditTrail.CodeSystem.EIS.ApplicationStart_C,
                            AuditTrail.CodeSystem.EIS.ApplicationStart_CS,
                            AuditTrail.CodeSystem.EIS.ApplicationStart_CD,

                           #endregion EVENT IDENTIFICATION INDICATOR

                           #region EVENT IDENTIFICATION ACTION

                            EventIdentificationTypeEventActionCode.E,

                           #endregion EVENT IDENTIFICATION ACTION

                           #region EVENT IDENTIFICATION OUTCOME INDICATOR

                            EventIdentificationTypeEventOutcomeIndicator.Success

                           #endregion EVENT IDENTIFICATION OUTCOME INDICATOR
                         );
                    #endregion APPLICATION
                }
                else if (eventType == AuditTrail.CodeSystem.EIS.ApplicationStop)
                {
                    #region APPLICATION
                    //set event identification type as ApplicationActivity
                    eventIdentificationType = AuditTrail.CodeSystem.EIS.ApplicationActivity;

                    // Same shape as the start branch with only the ApplicationStop indicator codes
                    // swapped in, so any change to the shared type codes has to be made in both
                    // branches.
                    message.EventIdentification =
                            AuditTrailHelper.GetEventIdentification(
                               #region EVENT IDENTIFICATION TYPE

                                AuditTrail.CodeSystem.EIS.ApplicationActivity_C,
                                AuditTrail.CodeSystem.EIS.ApplicationActivity_CS,
                                AuditTrail.CodeSystem.EIS.ApplicationActivity_CD,

                               #endregion EVENT IDENTIFICATION TYPE

                               #region EVENT IDENTIFICATION INDICATOR

                                AuditTrail.CodeSystem.EIS.ApplicationStop_C,
                                AuditTrail.CodeSystem.EIS.ApplicationStop_CS,
                                AuditTrail.CodeSystem.EIS.ApplicationStop_CD,

                               #endregion EVENT IDENTIFICATION INDICATOR

                               #region EVENT IDENTIFICATION ACTION

                                EventIdentificationTypeEventActionCode.E,

                               #endregion EVENT IDENTIFICATION ACTION

                               #region EVENT IDENTIFICATION OUTCOME INDICATOR

                                EventIdentificationTypeEventOutcomeIndicator.Success

                               #endregion EVENT IDENTIFICATION OUTCOME INDICATOR

                             );
                    #endregion APPLICATION
                }
                #endregion ApplicationActivity

                #region EntityAction
                else if (eventType == AuditTrail.CodeSystem.EIS.CreateEntity)
                {
                    #region CLIENT
                    // Every entity and query branch marks the event as Application. That makes the
                    // active participant come from ClientInfo and lets a participant object be
                    // built from parameters.
                    eventIdentificationType = AuditTrail.CodeSystem.EIS.Application;
                    // Lifecycle values set by the chain are 1 for CreateEntity, 3 for
                    // UpdateTraitValues, 14 for InactivateEntity, 3 for ActivateEntity, 15 for
                    // PurgeEntity and 6 for each query.
                    eventLifeCycle = 1;

                    //set event action to C
                    message.EventIdentification =
                        AuditTrailHelper.GetEventIdentification(
                            //event identification type
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_C,
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_CS,
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_CD,

                            //event identification indicator
                            AuditTrail.CodeSystem.EIS.CreateEntity_C,
                            AuditTrail.CodeSystem.EIS.CreateEntity_CS,
                            AuditTrail.CodeSystem.EIS.CreateEntity_CD,

                            //event identification action
                            EventIdentificationTypeEventActionCode.C,

                            //event identification outcome indicator
                            EventIdentificationTypeEventOutcomeIndicator.Success
                            );

                    #endregion CLIENT
                }
                else if (eventType == AuditTrail.CodeSystem.EIS.UpdateTraitValues)
                {
                    #region CLIENT
                    eventIdentificationType = AuditTrail.CodeSystem.EIS.Application;
                    eventLifeCycle = 3;

                    //EVENT IDENTIFICATION
                    //set event action to U
                    message.EventIdentification =
                        AuditTrailHelper.GetEventIdentification(
                            //event identification type
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_C,
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_CS,
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_CD,

                            //event identification indicator
                            AuditTrail.CodeSystem.EIS.UpdateTraitValues_C,
                            AuditTrail.CodeSystem.EIS.UpdateTraitValues_CS,
                            AuditTrail.CodeSystem.EIS.UpdateTraitValues_CD,

                            //event identification action

                            EventIdentificationTypeEventActionCode.U,

                            //event identification outcome indicator
                            EventIdentificationTypeEventOutcomeIndicator.Success
                            );
                    #endregion CLIENT
                }
                else if (eventType == AuditTrail.CodeSystem.EIS.InactivateEntity)
                {
                    #region CLIENT
                    eventIdentificationType = AuditTrail.CodeSystem.EIS.Application;
                    // Inactivation is reported with action U, the same as an update; only the
                    // purge branch uses D.
                    eventLifeCycle = 14;

                    //EVENT IDENTIFICATION
                    //set event action to U
                    message.EventIdentification =
                        AuditTrailHelper.GetEventIdentification(
                            //event identification type
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_C,
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_CS,
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_CD,

                            //event identification indicator
                            AuditTrail.CodeSystem.EIS.InactivateEntity_C,
                            AuditTrail.CodeSystem.EIS.InactivateEntity_CS,
                            AuditTrail.CodeSystem.EIS.InactivateEntity_CD,

                            //event identification action

                            EventIdentificationTypeEventActionCode.U,

                            //event identification outcome indicator
                            EventIdentificationTypeEventOutcomeIndicator.Success
                            );
                    #endregion CLIENT
                }
                else if (eventType == AuditTrail.CodeSystem.EIS.ActivateEntity)
                {
                    #region CLIENT
                    eventIdentificationType = AuditTrail.CodeSystem.EIS.Application;
                    // Activation repeats the update lifecycle 3 and action U, so only the
                    // ActivateEntity indicator codes tell an activation apart from a trait update
                    // in the record.
                    eventLifeCycle = 3;

                    //EVENT IDENTIFICATION
                    //set event action to U
                    message.EventIdentification =
                        AuditTrailHelper.GetEventIdentification(
                            //event identification type
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_C,
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_CS,
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_CD,

                            //event identification indicator
                            AuditTrail.CodeSystem.EIS.ActivateEntity_C,
                            AuditTrail.CodeSystem.EIS.ActivateEntity_CS,
                            AuditTrail.CodeSystem.EIS.ActivateEntity_CD,

                            //event identification action

                            EventIdentificationTypeEventActionCode.U,

                            //event identification outcome indicator
                            EventIdentificationTypeEventOutcomeIndicator.Success
                            );
                    #endregion CLIENT
                }
                else if (eventType == AuditTrail.CodeSystem.EIS.PurgeEntity)
                {
                    #region CLIENT
                    eventIdentificationType = AuditTrail.CodeSystem.EIS.Application;
                    // Purge is the only event in this chain with action D, and it pairs that
                    // action with lifecycle 15.
                    eventLifeCycle = 15;

                    //EVENT IDENTIFICATION
                    //set event action to D
                    message.EventIdentification =
                        AuditTrailHelper.GetEventIdentification(
                            //event identification type
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_C,
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_CS,
                            AuditTrail.CodeSystem.EIS.EISEntityActivity_CD,

                            //event identification indicator
                            AuditTrail.CodeSystem.EIS.PurgeEntity_C,
                            AuditTrail.CodeSystem.EIS.PurgeEntity_CS,
                            AuditTrail.CodeSystem.EIS.PurgeEntity_CD,

                            //event identification action

                            EventIdentificationTypeEventActionCode.D,

                            //event identification outcome indicator
                            EventIdentificationTypeEventOutcomeIndicator.Success
                            );
                    #endregion CLIENT
                }
                #endregion EntityAction

                #region Query
                else if (eventType == AuditTrail.CodeSystem.EIS.GetInformationForEntity)
                {
                    #region CLIENT
                    eventIdentificationType = AuditTrail.CodeSystem.EIS.Application;
                    // The four query branches share the Query type codes, action E and lifecycle
                    // 6, and differ only in their indicator codes.
                    eventLifeCycle = 6;

                    //EVENT IDENTIFICATION
                    //set event action to E
                    message.EventIdentification =
                        AuditTrailHelper.GetEventIdentification(
                            //event identification type
                            AuditTrail.CodeSystem.EIS.Query_C,
                            AuditTrail.CodeSystem.EIS.Query_CS,
                            AuditTrail.CodeSystem.EIS.Query_CD,

                            //event identification indicator
                            AuditTrail.CodeSystem.EIS.GetInformationForEntity_C,
                            AuditTrail.CodeSystem.EIS.GetInformationForEntity_CS,
                            AuditTrail.CodeSystem.EIS.GetInformationForEntity_CD,

                            //event identification action

                            EventIdentificationTypeEventActionCode.E,

                            //event identification outcome indicator
                            EventIdentificationTypeEventOutcomeIndicator.Success
                            );
                    #endregion CLIENT
                }
                else if (eventType == AuditTrail.CodeSystem.EIS.FindEntitiesByTrait)
                {
                    #region CLIENT
                    eventIdentificationType = AuditTrail.CodeSystem.EIS.Application;
                    eventLifeCycle = 6;

                    //EVENT IDENTIFICATION
                    //set event action to E
                    message.EventIdentification =
                        AuditTrailHelper.GetEventIdentification(
                            //event identification type
                            AuditTrail.CodeSystem.EIS.Query_C,
                            AuditTrail.CodeSystem.EIS.Query_CS,
                            AuditTrail.CodeSystem.EIS.Query_CD,

                            //event identification indicator
                            AuditTrail.CodeSystem.EIS.FindEntitiesByTrait_C,
                            AuditTrail.CodeSystem.EIS.FindEntitiesByTrait_CS,
                            AuditTrail.CodeSystem.EIS.FindEntitiesByTrait_CD,

                            //event identification action

                            EventIdentificationTypeEventActionCode.E,

                            //event identification outcome indicator
                            EventIdentificationTypeEventOutcomeIndicator.Success
                            );
                    #endregion CLIENT
                }
                else if (eventType == AuditTrail.CodeSystem.EIS.FindEntitiesById)
                {
                    #region CLIENT
                    eventIdentificationType = AuditTrail.CodeSystem.EIS.Application;
                    eventLifeCycle = 6;

                    //EVENT IDENTIFICATION
                    //set event action to E
                    message.EventIdentification =
                        AuditTrailHelper.GetEventIdentification(
                            //event identification type
                            AuditTrail.CodeSystem.EIS.Query_C,
                            AuditTrail.CodeSystem.EIS.Query_CS,
                            AuditTrail.CodeSystem.EIS.Query_CD,

                            //event identification indicator
                            AuditTrail.CodeSystem.EIS.FindEntitiesById_C,
                            AuditTrail.CodeSystem.EIS.FindEntitiesById_CS,
                            AuditTrail.CodeSystem.EIS.FindEntitiesById_CD,

                            //event identification action

                            EventIdentificationTypeEventActionCode.E,

                            //event identification outcome indicator
                            EventIdentificationTypeEventOutcomeIndicator.Success
                            );
                    #endregion CLIENT
                }
                else if (eventType == AuditTrail.CodeSystem.EIS.ListeEntitiesByEntityTypeAndDomain)
                {
                    #region CLIENT
                    eventIdentificationType = AuditTrail.CodeSystem.EIS.Application;
                    eventLifeCycle = 6;

                    //EVENT IDENTIFICATION
                    //set event action to E
                    message.EventIdentification =
                        AuditTrailHelper.GetEventIdentification(
                            //event identification type
                            AuditTrail.CodeSystem.EIS.Query_C,
                            AuditTrail.CodeSystem.EIS.Query_CS,
                            AuditTrail.CodeSystem.EIS.Query_CD,

                            //event identification indicator
                            AuditTrail.CodeSystem.EIS.ListeEntitiesByEntityTypeAndDomain_C,
                            AuditTrail.CodeSystem.EIS.ListeEntitiesByEntityTypeAndDomain_CS,
                            AuditTrail.CodeSystem.EIS.ListeEntitiesByEntityTypeAndDomain_CD,

                            //event identification action

                            EventIdentificationTypeEventActionCode.E,

                            //event identification outcome indicator
                            EventIdentificationTypeEventOutcomeIndicator.Success
                            );
                    #endregion CLIENT
                }
                #endregion Query

                //ACTIVE PARTICIPANT
                IInfo info = null;
                // These null ids and the empty address are what the active participant receives
                // when eventIdentificationType stays empty.
                string userId = null;
                string alternateUserId = null;
                string ipAddress = string.Empty;
                byte networkAccessPointType = 2; // 1 -> machine name, 2 -> ip address, 3 -> telephone num, 4 -> email,
                                                 // 5 -> uri 
                if (eventIdentificationType == AuditTrail.CodeSystem.EIS.ApplicationActivity)
                {
                    // For start and stop, the user id, user name and address come from a new
                    // ServerInfo instance.
                    info = new ServerInfo();
                    userId = info.GetUserId();
                    alternateUserId = info.GetUserName();
                    ipAddress = info.GetIp();
                }
                else if (eventIdentificationType == AuditTrail.CodeSystem.EIS.Application)
                {
                    // Entity and query events read the same three values from ClientInfo instead.
                    // The calls are identical because both types are used through IInfo.
                    info = new ClientInfo();
                    userId = info.GetUserId();
                    alternateUserId = info.GetUserName();
                    ipAddress = info.GetIp();
                }

                // This method adds exactly one active participant per message, whatever the event.
                // The true argument and access point type 2 are the same for every event.
                message.ActiveParticipant.Add(
                    new AuditMessageActiveParticipant(
                        null,
                        userId,
                        null,
                        alternateUserId,
                        true,
                        ipAddress,
                        networkAccessPointType));


                #region PARTICIPANT OBJECT
                // The four participant branches are tried in order, and at most one runs. Each
                // requires an Application event, and a null parameters value or any other type
                // matches none of them, which leaves the message without a participant object.
                // Entity is tested first, so an Entity argument always takes this branch.
                if (eventIdentificationType == AuditTrail.CodeSystem.EIS.Application && parameters is Entity)
                {
                    //PARTICIPANT OBJECT
                    Entity ent = parameters as Entity;

                    ParticipantObjectIdentificationType participant = new ParticipantObjectIdentificationType();
                    // The entity branch uses the entity's own identifier as the object id, while
                    // the three search branches below use the event type string.
                    participant.ParticipantObjectIDTypeCode = new CodedValueType(AuditTrail.CodeSystem.EIS.EntityIdentifier);

                    participant.ParticipantObjectID = ent.Identifier;

                    // Maps the entity type to an object type code: the person type gives 1, the
                    // organization type gives 3, and any other entity type gives 4.
                    if (ent.EntityTypeIdentifier == AuditTrail.CodeSystem.EIS.PersonTypeCode_C)
                        participant.ParticipantObjectTypeCode = 1;
                    else if (ent.EntityTypeIdentifier == AuditTrail.CodeSystem.EIS.OrganizationTypeCode_C)
                        participant.ParticipantObjectTypeCode = 3;
                    else
                        participant.ParticipantObjectTypeCode = 4;

                    // Every Application branch above sets a nonzero lifecycle, so this test passes
                    // for each event that reaches it. Setting the Specified flag together with the
                    // value is what gets the lifecycle written.
                    if (eventLifeCycle != 0)
                    {
                        participant.ParticipantObjectDataLifeCycle = eventLifeCycle;
                        participant.ParticipantObjectDataLifeCycleSpecified = true;
                    }


                    // All four branches set the sensitivity to normal; it does not depend on the
                    // entity or on the search content.
                    participant.ParticipantObjectSensitivity = "normal";

                    // Assigns a new list holding only this participant and replaces any list the
                    // message already had, so the message carries exactly one participant object.
                    message.ParticipantObjectIdentification = new List<ParticipantObjectIdentificationType>();
                    message.ParticipantObjectIdentification.Add(participant);
                }
                else if (eventIdentificationType == AuditTrail.CodeSystem.EIS.Application && parameters is TraitList)
                {
                    //PARTICIPANT OBJECT
                    ParticipantObjectIdentificationType participant = new ParticipantObjectIdentificationType();
                    // Trait searches and string-list searches use the Common search criteria code,
                    // while the List<Entity> branch below uses the EIS one.
                    participant.ParticipantObjectIDTypeCode = new CodedValueType(AuditTrail.CodeSystem.Common.SearchCriteria);

                    // The object id is the event type name, and the contents of the TraitList are
                    // never read, so the search terms themselves do not reach the audit record.
                    participant.ParticipantObjectID = eventType;

                    // In this branch and the two below, the lifecycle is assigned unconditionally
                    // and the Specified flag is set with it, so the lifecycle is written.
                    participant.ParticipantObjectDataLifeCycle = eventLifeCycle;
                    participant.ParticipantObjectDataLifeCycleSpecified = true;
                    participant.ParticipantObjectSensitivity = "normal";
                    // Object type 2 is used by all three search branches, whatever the collection
                    // holds.
                    participant.ParticipantObjectTypeCode = 2;

                    message.ParticipantObjectIdentification = new List<ParticipantObjectIdentificationType>();
                    message.ParticipantObjectIdentification.Add(participant);
                }
                else if (eventIdentificationType == AuditTrail.CodeSystem.EIS.Application && parameters is List<string>)
                {
                    // basically is when in parameters contains a List<String
                    ParticipantObjectIdentificationType participant = new ParticipantObjectIdentificationType();
                    // Matches the TraitList branch; only the runtime type of parameters differs,
                    // and the strings in the list are not read.
                    participant.ParticipantObjectIDTypeCode = new CodedValueType(AuditTrail.CodeSystem.Common.SearchCriteria);

                    participant.ParticipantObjectID = eventType;

                    participant.ParticipantObjectDataLifeCycle = eventLifeCycle;
                    participant.ParticipantObjectDataLifeCycleSpecified = true;
                    participant.ParticipantObjectSensitivity = "normal";
                    participant.ParticipantObjectTypeCode = 2;

                    message.ParticipantObjectIdentification = new List<ParticipantObjectIdentificationType>();
                    message.ParticipantObjectIdentification.Add(participant);

                }
                else if (eventIdentificationType == AuditTrail.CodeSystem.EIS.Application && parameters is List<Entity>)
                {
                    ParticipantObjectIdentificationType participant = new ParticipantObjectIdentificationType();
                    // The only branch that uses the EIS SearchCriteria code. Otherwise it matches
                    // the two branches above, and the entities in the list are not read.
                    participant.ParticipantObjectIDTypeCode = new CodedValueType(AuditTrail.CodeSystem.EIS.SearchCriteria);

                    participant.ParticipantObjectID = eventType;

                    participant.ParticipantObjectDataLifeCycle = eventLifeCycle;
                    participant.ParticipantObjectDataLifeCycleSpecified = true;
                    participant.ParticipantObjectSensitivity = "normal";
                    participant.ParticipantObjectTypeCode = 2;

                    message.ParticipantObjectIdentification = new List<ParticipantObjectIdentificationType>();
                    message.ParticipantObjectIdentification.Add(participant);

                }

                #endregion PARTICIPANT OBJECT


                // The returned message has EventIdentification set when the event type matched,
                // one active participant, and at most one participant object.
                return message;
            }
            finally
            {
                #region DEBUG
                // Runs after the return value is computed, and also when a helper or info call
                // throws; that exception still propagates to the caller.
                if (IWTrace.IsExitEnabled)
                {
                    IWTrace.Exit(MethodBase.GetCurrentMethod(), DateTime.UtcNow, startTime);
                }
                #endregion DEBUG
            }
        }

        /// <summary>
        /// Forwards a message that is already built, together with the caller's facility, and
        /// passes no EIS service id. When auditing is off, the call does nothing beyond tracing.
        /// </summary>
        public static void LogMessage(AuditLevel level, AuditFacility facility, AuditMessage message, Dictionary<string, object> contractList)
        {
            #region DEBUG
            DateTime startTime = DateTime.UtcNow;
            if (IWTrace.IsEntryEnabled)
            {
                IWTrace.Entry(System.Reflection.MethodBase.GetCurrentMethod(), startTime);
            }
            #endregion DEBUG

            try
            {
                if (isAuditEnabled)
                    AuditLogger.LogMessage(level, facility, message, contractList);
            }
            finally
            {
                #region DEBUG
                if (IWTrace.IsExitEnabled)
                {
                    IWTrace.Exit(MethodBase.GetCurrentMethod(), DateTime.UtcNow, startTime);
                }
                #endregion DEBUG
            }
        }

        /// <summary>
        /// Logs free text instead of a structured message and, unlike the AuditMessage overload,
        /// also passes EISServiceId to the logger.
        /// </summary>
        public static void LogMessage(AuditLevel level, AuditFacility facility, string message, Dictionary<string, object> contractList)
        {
            #region DEBUG
            DateTime startTime = DateTime.UtcNow;
            if (IWTrace.IsEntryEnabled)
            {
                IWTrace.Entry(System.Reflection.MethodBase.GetCurrentMethod(), startTime);
            }
            #endregion DEBUG

            try
            {
                // The text goes to the logger unchanged; this method does not check it for null or
                // empty.
                if (isAuditEnabled)
                    AuditLogger.LogMessage(level, facility, EISServiceId, message, contractList);
            }
            finally
            {
                #region DEBUG
                if (IWTrace.IsExitEnabled)
                {
                    IWTrace.Exit(MethodBase.GetCurrentMethod(), DateTime.UtcNow, startTime);
                }
                #endregion DEBUG
            }
        }

        /// <summary>
        /// Method that correspond to the main entry point of the audit procedures.
        /// It receive by parameter some informations of the service that is invoking this method.
        /// </summary>
        public static void LogMessage(AuditLevel level, AuditFacility facility, string eventType, object parameters,
                                      Dictionary<string, object> contractList)
        {
            #region DEBUG
            // The entry trace is written before auditing is checked, so calls show up in traces
            // even when auditing is off.
            DateTime startTime = DateTime.UtcNow;
            if (IWTrace.IsEntryEnabled)
            {
                IWTrace.Entry(System.Reflection.MethodBase.GetCurrentMethod(), startTime);
            }
            #endregion DEBUG

            try
            {
                // CreateMessage runs only inside this test, so with auditing off no ServerInfo or
                // ClientInfo lookup happens and no message is built. The caller's facility goes to
                // the logger, while the message itself is always created with AuditFacility.EIS.
                if (isAuditEnabled)
                    AuditLogger.LogMessage(level, facility, EISServiceId,
                                           CreateMessage(eventType, parameters),
                                           contractList);

            }
            finally
            {
                #region DEBUG
                if (IWTrace.IsExitEnabled)
                {
                    IWTrace.Exit(MethodBase.GetCurrentMethod(), DateTime.UtcNow, startTime);
                }
                #endregion DEBUG
            }
        }
    }
}
