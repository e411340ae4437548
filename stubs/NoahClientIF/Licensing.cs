// Stands in for Noah's Core.Licensing assembly: the licence types BusinessAPI.cs of Privevex.Noah
// names. Types only; the licence answer itself comes from the Noah client, which always refuses.
namespace Core.Licensing
{
    public enum NoahLicenseType
    {
        Undefined = 0,
        NoahSuite = 1,
        FluidHealth = 2
    }

    public enum LevelOfNoah
    {
        Basic = 0,
        Professional = 1
    }

    [System.Serializable]
    public class SupportedLanguage
    {
        public int ID { get; set; }
        public string LangReg { get; set; }
        public string Language6393 { get; set; }
        public string LanguageGlobal { get; set; }
    }
}
