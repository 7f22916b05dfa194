<%@ Page Language="C#" %>
<%-- Stand-in for the host's sign-in page (the shell site's loginPage): a user of web.config's <credentials> signs
     in with a forms ticket, which the HTTP module reads on each request; then back to ?ReturnUrl. --%>
<script runat="server">
  protected void SignIn(object sender, EventArgs e)
  {
    if (FormsAuthentication.Authenticate(UserName.Text, Password.Text))
      FormsAuthentication.RedirectFromLoginPage(UserName.Text, false);
    else
      Message.Text = "Unknown user name or wrong password.";
  }
</script>
<!DOCTYPE html>
<html>
<head><title>Sign in</title></head>
<body>
  <form id="form1" runat="server">
    <p>User name: <asp:TextBox ID="UserName" runat="server" /></p>
    <p>Password: <asp:TextBox ID="Password" TextMode="Password" runat="server" /></p>
    <p><asp:Button ID="SignInButton" runat="server" Text="Sign in" OnClick="SignIn" /> <asp:Literal ID="Message" runat="server" /></p>
  </form>
</body>
</html>
