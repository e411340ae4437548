/*
 * Holds one manufacturer setup entry: manufacturer ID, key, data type as an int, language flag,
 * language ID and data bytes, none of which can be changed after construction. It can be built
 * from plain values, from the client's separate parts, or from a client setup object.
 */
namespace Privevex.Noah.BusinessAPI
{
    public class ManufacturerSetup
    {
        public int ManufacturerID { get; private set; }
        public string Key { get; private set; }
        public byte[] Data { get; private set; }

        /// <summary>
        /// This constructor leaves DataType, LanguageDependent and LanguageID at 0, false and 0.
        /// </summary>
        public ManufacturerSetup(int manufacturerID, string key, byte[] data)
        {
            ManufacturerID = manufacturerID;
            Key = key;
            Data = data;
        }

        /// <summary>
        /// The data type, language and data of a setup as the Noah client gives it.
        /// </summary>
        internal ManufacturerSetup(int manufacturerID, string key, Privevex.Noah.ClientIF.NCDataType dataType, bool languageDependent, int languageID, object data)
        {
            ManufacturerID = manufacturerID;
            Key = key;
            DataType = (int)dataType;
            LanguageDependent = languageDependent;
            LanguageID = languageID;
            // Data that is not a byte array becomes null here instead of failing, because of the
            // as cast.
            Data = data as byte[];
        }

        /// <summary>
        /// An empty setup, when the client's setup is null.
        /// </summary>
        internal ManufacturerSetup(Privevex.Noah.ClientIF.IManufacturerSetup setup)
        {
            if (setup != null)
            {
                ManufacturerID = setup.ManufacturerID;
                Key = setup.Key;
                // DataType and Data are method calls on the client setup, and the enum is stored
                // as its number.
                DataType = (int)setup.DataType();
                LanguageDependent = setup.LanguageDependent;
                LanguageID = setup.LanguageID;
                Data = setup.Data() as byte[];
            }
        }

        public int DataType { get; private set; }
        public bool LanguageDependent { get; private set; }
        public int LanguageID { get; private set; }

    }
}
