namespace Privevex.Noah.BusinessAPI
{
    /// <summary>
    /// Setup data for one maker, stored as an opaque byte block under a string key.
    /// </summary>
    public class ManufacturerSetup
    {
        public int ManufacturerID { get; private set; }
        public string Key { get; private set; }
        public byte[] Data { get; private set; }

        public ManufacturerSetup(int manufacturerID, string key, byte[] data)
        { }

    }
}
