<%@ Page Language="C#" MasterPageFile="~/master.Master" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="WebApplication1.WebForm1" %>
<%@ Register Assembly="Syncfusion.JavaScript.Web" Namespace="Syncfusion.JavaScript.Web" TagPrefix="ej" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:HiddenField ID="SelectRecords" runat="server" />
    <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
    <ej:Dialog ID="Dialog" runat="server">
        <ej:Grid ID="ProductGrid" runat="server">
            <Columns>
                <ej:Column Field="Productcode" />
                <ej:Column Field="Productname" />
            </Columns>
        </ej:Grid>
    </ej:Dialog>
    <asp:UpdatePanel ID="UpdatePanel2" runat="server">
        <ContentTemplate>
            <ej:Grid ID="MaterialGrid" runat="server" OnServerEditRow="EditMaterial_ServerEditRow" OnServerAddRow="EditMaterial_ServerAddRow" OnServerDeleteRow="EditMaterial_ServerDeleteRow">
                <Columns>
                    <ej:Column Field="Productcode" />
                    <ej:Column Field="Productname" />
                    <ej:Column Field="Materialcode" />
                    <ej:Column Field="Materialname" />
                </Columns>
            </ej:Grid>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
