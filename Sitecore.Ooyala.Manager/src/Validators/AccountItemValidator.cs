/*
 * Checks Ooyala account credentials held on Sitecore items. ValidateAccount rejects a half-filled
 * key and secret pair, then searches the master database's media library for another account item
 * with the same pair, and only then asks the provider's Account class to check them. Two empty
 * fields count as success, and a failed search is logged and treated as no duplicate. The Item
 * overloads read the "API Key" and "API Secret" fields, while the string overloads take the values
 * directly plus the ID of the item to skip.
 */
using System;
using System.Linq;
using Sitecore.Data.Items;
using Sitecore.Ooyala.Manager.Enums;
using Sitecore.Ooyala.Provider.Logic;

namespace Sitecore.Ooyala.Manager.Validators
{
    public class AccountItemValidator
    {
        //verify account exist
        public static bool VerifyAccountItemExisting(Item accountItem)
        {
            // Passing null makes the search start at the master database's media library.
            return VerifyAccountItemExisting(accountItem, null);
        }
        //verify account exist
        public static bool VerifyAccountItemExisting(Item accountItem, Item rootItem)
        {
            try
            {
                if (rootItem == null)
                {
                    rootItem = Data.Database.GetDatabase("master").GetItem("/sitecore/media library");
                }

                // A missing root is raised as an exception so the catch below logs it and returns
                // false.
                if (rootItem == null) throw new Exception("VerifyAccountItemExisting failed cause ooyala Media Item is null");
                // GetDescendants walks the whole subtree, so the cost grows with the size of the
                // media library.
                var descendants = rootItem.Axes.GetDescendants();
                // A match needs the Ooyala Account template, a non-empty key and secret on the
                // checked item, the same key and secret on the candidate, and a different ID, so
                // an item never matches itself. Example: items A and B both hold key k and secret
                // s; checking A finds B and returns true.
                return descendants.Any(
                    item =>
                    item.Template.FullName == "Ooyala/Ooyala Account" && accountItem["API Key"] != string.Empty &&
                    accountItem["API Secret"] != string.Empty && item["API Key"] == accountItem["API Key"] &&
                    item["API Secret"] == accountItem["API Secret"] && accountItem.ID != item.ID);
            }
            catch (Exception ex)
            {
                // Any failure is logged at Info level and reported as false, so callers see an
                // error as no duplicate found.
                Sitecore.Diagnostics.Log.Info("VerifyAccountItemExisting failed " + ex.Message, new object());
                return false;
            }
        }

        /// <summary>
        /// Same search for values not yet saved on an item; pass the ID of the item being edited so
        /// it is skipped.
        /// </summary>
        public static bool VerifyAccountItemExisting(string apiKey, string apiSecret, Data.ID accountItemID)
        {
            try
            {
                var rootItem = Sitecore.Data.Database.GetDatabase("master").GetItem("/sitecore/media library");
                if (rootItem == null) throw new Exception("VerifyAccountItemExisting failed cause ooyala Media Item is null");
                var descendants = rootItem.Axes.GetDescendants();
                return descendants.Any(
                    item =>
                    item.Template.FullName == "Ooyala/Ooyala Account" && apiKey != string.Empty &&
                    apiSecret != string.Empty && item["API Key"] == apiKey &&
                    item["API Secret"] == apiSecret && accountItemID != item.ID);
            }
            catch (Exception ex)
            {
                Sitecore.Diagnostics.Log.Info("VerifyAccountItemExisting failed " + ex.Message, new object());
                return false;
            }
        }


        /// <summary>
        /// Checks run from cheapest to costliest: null item, empty fields, duplicate search, then
        /// the Account check, which runs only when both fields are filled and unique.
        /// </summary>
        public static ValidateAccountStatus ValidateAccount(Item accountItem)
        {
            if (accountItem == null)
            {
                return ValidateAccountStatus.AccountItemIsNull;
            }
            var apiSecret = accountItem["API Secret"];
            var apiKey = accountItem["API Key"];
            // Account is empty
            if (string.IsNullOrEmpty(apiSecret) && string.IsNullOrEmpty(apiKey))
            {
                // A blank account item passes as Success without ever calling Account.
                return ValidateAccountStatus.Success;
            }
            // Account is not empty
            // account credential is not empty
            if (string.IsNullOrEmpty(apiSecret) || string.IsNullOrEmpty(apiKey))
            {
                // Exactly one field filled, such as a key with no secret, gives
                // CredentialsAreEmpty.
                return ValidateAccountStatus.CredentialsAreEmpty;
            }

            // A duplicate elsewhere in the media library stops validation before the credentials
            // are checked.
            if (VerifyAccountItemExisting(accountItem))
            {
                return ValidateAccountStatus.Exist;
            }
            var account = new Account(apiKey, apiSecret);
            // Only the two wrong-credential statuses map to failures; Correct and any other status
            // give Success.
            switch (account.CheckForValidation())
            {
                case Account.ValidStatus.ApiKeyWrong:
                    return ValidateAccountStatus.ApiKeyOrConnectionIsBroken;
                case Account.ValidStatus.ApiSecretWrong:
                    return ValidateAccountStatus.ApiSecretIsIncorrect;
                case Account.ValidStatus.Correct:
                    return ValidateAccountStatus.Success;
                default:
                    return ValidateAccountStatus.Success;
            }
        }

        /// <summary>
        /// Same order as the Item overload, with no null-item case; accountItemID is only used to
        /// skip that item in the duplicate search.
        /// </summary>
        public static ValidateAccountStatus ValidateAccount(string apiKey, string apiSecret, Data.ID accountItemID)
        {
            // Account is empty
            if (string.IsNullOrEmpty(apiSecret) && string.IsNullOrEmpty(apiKey))
            {
                return ValidateAccountStatus.Success;
            }
            // Account is not empty
            // account credential is not empty
            if (string.IsNullOrEmpty(apiSecret) || string.IsNullOrEmpty(apiKey))
            {
                return ValidateAccountStatus.CredentialsAreEmpty;
            }

            // Uses the string overload so values that are not yet saved are compared.
            if (VerifyAccountItemExisting(apiKey, apiSecret, accountItemID))
            {
                return ValidateAccountStatus.Exist;
            }
            var account = new Account(apiKey, apiSecret);
            switch (account.CheckForValidation())
            {
                case Account.ValidStatus.ApiKeyWrong:
                    return ValidateAccountStatus.ApiKeyOrConnectionIsBroken;
                case Account.ValidStatus.ApiSecretWrong:
                    return ValidateAccountStatus.ApiSecretIsIncorrect;
                case Account.ValidStatus.Correct:
                    return ValidateAccountStatus.Success;
                default:
                    return ValidateAccountStatus.Success;
            }
        }

        /// <summary>
        /// Unlike ValidateAccount, which accepts two empty fields, this returns true when the item
        /// is null or either field is empty.
        /// </summary>
        public static bool AccountParameterIsNullOrEmpty(Item accountItem)
        {
            if (accountItem == null)
            {
                return true;
            }
            var apiSecret = accountItem["API Secret"];
            var apiKey = accountItem["API Key"];
            if (string.IsNullOrEmpty(apiSecret) || string.IsNullOrEmpty(apiKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for a non-null item with at least one child; the item's own fields are not
        /// checked.
        /// </summary>
        public static bool VerifyItemIsNotNullOrEmpty(Item item)
        {
            if (item == null) return false;
            if (!item.HasChildren) return false;
            return true;
        }

    }
}
