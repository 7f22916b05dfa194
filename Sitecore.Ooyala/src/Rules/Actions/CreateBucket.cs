/*
 * Rule action that turns the rule's item into an item bucket, reaching the bucket manager only
 * through reflection with no compile-time reference to it. The type is looked up by assembly and
 * type name, its public static IsBucket and CreateBucket methods are fetched, and CreateBucket
 * runs only when IsBucket reports false for the item. If the type or either method cannot be
 * found, or either call throws, Apply returns with no effect.
 */
namespace Sitecore.Ooyala.Rules.Actions
{
    using System;
    using System.Reflection;

    using global::Sitecore.Data.Items;
    using global::Sitecore.Diagnostics;
    using global::Sitecore.Reflection;
    using global::Sitecore.Rules;
    using global::Sitecore.Rules.Actions;

    using Sitecore.Ooyala.Rules;

    /// <summary>The create bucket.</summary>
    /// <typeparam name="T">Type.</typeparam>
    public class CreateBucket<T> : RuleAction<T> where T : RuleContext
    {
        #region Public Methods and Operators

        /// <summary>The apply.</summary>
        /// <param name="ruleContext">The rule context.</param>
        public override void Apply(T ruleContext)
        {
            Assert.ArgumentNotNull(ruleContext, "ruleContext");
            Assert.ArgumentNotNull(ruleContext.Item, "ruleContext.Item");


            // A null type here means the bucket manager could not be resolved, and the whole
            // action does nothing.
            Type type = ReflectionUtil.GetTypeInfo("Sitecore.ItemBucket.Kernel.dll", "Sitecore.ItemBucket.Kernel.Managers.BucketManager");

            if (type != null)
            {
                MethodInfo isBucketMethod = type.GetMethod("IsBucket", BindingFlags.Public | BindingFlags.Static);
                MethodInfo createMethod = type.GetMethod("CreateBucket", BindingFlags.Public | BindingFlags.Static);

                if (isBucketMethod != null && createMethod != null)
                {
                    try
                    {
                        bool? result= isBucketMethod.Invoke(null, new object[] { ruleContext.Item }) as bool?;

                        // Only an explicit false starts creation; a null or non-bool return from
                        // IsBucket leaves the item untouched, so an item that is already a bucket
                        // is never converted again.
                        if (result!=null && result.Value==false)
                        {
                            createMethod.Invoke(null, new object[] { ruleContext.Item });
                        }
                    }
                    catch
                    {
                     //  do nothing
                    }
                }
            }

        }

        #endregion
    }
}
