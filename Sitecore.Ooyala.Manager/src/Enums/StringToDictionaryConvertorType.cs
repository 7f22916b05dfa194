/*
 * Metadata is the only string-to-dictionary conversion kind this enum offers.
 */
namespace Sitecore.Ooyala.Manager.Enums
{
    public enum StringToDictionaryConvertorType
    {
        Metadata
    }
}
