/*
 * Static checks on an Ooyala account's API key and secret, each yielding a ValidateAccountStatus
 * or a boolean. ValidateAccount runs its checks in a fixed order: a null item, both credentials
 * blank (accepted as Success), exactly one blank, a duplicate of another account under the Ooyala
 * media library, and finally a live check through Account.CheckForValidation. The item overloads
 * read the key and secret fields and follow the same steps as the string overloads, which take the
 * item ID separately.
 */
namespace Sitecore.Ooyala.Validators
{
    using System;
    using System.Linq;

    using global::Sitecore.Configuration;
    using global::Sitecore.Data;
    using global::Sitecore.Data.Items;
    using global::Sitecore.Diagnostics;

    using Sitecore.Ooyala.Enum;
    using Sitecore.Ooyala.Provider.Logic;

    /// <summary>The account item validator.</summary>
    public class AccountItemValidator
    {
        #region Public Methods and Operators

        /// <summary>The verify account item existing.</summary>
        /// <param name="accountItem">The account item.</param>
        /// <returns>The System.Boolean.</returns>
        public static bool VerifyAccountItemExisting(Item accountItem)
        {
            // Passes the item's own ID so the item does not match itself in the duplicate search.
            return VerifyAccountItemExisting(accountItem[Templates.Account.ApiKey], accountItem[Templates.Account.ApiSecret], accountItem.ID);
        }

        /// <summary>The verify account item existing.</summary>
        /// <param name="apiKey">The api key.</param>
        /// <param name="apiSecret">The api secret.</param>
        /// <param name="accountItemID">The account item id.</param>
        /// <returns>The System.Boolean.</returns>
        public static bool VerifyAccountItemExisting(string apiKey, string apiSecret, ID accountItemID)
        {
            try
            {
                // Duplicates are searched only in the master database below the media library
                // item; if that item is missing, the exception thrown here is caught below and the
                // method reports no duplicate.
                var ooyalaMediaItem = Database.Master.GetItem(IDs.Items.MediaLibrary);

                if (ooyalaMediaItem == null)
                {
                    throw new Exception("VerifyAccountItemExisting failed cause ooyala Media Item is null");
                }

                var descendants = ooyalaMediaItem.Axes.GetDescendants();

                // A descendant counts as a duplicate when it uses the account template, has
                // exactly the same key and secret, and is a different item; e.g. two accounts with
                // key K and secret S give true for either one, while a lone account with them
                // gives false. Neither credential may equal the empty string for a match.
                return descendants.Any(
                    item =>
                    item.TemplateID == Templates.Account.TemplateID && apiKey != string.Empty
                    && apiSecret != string.Empty && item[Templates.Account.ApiKey] == apiKey 
                    && item[Templates.Account.ApiSecret] == apiSecret && accountItemID != item.ID);
            }
            catch (Exception ex)
            {
                // Any failure is logged at info level and treated as no duplicate, so validation
                // goes on to the remote check.
                Log.Info("VerifyAccountItemExisting failed " + ex.Message, new object());
                return false;
            }
        }

        /// <summary>The validate account.</summary>
        /// <param name="accountItem">The account item.</param>
        /// <returns>The Sitecore.Ooyala.Enum.ValidateAccountStatus.</returns>
        public static ValidateAccountStatus ValidateAccount(Item accountItem)
        {
            if (accountItem == null)
            {
                return ValidateAccountStatus.AccountItemIsNull;
            }

            var apiSecret = accountItem[Templates.Account.ApiSecret];
            var apiKey = accountItem[Templates.Account.ApiKey];

            // Both fields blank is accepted as Success without any duplicate search or server
            // call.
            if (string.IsNullOrEmpty(apiSecret) && string.IsNullOrEmpty(apiKey))
            {
                return ValidateAccountStatus.Success;
            }

            // Exactly one blank field is the only case that yields CredentialsAreEmpty.
            if (string.IsNullOrEmpty(apiSecret) || string.IsNullOrEmpty(apiKey))
            {
                return ValidateAccountStatus.CredentialsAreEmpty;
            }

            // The duplicate check runs before the server call, so a key and secret pair already
            // held by another account returns Exist without contacting Ooyala.
            if (VerifyAccountItemExisting(accountItem))
            {
                return ValidateAccountStatus.Exist;
            }

            var account = new Account(apiKey, apiSecret);

            // Maps the remote result onto the status enum; any ValidStatus other than the three
            // listed falls to default and is reported as Success.
            switch (account.CheckForValidation())
            {
                case Account.ValidStatus.Correct:
                    return ValidateAccountStatus.Success;

                case Account.ValidStatus.ApiKeyWrong:
                    return ValidateAccountStatus.ApiKeyOrConnectionIsBroken;

                case Account.ValidStatus.ApiSecretWrong:
                    return ValidateAccountStatus.ApiSecretIsIncorrect;

                default:
                    return ValidateAccountStatus.Success;
            }
        }

        /// <summary>The validate account.</summary>
        /// <param name="apiKey">The api key.</param>
        /// <param name="apiSecret">The api secret.</param>
        /// <param name="accountItemID">The account item id.</param>
        /// <returns>The Sitecore.Ooyala.Enum.ValidateAccountStatus.</returns>
        public static ValidateAccountStatus ValidateAccount(string apiKey, string apiSecret, ID accountItemID)
        {
            // Same order of checks as the item overload, with the given ID excluded from the
            // duplicate search.
            if (string.IsNullOrEmpty(apiSecret) && string.IsNullOrEmpty(apiKey))
            {
                return ValidateAccountStatus.Success;
            }

            if (string.IsNullOrEmpty(apiSecret) || string.IsNullOrEmpty(apiKey))
            {
                return ValidateAccountStatus.CredentialsAreEmpty;
            }

            if (VerifyAccountItemExisting(apiKey, apiSecret, accountItemID))
            {
                return ValidateAccountStatus.Exist;
            }

            var account = new Account(apiKey, apiSecret);

            switch (account.CheckForValidation())
            {
                case Account.ValidStatus.Correct:
                    return ValidateAccountStatus.Success;

                case Account.ValidStatus.ApiKeyWrong:
                    return ValidateAccountStatus.ApiKeyOrConnectionIsBroken;

                case Account.ValidStatus.ApiSecretWrong:
                    return ValidateAccountStatus.ApiSecretIsIncorrect;

                default:
                    return ValidateAccountStatus.Success;
            }
        }

        /// <summary>The are empty credentials.</summary>
        /// <param name="accountItem">The account item.</param>
        /// <returns>The System.Boolean.</returns>
        public static bool AreEmptyCredentials(Item accountItem)
        {
            // A null item counts as having empty credentials.
            if (accountItem == null)
            {
                return true;
            }

            var apiSecret = accountItem[Templates.Account.ApiSecret];
            var apiKey = accountItem[Templates.Account.ApiKey];

            // Unlike ValidateAccount, one blank field is enough to return true here, and both
            // blank also returns true.
            if (string.IsNullOrEmpty(apiSecret) || string.IsNullOrEmpty(apiKey))
            {
                return true;
            }

            return false;
        }


        /// <summary>The is not null or childless.</summary>
        /// <param name="item">The item.</param>
        /// <returns>The System.Boolean.</returns>
        public static bool IsNotNullOrChildless(Item item)
        {
            if (item == null)
            {
                return false;
            }

            // An item that exists but has no children gives the same false as a null item.
            if (!item.HasChildren)
            {
                return false;
            }

            return true;
         }

        #endregion
    }
}
