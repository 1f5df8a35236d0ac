<%@ Control Language="C#" %>
<%@ Import Namespace="Telerik.Cms.Engine" %>
<style type="text/css">
    .invisibleOnSite { color: #999; }
</style>
<asp:LinkButton ID="createButton" runat="server" CommandName="CreateContent" Text="New showcase" />
<asp:GridView ID="itemsGrid" runat="server" AutoGenerateColumns="false">
    <Columns>
        <asp:TemplateField HeaderText="Title">
            <ItemTemplate><%# HttpUtility.HtmlEncode(((IContent)Container.DataItem).GetMetaData("Title") as string) %></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:LinkButton ID="editButton" runat="server" CommandName="EditItem" CommandArgument='<%# ((IContent)Container.DataItem).ID %>' Text="Edit" />
                <asp:PlaceHolder ID="hideHolder" runat="server" Visible="false">
                    <asp:LinkButton ID="hideButton" runat="server" CommandName="Hide" CommandArgument='<%# ((IContent)Container.DataItem).ID %>' Text="Hide" />
                </asp:PlaceHolder>
                <asp:PlaceHolder ID="showHolder" runat="server" Visible="false">
                    <asp:LinkButton ID="showButton" runat="server" CommandName="Show" CommandArgument='<%# ((IContent)Container.DataItem).ID %>' Text="Show" />
                </asp:PlaceHolder>
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
