<%@ Control Language="C#" %>
<asp:Panel ID="providersPanel" runat="server">
    Provider:
    <asp:DropDownList ID="providersList" runat="server" onchange="location.search = '?provider=' + encodeURIComponent(this.value);" />
</asp:Panel>
<p>
    <asp:LinkButton ID="showcaseViewButton" runat="server" Text="Showcases" />
    <asp:LinkButton ID="categoriesViewButton" runat="server" Text="Categories" />
    <asp:LinkButton ID="tagsViewButton" runat="server" Text="Tags" />
    <asp:LinkButton ID="permissionsViewButton" runat="server" Text="Permissions" />
</p>
