<%@ Page Language="C#" %>
<%-- The host stand-in's sample layout (DefaultLayout setting): the item that the request resolved, with its own field values. --%>
<!DOCTYPE html>
<html>
<head><title><%: Sitecore.Context.Item.Name %></title></head>
<body>
  <h1><%: Sitecore.Context.Item.Name %></h1>
  <p>Item <%: Sitecore.Context.Item.Paths.FullPath %> <%: Sitecore.Context.Item.ID %> [<%: Sitecore.Context.Item.TemplateName %>], site <%: Sitecore.Context.Site.Name %>, database <%: Sitecore.Context.Database.Name %></p>
  <dl>
  <% foreach (Sitecore.Data.Fields.Field field in Sitecore.Context.Item.Fields) { if (field.HasValue) { %>
    <dt><%: field.Name %></dt><dd><%: field.Value %></dd>
  <% } } %>
  </dl>
</body>
</html>
