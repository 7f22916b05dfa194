// Stand-in for the host's renderField pipeline: the field of an item rendered as markup (Result.FirstPart).
// GetFieldValue, the host's first processor, gives the field's value and its type key (the field type in
// lower case, e.g. "rich text").
using Sitecore.Data.Fields;
using Sitecore.Data.Items;

namespace Sitecore.Pipelines.RenderField
{
    public class RenderFieldArgs : PipelineArgs
    {
        public RenderFieldArgs()
        {
            Result = new RenderFieldResult();
        }

        public Item Item { get; set; }

        public string FieldName { get; set; }

        public string FieldTypeKey { get; set; }

        public RenderFieldResult Result { get; private set; }
    }

    public class RenderFieldResult
    {
        public string FirstPart { get; set; }
    }

    public class GetFieldValue
    {
        public void Process(RenderFieldArgs args)
        {
            Field field = args.Item.Fields[args.FieldName];
            if (field == null)
                return;
            args.FieldTypeKey = field.Type.ToLowerInvariant();
            args.Result.FirstPart = field.Value;
        }
    }
}
