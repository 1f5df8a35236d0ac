<%@ Control Language="C#" %>
<asp:Repeater ID="itemsList" runat="server">
    <ItemTemplate>
        <div class="showcase">
            <asp:HyperLink ID="imageLink" runat="server" />
            <asp:HyperLink ID="itemLink" runat="server"><asp:Literal ID="Title" runat="server" /></asp:HyperLink>
        </div>
    </ItemTemplate>
</asp:Repeater>
