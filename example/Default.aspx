<%-- Example host site: the host's public page. It makes each control of the module's toolbox and
     adds it to the form, in the behavior mode that ?mode= names (List or Item). --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="Telerik.Web" %>
<%@ Import Namespace="Telerik.Cms.Engine.WebControls" %>
<script runat="server">
    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        foreach (IToolboxItem item in new Telerik.Showcases.ShowcasesModule().Controls)
        {
            ContentView view = (ContentView)Activator.CreateInstance(item.ControlType);
            if (!string.IsNullOrEmpty(this.Request.QueryString["mode"]))
            {
                view.BehaviorMode = (ContentView.BehaviorModes)Enum.Parse(typeof(ContentView.BehaviorModes), this.Request.QueryString["mode"], true);
            }
            this.form.Controls.Add(view);
        }
    }
</script>
<!DOCTYPE html>
<html>
<body>
    <form id="form" runat="server"></form>
</body>
</html>
