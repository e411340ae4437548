// Stands in for Noah's Privevex.Noah.ClientIF assembly: the interfaces and types through which the
// business API (001_PrivevexNoah) talks to the Noah client service over .NET remoting. Only the types
// and members 001 uses are here; the objects passed across are [Serializable].
using System;

namespace Privevex.Noah.ClientIF
{
    public interface INoahClient { }
    public interface IStaticCmds { }
    public interface IPatient { }
    public interface ISession { }
    public interface IAction { }
    public interface IUnBoundAction { }
    public interface INCEventArgs { }
    public interface IAppPermission { }
    public interface ISettings { }
    public interface IRunningModuleDescr { }
    public interface IModuleCategory { }
    public interface IModuleAlias { }
    public interface IModule { }
    public interface IMobileCnf { }
    public interface IManufacturerSetup { }
    public interface IManufacture { }
    public interface IFastView { }
    public interface IDataType { }
    public interface IDataProcessingAgreement { }
    public interface IAcceptDataProcessingAgreement { }
    public interface IActionCategory { }
    public interface IActionConverter { }
    public interface IUser { }
    public interface IProtocol { }
    public interface IManufacModulIds { }
    public interface IFileTransferProgress { }
    public interface IDataDescr { }
    public interface IBSCallBack { }
    public interface IProvision2 { }
    public interface IDashboardAlertSearchOptions { }
    public interface IDashboardAlert { }
    public interface IMobileApp { }

    public enum NCDataType { }
    public enum NCAppAccessLevel { }
    public enum FastViewDataFormat { }
    public enum NoahAppType { }
    public enum SwitchPatientRes { }
    public enum NoahConsoleAction { }
    public enum NoahConsoleActionIcon { }
    public enum Priority { }
    public enum AlertObsoletedState { }
    public enum MobileAppType { }
    public enum ActionValidationType { }

    [Serializable]
    public class NoahClientConnect { }
    [Serializable]
    public class PatientData { }
    [Serializable]
    public class AcceptState { }
    [Serializable]
    public class DashboardAlert : IDashboardAlert { }
    [Serializable]
    public class DashboardAlertSearchOptions : IDashboardAlertSearchOptions { }
    [Serializable]
    public class AlertAssignee { }
    [Serializable]
    public class NCGeoLocation { }
    [Serializable]
    public class HIPAAActivityInf { }
    [Serializable]
    public class AppDataRequirements { }
    [Serializable]
    public class NoahProperties { }
    [Serializable]
    public class ANPermission : IAppPermission { }
    [Serializable]
    public class BSEventContext { }

    public static class NCActionEventType { }
}
