/*
 * Declares the contract for looking up a display text by its label.
 */
namespace ValvaVex.BusinessSytem.Localization
{
    public interface IStringProvider
    {
        string GetLocalizedString(string Label);
    }
}
