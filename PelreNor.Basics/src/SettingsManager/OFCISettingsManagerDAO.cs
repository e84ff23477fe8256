/*
 * Contract for fetching and storing setting strings by key.
 */
namespace PelreNor.Basics.SettingsManager
{
    public interface OFCISettingsManagerDAO
    {
        string GetValue(string sKey);
        void SetValue(string sKey, string sValue);
    }
}
