/*
 * Results of checking account credentials, each carrying its message in a System.ComponentModel
 * Description attribute; the ValidateAccount overloads in AccountItemValidator return these
 * values.
 */
using System.ComponentModel;

namespace Sitecore.Ooyala.Manager.Enums
{
    public enum ValidateAccountStatus
    {
        [Description("API Key or API Secret is Empty!")]
        CredentialsAreEmpty,
        [Description("API Key is Incorrect. Or connection with Ooyala server is broken!")]
        ApiKeyOrConnectionIsBroken,
        [Description("API Secret is Incorrect!")]
        ApiSecretIsIncorrect,
        [Description("Success.")]
        Success,
        [Description("This Account is already exist!")]
        Exist,
        [Description("Account definition Item Is Null")]
        AccountItemIsNull
    }
}
