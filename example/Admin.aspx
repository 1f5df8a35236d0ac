<%-- Example host site: the host's admin page. It loads the module, shows what it registers and
     adds its admin panel to the form. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="Telerik.Web" %>
<script runat="server">
    private WebModule module = new Telerik.Showcases.ShowcasesModule();

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        this.form.Controls.Add(this.module.CreateControlPanel(this));
    }
</script>
<!DOCTYPE html>
<html>
<body>
    <h1 class="module"><%= HttpUtility.HtmlEncode(this.module.Title) %> (<%= HttpUtility.HtmlEncode(this.module.Name) %>)</h1>
    <p class="description"><%= HttpUtility.HtmlEncode(this.module.Description) %></p>
    <ul>
    <% foreach (IToolboxItem item in this.module.Controls) { %>
        <li class="toolbox"><%= HttpUtility.HtmlEncode(item.DisplayName) %>: <%= HttpUtility.HtmlEncode(item.Description) %></li>
    <% } %>
    </ul>
    <form id="form" runat="server"></form>
</body>
</html>
