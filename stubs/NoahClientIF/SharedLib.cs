// Stands in for Noah's NoahSystemCS_SharedLib assembly: the types 001_PrivevexNoah uses from it
// (NoahSoftwareUpdateAPI, NoahClassesUser). Only the types and members 001 calls are here.
using System;

namespace NoahSystemCS_SharedLib
{
    public enum Noah4EngineCommandEnum { }

    [Serializable]
    public class NoahESUser { }
}
