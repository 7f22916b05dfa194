namespace Sitecore.Ooyala.Enum
{
    using System.ComponentModel;

    /// <summary>The validate account status.</summary>
    public enum ValidateAccountStatus
    {
        /// <summary>The credentials are empty.</summary>
        [Description("API Key or API Secret is Empty!")]
        CredentialsAreEmpty, 

        /// <summary>The connection error.</summary>
        [Description("API Key is Incorrect or connection with Ooyala server is broken!")]
        ApiKeyOrConnectionIsBroken,

        /// <summary>The code incorrect.</summary>
        [Description("API Secret is Incorrect!")]
        ApiSecretIsIncorrect,

        /// <summary>The success.</summary>
        [Description("Success.")]
        Success,

        /// <summary>The exist.</summary>
        [Description("This Account is already exist!")]
        Exist,

        /// <summary>The account item is null.</summary>
        [Description("Account definition Item Is Null")]
        AccountItemIsNull,
    }
}
