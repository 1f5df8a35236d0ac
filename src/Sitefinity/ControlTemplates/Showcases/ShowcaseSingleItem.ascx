<%@ Control Language="C#" %>
<h2><asp:Literal ID="Title" runat="server" /></h2>
<p class="company">
    <asp:PlaceHolder ID="companyLink" runat="server" Visible="false">
        <a id="companySiteLink" runat="server"><asp:Literal ID="companyLinkName" runat="server" /></a>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="companyNoLink" runat="server" Visible="false">
        <asp:Literal ID="companyNoLinkName" runat="server" />
    </asp:PlaceHolder>
</p>
<p>Project: <asp:HyperLink ID="ProjectUrl" runat="server" Text="Visit the project" /></p>
<asp:Image ID="showcaseLogoPicture" runat="server" />
<asp:Repeater ID="screenshotsList" runat="server">
    <ItemTemplate>
        <asp:HyperLink ID="screenshotPreview" runat="server" />
    </ItemTemplate>
</asp:Repeater>
