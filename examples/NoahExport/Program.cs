/*
 * Prints a Noah 4 database through INoah4Export. After Initialize, the program walks every patient
 * ID, then that patient's sessions, then each session's actions. It fetches each action's data and
 * references one action at a time and prints one indented line per patient, session and action.
 */
using System;
using BRIVAVIK.Migrations.Commons;
using BRIVAVIK.Migrations.Noah4;
using NoahDataObjects;

namespace NoahExport
{
    /// <summary>
    /// The export host's part: IxdaviaMDB loads the database layer that ServerSettings.xml names, as
    /// the Noah server does, and every patient is printed with its sessions, actions and their data.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            IxdaviaMDB mdb = new IxdaviaMDB();
            // All later calls go through the interface, and Initialize comes before any of them.
            INoah4Export export = mdb;
            export.Initialize();
            foreach (int patientId in export.GetAllPatientIDs())
            {
                Patient patient = export.GetPatient(patientId);
                Console.WriteLine("Patient {0}: {1} {2}, born {3:yyyy-MM-dd}, {4} session(s)", patient.ID, patient.FirstName, patient.LastName, patient.BirthDate, patient.SessionCount);
                foreach (Session session in export.GetSessions(patientId))
                {
                    Console.WriteLine("  Session {0} of {1:yyyy-MM-dd HH:mm}, {2} action(s)", session.ID, session.CreateDate, session.ActionCount);
                    // The name is fully qualified because System is imported, and System.Action
                    // would otherwise clash with it.
                    foreach (NoahDataObjects.Action action in export.GetActions(session.ID))
                    {
                        byte[] publicData, privateData;
                        // Either array may be null. It is then reported as 0 bytes rather than
                        // read.
                        export.GetActionData(action.ID, out publicData, out privateData);
                        Console.WriteLine("    Action {0} '{1}' module {2} data type {3}: public {4} bytes, private {5} bytes, references [{6}]",
                            action.ID, action.Description, action.ModuleID, action.DataTypeCode,
                            publicData == null ? 0 : publicData.Length, privateData == null ? 0 : privateData.Length,
                            string.Join(",", export.GetActionReferences(action.ID)));
                    }
                }
            }
            ((IDisposable)mdb).Dispose();
        }
    }
}
