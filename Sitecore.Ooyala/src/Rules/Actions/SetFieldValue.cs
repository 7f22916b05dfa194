namespace Sitecore.Ooyala.Rules.Actions
{
    using global::Sitecore.Diagnostics;
    using global::Sitecore.Rules;
    using global::Sitecore.Rules.Actions;

    using Sitecore.Ooyala.Rules;
   
    /// <summary>The set field value.</summary>
    /// <typeparam name="T">Type.</typeparam>
    public class SetFieldValue<T> : RuleAction<T> where T : RuleContext
    {
        #region Public Properties

        /// <summary>Gets or sets the field name.</summary>
        public string FieldName { get; set; }

        /// <summary>Gets or sets the value.</summary>
        public string Value { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>The apply.</summary>
        /// <param name="ruleContext">The rule context.</param>
        public override void Apply(T ruleContext)
        {
            Assert.ArgumentNotNull(ruleContext, "ruleContext");
            Assert.ArgumentNotNull(ruleContext.Item, "ruleContext.Item");

            // The field is looked up by name; an unknown or null name gives no field, and then
            // nothing is changed.
            var field = ruleContext.Item.Fields[this.FieldName];

            if (field != null)
            {
                // The value is assigned directly, so the caller is responsible for putting the
                // item into editing state when that is required.
                field.Value = this.Value;
            }
        }

        #endregion
    }
}
