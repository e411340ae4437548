/*
 * Builds the Spanish table of interface text, using the same keys in the same order as
 * GBStringProvider, so every LocalizedStringTable property resolves in either language.
 * RefreshLocale selects this provider when the uppercased UI culture name contains "ES". Because
 * that check runs last, it wins over a "GB" or "US" match, so both "es-US" and "es-MX" end up
 * here. Entries are added with Dictionary.Add, so a repeated key throws during construction. The
 * placeholder indexes match the British table, so one string.Format call with the same arguments
 * works for both languages.
 */
using System.Collections.Generic;

namespace ValvaVex.BusinessSytem.Localization
{
    public class SPStringProvider : LocalizedStringProvider
    {
        public SPStringProvider()
        {
            // _labels must be assigned before the Add calls. The base class never creates it, and
            // GetLocalizedString would fail on a null _labels.
            _labels = new Dictionary<string, string>();

            //CRITICAL MSGS
            _labels.Add("GenericMessageBoxCaption", "ValvaVex Sync 4 - Mensaje");
            _labels.Add("OfflineModeWarning", "Esta utilizando ValvaVex Sync 4 en modo offline. Los cambios o acciones realizados no serán grabados. Por favor tome los recaudos necesarios para re ingresar la información una vez que la conectividad sea restaurada.");
            _labels.Add("ErrorSettingLocale", "Error configurando regionalización. Tomando valor default US-en");
            // {0} is filled by GetGenericErrorMessage; the \n moves the error detail onto a new
            // line.
            _labels.Add("GenericErrorMsgFormat", "Ha ocurrido un error inesperado. Por favor contactese con Soporte Técnico.\n{0}");
            _labels.Add("UniqueInstanceAllowed", "Se ha detectado corriendo otra instancia de ValvaVex Sync 4. Por favor intente nuevamente o asegurese que no haya corriendo otra instancia de la aplicacion en otra sesión del computador.");
            _labels.Add("ValvaVexSyncNotRunningNonAdmin", "El servicio 'ValvaVex Sync Service' no esta corriendo. Por favor reinicie su computadora. Si este mensaje sigue apareciendo por favor contacte al servicio técnico de Ixdavia. Dejar este problema sin resolución puede llevar a la pérdida de datos.");
            _labels.Add("ValvaVexSyncNotRunningAdmin", "El servicio 'ValvaVex Sync Service' no esta corriendo. Por favor seleccione \"Si\" en la pantalla de confirmación del sistema operativo para iniciar el servicio. Dejar este problema sin resolución puede llevar a la pérdida de datos.");
            // Here {0} sits inside single quotes, so a service name passed to string.Format is
            // shown quoted, for example 'X'.
            _labels.Add("ServiceNotRunningFormat", "El servicio '{0}' no esta corriendo.\nPor favor reinicie su computador. Si este mensaje sigue apareciendo por favor contacte al servicio técnico de Ixdavia. Dejar este problema sin resolución puede llevar a la pérdida de datos.");

            //OTHER MSGS
            _labels.Add("ZipCodeLabel", "Código Postal");
            _labels.Add("DobLabel", "Fecha Nacim.");
            _labels.Add("Address1Label", "Dirección Linea 1");
            _labels.Add("Address2Label", "Dirección Linea 2");
            _labels.Add("EmailAddressLabel", "Dirección de Email");
            _labels.Add("PhysicianLabel", "Médico Principal");
            _labels.Add("ReferralLabel", "Médico Referencia");
            _labels.Add("StateLabel", "Estado");
            _labels.Add("CityLabel", "Ciudad");

            // Unlike the British table, LicenseLabel and LicenseInfoHeader hold different texts
            // here, which is why they are kept as separate keys.
            _labels.Add("LicenseLabel", "Licencia NOAH");
            _labels.Add("LicenseInfoHeader", "Información Licencia NOAH");
            _labels.Add("UpdateAvailableLabel", "Actualización Disponible!");
            _labels.Add("LastSessionLabel", "Última Sesión");
            _labels.Add("LastAudiogramLabel", "Último Audiograma");
            _labels.Add("PatientSummaryLabel", "Paciente (resúmen)");
            _labels.Add("InstalledModulesLabel", "Módulos Instalados");
            _labels.Add("EditPatientLabel", "Mostrar Información del Paciente");
            _labels.Add("AllSessionsLabel", "Todas las Sesiones");
            _labels.Add("CloseLabel", "Cerrar");

            _labels.Add("FormPatientID", "ID Paciente");
            _labels.Add("FormFirstName", "Nombre");
            _labels.Add("FormLastName", "Apellido(s)");
            _labels.Add("FormMiddleInitial", "Seg. Nombre");
            _labels.Add("FormGender", "Sexo");
            _labels.Add("FormSecondaryInsurance", "Otro Seguro Med.");
            _labels.Add("FormHomePhone", "Teléfono Particular");
            _labels.Add("FormWorkPhone", "Teléfono Laboral");
            _labels.Add("FormPrimaryInsurance", "Seguro Med. Prim.");
            _labels.Add("FormExportData", "Exportar Datos");
            _labels.Add("FormReference", "Referencia");

            // The argument order is the same as in the British template, but {3} is placed
            // mid-sentence: 30 days gives "Válida por: 30 días". Indexes 0 to 5 require six
            // arguments, and every line ends in \r\n.
            string licenseFormat = "";
            licenseFormat += "Usuario: {0} {1}\r\n";
            licenseFormat += "Compañía: {2}\r\n";
            licenseFormat += "Válida por: {3} días\r\n";
            licenseFormat += "Tipo Licencia: {4}\r\n";
            licenseFormat += "Nro. de Serie: {5}\r\n";
            _labels.Add("NoahLicenseInfoFormat", licenseFormat);
            _labels.Add("PatientInfoHeader", "Información del Paciente");
            _labels.Add("DataSubmitting", "Sincronizando datos");
            _labels.Add("ProxyCredentialsLabel", "Su conexión necesita autenticarse con el proxy");
            _labels.Add("EnterCredentialsLabel", "Por favor ingrese sus datos datos de usuario");
            _labels.Add("UserLabel", "Usuario");
            _labels.Add("PwdLabel", "Clave");

            // These are the four lines of the update notice, each read by its own property,
            // matching the four British keys.
            _labels.Add("WebUpdate_NewVersion_Line1", "Hay una nueva versión de ValvaVex Sync disponible.");
            _labels.Add("WebUpdate_NewVersion_Line2", "La actualización contiene mejoras de estabilidad para ValvaVex Sync.");
            _labels.Add("WebUpdate_NewVersion_Line3", "* ValvaVex Sync se cerrará si selecciona Actualizar Ahora. *");
            _labels.Add("WebUpdate_NewVersion_Line4", "Ud. puede volver a abrir el paciente desde Ixdavia una vez que la instalación finalice.");
            _labels.Add("WebUpdate_AdminRequired", "Necesita ser administrador para instalar la actualización.");
            _labels.Add("WebUpdate_RunNowBtn", "Actualizar Ahora");
            _labels.Add("WebUpdate_RemindMeAgainBtn", "Recordármelo en 24 horas");
            _labels.Add("WebUpdate_ContactUsBtn", "¿Necesita ayuda? - Contáctenos");
            _labels.Add("Msg_MoreRecentInformation", "Hay información  mas actualizada para este paciente pendiente de ser sincronizada en la bandeja de salida. BRIVAVIK utilizará esta versión.");
            // The two placeholders match the British template: {0} is the error reference and {1}
            // is the detail after "CreateXmlFromDB - ".
            _labels.Add("Msg_ErrorClosingBRIVAVIK_Format", "Ocurrio un error cerrando BRIVAVIK (referenecia: {0}), Por favor verifique el archivo de log.\n CreateXmlFromDB - {1}.");
            _labels.Add("Msg_DataNotSubmited", "No se pudieron sincronizar los datos durante 30 segundos. Esto puede deberse a problemas de conectividad. ValvaVex Sync Service seguirá intentando sincronizar los datos en segundo plano.");
            _labels.Add("Msg_ModuleNotAvailable", "El módulo que creó esta acción no está instalado. ¿Desea abrirla con otro módulo?");
            _labels.Add("Msg_ModuleNoOtherAvailable", "El módulo que creó esta acción no está instalado y no hay otro módulo compatible para abrirla.");
            _labels.Add("Msg_CantLaunchModule", "No se puede ejecutar el módulo. Ya hay una instancia del mismo corriendo.");
            _labels.Add("Msg_CantLaunchModuleGeneric", "No se pudo ejecutar el módulo.");
            _labels.Add("Msg_ModulesStillRunning", "Hay módulos ejecutandose. Por favor cierre todos los módulos abiertos antes de salir de ValvaVex Sync 4.");
            _labels.Add("Msg_ModulesStillRunning_Save", "Hay módulos ejecutandose. Por favor cierre todos los módulos abiertos antes de grabar.");
            _labels.Add("Msg_SclInvalid", "El archivo SCL parece ser inválido.");
            // {0} takes the field's display name: "Código Postal" gives "Código Postal es
            // requerido.". In the next template the name follows "El valor de", and "(xx/xx/xxxx)"
            // is printed as written.
            _labels.Add("MsgFieldIsRequiredFormat", "{0} es requerido.");
            _labels.Add("MsgFieldIsInvalidDateFormat", "El valor de {0} no es una fecha válida (xx/xx/xxxx).");
            _labels.Add("MsgFieldIsInvalidDateRange", "{0} está fuera del rango válido");
            _labels.Add("Msg_InvalidData", "Datos inválidos. Por favor revise los campos en rojo.");
            _labels.Add("Msg_FillInPatientData", "Por favor ingrese los datos requeridos del paciente.");
            _labels.Add("Msg_UnsavedData", "Hay datos sin grabar. Presione Si para cerrar la aplicacion y descartarlos. Sino, presione No y grabelos antes de cerrar nuevamente.");
            // The \n starts the OK or Cancel instructions on a new line of the same message.
            _labels.Add("Msg_SaveNotification", "Al grabar, se terminará la sesión del paciente actual y se generará un archivo con los datos para enviar a Ixdavia la próxima vez que este conectado.\nPresione OK para proceder y comenzar una sesión con un paciente nuevo, o Cancelar para continuar trabajando con el paciente actual.");
            _labels.Add("Msg_SaveOK", "Datos actualizados.");
            _labels.Add("Msg_ParentCoNotSet", "Advertencia: ID de compañia padre no ha sido configurado.");


            // The \n separates the service warning from the advice to restart.
            _labels.Add("SvcNoahAnyServiceNotRunning", "Algúno de los servicios NOAH (Noah Client o Noah Server) no esta corriendo.\nPor favor reinicie su computador. Si este mensaje sigue apareciendo por favor contacte al servicio técnico de Ixdavia. Dejar este problema sin resolución puede llevar a la pérdida de datos.");

            _labels.Add("Msg_ExportCompleted", "Exportación finalizada.");
            _labels.Add("Msg_ExportError", "Ha ocurrido un error exportando los datos del paciente.");
            _labels.Add("SelectOutpuPathLabel", "Seleccione ubicación.");
            _labels.Add("OfflineDataLabel", "Datos Offline");
            // "Save" is the last key, read by LocalizedStringTable.Save; any key added to one
            // language table needs a matching Add here, or lookups in this language return an
            // empty string.
            _labels.Add("Save", "Guardar");
        }
    }
}
