/*
 * Forwards the current-patient calls to the Noah client as they are. It also turns API actions and
 * unbound actions into the client's ActionData and UnboundActionData records. Both conversions
 * fill the shared fields through Fill. Only bound actions then add their patient and session IDs,
 * and the two-argument overload replaces only the public and private data of a record that already
 * exists.
 */
using System;
using Privevex.Noah.ClientIF;

namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// The Noah client calls for the current patient, and the forms in which actions and unbound
    /// actions travel to the Noah client.
    /// </summary>
    internal partial class communication
    {
        /// <summary>
        /// lockedByUserID comes straight from the Noah client's answer.
        /// </summary>
        internal SwitchPatientRes SetCurrentPatient(int patientID, out int lockedByUserID)
        {
            return _noahClient.SetCurrentPatient(patientID, out lockedByUserID);
        }

        internal PatientData GetCurrentPatient()
        {
            return _noahClient.GetCurrentPatient();
        }

        internal PatientData GetPatient(int patientID)
        {
            return _noahClient.GetPatient(patientID);
        }

        internal void ModulesCanSetPatient(bool enable)
        {
            _noahClient.ModulesCanSetPatient(enable);
        }

        /// <summary>
        /// The GUID of a client action or unbound action.
        /// </summary>
        private static Guid ObjectGUID(object obj)
        {
            IAction action = obj as IAction;
            // Any object that is not an IAction is cast to IUnBoundAction. Another type throws
            // InvalidCastException, and a null obj throws NullReferenceException on the property
            // access.
            return new Guid(action != null ? action.ActionGUID : ((IUnBoundAction)obj).ActionGUID);
        }

        private ActionData ToActionData(Action action)
        {
            ActionData data = new ActionData();
            Fill(data, action._actionGUID, action._userGUID, action._actionGroup, action._actionGroupGUID, action._createDate,
                 action._dataType, action._deviceType, action._hidden, action._moduleID, action._referencedActions,
                 action.UserInitials, action._description, action.PublicData, action.PrivateData);
            // Only bound actions carry these two keys; ToUnboundActionData sets neither.
            data.Fields["PatientID"] = action.PatientID;
            data.Fields["SessionID"] = action.SessionID;
            return data;
        }

        /// <summary>
        /// A client action with the data of the action that wraps it.
        /// </summary>
        private static ActionData ToActionData(Action action, ActionData data)
        {
            // Unlike the other overload, this builds nothing. It overwrites only the two data
            // blobs of the given record and returns that same object, so every other field stays
            // as it was.
            data.FastViewData.PublicContents = action.PublicData;
            data.FastViewData.PrivateContents = action.PrivateData;
            return data;
        }

        internal System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<ActionData>> GetArchivedActions()
        {
            return _noahClient.GetArchivedActions();
        }

        private UnboundActionData ToUnboundActionData(UnboundAction action)
        {
            UnboundActionData data = new UnboundActionData();
            // For unbound actions, the references come from ReferencedUnBoundActionsAsIntArray and
            // fill the same ReferencedActions field.
            Fill(data, action._actionGUID, action._userGUID, action.ActionGroup, action.ActionGroupGUID, action.CreateDate,
                 action.DataType, action.DeviceType, action.Hidden, action.ModuleID, action.ReferencedUnBoundActionsAsIntArray,
                 action.UserInitials, action.Description, action.PublicData, action.PrivateData);
            return data;
        }

        private static void Fill(ActionData data, Guid actionGUID, Guid userGUID, DateTime actionGroup, Guid? actionGroupGUID,
                                 DateTime createDate, Common.DataType dataType, short deviceType, bool hidden, int moduleID,
                                 int[] referencedActions, string userInitials, string description, byte[] publicData, byte[] privateData)
        {
            data.Fields["ObjectGUID"] = actionGUID;
            data.Fields["UserGUID"] = userGUID;
            data.Fields["ActionGroup"] = actionGroup;
            data.Fields["ActionGroupGUID"] = actionGroupGUID;
            data.Fields["CreateDate"] = createDate;
            // LastModifiedDate is set to the creation date, so a freshly filled record reads as
            // never modified.
            data.Fields["LastModifiedDate"] = createDate;
            // A null data type is stored as a default ClientIF.DataType, not as null. Any other
            // value is converted to the client's type.
            data.Fields["DataType"] = dataType == null ? new Privevex.Noah.ClientIF.DataType() : (Privevex.Noah.ClientIF.DataType)dataType;
            data.Fields["DeviceType"] = deviceType;
            data.Fields["Hidden"] = hidden;
            data.Fields["ModuleID"] = moduleID;
            data.Fields["ReferencedActions"] = referencedActions;
            data.Fields["UserInitials"] = userInitials;
            // Every record filled here starts out as not removed.
            data.Fields["IsRemoved"] = false;
            // The description goes into the fast-view contents, not into Fields.
            data.FastViewData.Contents = description;
            data.FastViewData.PublicContents = publicData;
            data.FastViewData.PrivateContents = privateData;
        }
    }
}
