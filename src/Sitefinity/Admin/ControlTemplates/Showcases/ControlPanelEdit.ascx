<%@ Control Language="C#" %>
<%@ Import Namespace="Telerik.Cms.Engine" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="CmsHost" %>
<asp:Label ID="message" runat="server" CssClass="message" EnableViewState="false" />
<asp:Repeater ID="metaFields" runat="server">
    <ItemTemplate>
        <p>
            <asp:Label ID="key" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "Key") %>' />
            <asp:TextBox ID="value" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "Value") %>' />
        </p>
    </ItemTemplate>
</asp:Repeater>
<p>
    Logo: <asp:Image ID="logoImage" runat="server" />
    <asp:LinkButton ID="deleteImage" runat="server" CommandName="DeleteLogo" Text="Delete logo" />
</p>
<p>New logo: <telerik:RadUpload ID="logoUploader" runat="server" /></p>
<p>Screenshots:</p>
<asp:Repeater ID="projectScreenshots" runat="server">
    <ItemTemplate>
        <asp:Image ID="screenshot" runat="server" ImageUrl='<%# ((IContent)Container.DataItem).Url + new Telerik.Libraries.LibraryManager().Provider.ThumbnailExtension %>' />
        <asp:LinkButton ID="removeImage" runat="server" Text="Remove" />
    </ItemTemplate>
</asp:Repeater>
<p>New screenshots: <telerik:RadUpload ID="screenshotsUploader" runat="server" /></p>
<p>
    <asp:LinkButton ID="saveButton" runat="server" CommandName="SaveContent" Text="Save" />
    <asp:LinkButton ID="cancelButton" runat="server" CommandName="Cancel" Text="Cancel" />
</p>
<h2>Preview</h2>
<asp:Image ID="logoPicturePreview" runat="server" />
<asp:Repeater ID="screenshotsRepeaterPreview" runat="server">
    <ItemTemplate>
        <asp:Image ID="screenshotPreview" runat="server" ImageUrl='<%# ((IContent)Container.DataItem).Url + new Telerik.Libraries.LibraryManager().Provider.ContentExtension %>' />
    </ItemTemplate>
</asp:Repeater>
