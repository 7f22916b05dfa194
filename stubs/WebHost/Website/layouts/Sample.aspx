<%@ Page Language="C#" %>
<%-- The host stand-in's sample layout (DefaultLayout setting): the item that the request resolved, with its own field values,
     then the sublayouts of its layout on the default device (renderings whose item has a Path), each with its datasource and parameters. --%>
<script runat="server">
  protected void Page_Init(object sender, EventArgs e)
  {
    var device = (Sitecore.Data.Items.DeviceItem)Sitecore.Context.Database.GetItem("/sitecore/layout/Devices/Default");
    foreach (Sitecore.Layouts.RenderingReference rendering in Sitecore.Context.Item.Visualization.GetRenderings(device, false))
    {
      Sitecore.Data.Items.Item sublayout = Sitecore.Context.Database.GetItem(rendering.RenderingID);
      if (sublayout != null && sublayout["Path"].Length > 0)
        Renderings.Controls.Add(new Sitecore.Web.UI.WebControls.Sublayout { Path = sublayout["Path"], DataSource = rendering.Settings.DataSource, Parameters = rendering.Settings.Parameters });
    }
  }
</script>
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
  <asp:PlaceHolder ID="Renderings" runat="server" />
</body>
</html>
