<%@ Control Language="C#" %>
<asp:Label ID="message" runat="server" CssClass="message" EnableViewState="false" />
<asp:Repeater ID="metaFields" runat="server">
    <ItemTemplate>
        <p>
            <asp:Label ID="key" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "Key") %>' />
            <asp:TextBox ID="value" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "Value") %>' />
        </p>
    </ItemTemplate>
</asp:Repeater>
<asp:LinkButton ID="saveButton" runat="server" CommandName="SaveContent" Text="Save" />
<asp:LinkButton ID="cancelButton" runat="server" CommandName="Cancel" Text="Cancel" />
