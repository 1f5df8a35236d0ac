/*
 * Extends the generic content admin panel with showcase-specific parts: a logo and a set of
 * screenshots stored as library images, and a visibility flag toggled from the grid. Images are
 * linked to a showcase through metadata: "LogoID" holds one image Guid and "ScreenshotIDs" holds a
 * semicolon-separated list of Guid strings. InitializeManager makes the content manager a
 * ShowcasesManager, so uploads, resizing and deletes go through its library. CreateEditView reads
 * the metadata to bind the images, the delete and save commands change the images and rewrite the
 * metadata, and the grid handlers read and set "Visible".
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Telerik.Cms.Engine;
using Telerik.Cms.Engine.WebControls.Admin;
using Telerik.Cms.Web.UI;
using Telerik.Showcases.Resources;
using Telerik.Web.UI;

namespace Telerik.Showcases.WebControls.Admin
{
    public class ControlPanel : Telerik.Cms.Engine.WebControls.Admin.ControlPanel
    {
        #region private fields

        /// <summary>
        /// Typed reference to the same edit container handed to the base as EditCnt, so the
        /// showcase-specific controls can be reached.
        /// </summary>
        protected EditContainer editContainer;
        protected ShowcasesManager showcaseManager;

        #endregion

        public ControlPanel()
        {
            // This single command panel is the one button_Command later refreshes through
            // CommandPanels[0].
            this.commandPnls = new CommandPanel[] { new CommandPanel(this) };
        }

        protected override void InitializeEditContainer()
        {
            editContainer = new EditContainer(this);
            this.EditCnt = editContainer;
        }

        /// <summary>
        /// The new manager works on the given provider. The ShowcasesManager is also kept in a
        /// field so its image helpers can be reached.
        /// </summary>
        protected override ContentManager InitializeManager(string providerName)
        {
            this.showcaseManager = new ShowcasesManager(providerName);
            return this.showcaseManager;
        }


        protected override void CreateEditView()
        {
            base.CreateEditView();

            IContent content = null;
            // With an empty itemId no content is loaded and the image controls are left unchanged.
            if (this.itemId != Guid.Empty)
            {
                content = manager.GetStagedContent(this.itemId);
            }
            if (content != null)
            {
                Object metaData;

                // SCREENSHOTS
                if (editContainer.ScreenshotsRepeater != null)
                {
                    metaData = content.GetMetaData("ScreenshotIDs");

                    if (metaData != null)
                    {
                        string ids = (string)metaData;

                        // Empty entries are dropped, so the leading ';' written on the first
                        // screenshot upload is harmless: ";id1;id2" yields two IDs.
                        string[] arr = ids.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        List<IContent> list = new List<IContent>();
                        foreach (string strId in arr)
                        {
                            Guid guid = Guid.Empty;
                            // A malformed entry leaves guid empty and is skipped, as are IDs whose
                            // image no longer exists in the library.
                            try
                            {
                                guid = new Guid(strId);
                            }
                            catch { }

                            if (guid != Guid.Empty)
                            {
                                IContent image = showcaseManager.LManager.GetContent(guid);

                                if (image != null)
                                {
                                    list.Add(image);
                                }
                            }
                        }

                        

                        editContainer.ScreenshotsRepeater.DataSource = list;
                        // The handler is attached before DataBind so each row's remove button is
                        // wired while the rows are created.
                        editContainer.ScreenshotsRepeater.ItemDataBound += this.ScreenshotsRepeater_ItemDataBound;
                        editContainer.ScreenshotsRepeater.DataBind();

                        if (editContainer.ScreenshotsRepeaterPreview != null)
                        {
                            // The preview repeater shows the same images but gets no delete
                            // wiring.
                            editContainer.ScreenshotsRepeaterPreview.DataSource = list;
                            editContainer.ScreenshotsRepeaterPreview.DataBind();
                        }
                    }
                    else
                    {
                        // With no ScreenshotIDs metadata at all the repeater is hidden; a list
                        // that ends up empty after filtering still leaves it shown.
                        editContainer.ScreenshotsRepeater.Visible = false;
                    }
                }


                // Both controls must exist for logo handling; otherwise the logo part is skipped.
                if (editContainer.LogoImage != null && editContainer.DeleteImage != null)
                {
                    metaData = content.GetMetaData("LogoID");
                    if (metaData != null)
                    {
                        // LogoID is stored as a Guid, not a string like ScreenshotIDs; after a
                        // logo delete it holds Guid.Empty.
                        Guid pictureId = (Guid)metaData;
                        IContent image = showcaseManager.LManager.GetContent(pictureId);

                        if (image != null)
                        {
                            string altText = (string)image.GetMetaData("AlternativeText");
                            // The image URL is the library item's URL plus the library provider's
                            // content extension.
                            editContainer.LogoImage.ImageUrl = image.Url + showcaseManager.LManager.Provider.ContentExtension;
                            editContainer.LogoImage.AlternateText = altText;

                            if (editContainer.LogoImagePreview != null)
                            {
                                editContainer.LogoImagePreview.ImageUrl = image.Url + showcaseManager.LManager.Provider.ContentExtension;
                                editContainer.LogoImagePreview.AlternateText = altText;
                            }

                            // No CommandName is set on this button here, so DeleteImage_Command
                            // treats its click as a logo delete unless the template gives it
                            // "DeleteScreenshot".
                            editContainer.DeleteImage.CommandArgument = pictureId.ToString();
                            editContainer.DeleteImage.Command += this.DeleteImage_Command;
                        }
                        else
                        {
                            ((WebControl)editContainer.DeleteImage).Visible = false;
                            editContainer.LogoImage.Visible = false;
                        }
                    }
                    else
                    {
                        ((WebControl)editContainer.DeleteImage).Visible = false;
                        // Without LogoID metadata the logo and its delete button are hidden.
                        editContainer.LogoImage.Visible = false;
                    }
                }

  
            }
        }

        protected override void ItemMetaData_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            base.ItemMetaData_ItemDataBound(sender, e);

            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                string key = ((KeyValuePair<object, object>)e.Item.DataItem).Key.ToString();
                // These two keys are edited through the image controls, so their raw values are
                // hidden from the generic metadata list.
                if (key == "LogoID" ||
                    key == "ScreenshotIDs")
                {
                    e.Item.Visible = false;
                }
            }
        }

        private void ScreenshotsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Items without a "removeImage" control are left unwired.
                IButtonControl deleteImage = e.Item.FindControl("removeImage") as IButtonControl;

                if (deleteImage != null)
                {
                    deleteImage.CommandName = "DeleteScreenshot";
                    deleteImage.CommandArgument = ((IContent)e.Item.DataItem).ID.ToString();
                    deleteImage.Command += this.DeleteImage_Command;
                }
            }
        }

        private void DeleteImage_Command(object sender, CommandEventArgs e)
        {
            // The argument holds an image ID as set in CreateEditView or in the screenshot row
            // binding.
            Guid pictureId = new Guid((string)e.CommandArgument);
            // The library image is deleted first; the staged showcase's metadata is then updated
            // to drop the reference and saved.
            showcaseManager.LManager.DeleteContent(pictureId);

            IContent content = showcaseManager.GetStagedContent(this.itemId);

            if (e.CommandName == "DeleteScreenshot")
            {
                string screenshotIDsStr = (string)content.GetMetaData("ScreenshotIDs");
                string[] arr = screenshotIDsStr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // Every ID but the deleted one is kept; an ID no longer in the list changes nothing.
                // For example, "a;b;c" minus b becomes "a;c".
                List<string> arrFiltered = new List<string>(arr.Length);
                string deletedImageId = pictureId.ToString();
                // IDs are compared as strings; both sides come from Guid.ToString, so they share
                // one format.
                foreach (string strId in arr)
                {
                    if (strId != deletedImageId)
                    {
                        arrFiltered.Add(strId);
                    }
                }

                

                content.SetMetaData("ScreenshotIDs", string.Join(";", arrFiltered.ToArray()));
            }
            else
            {
                // Any other command name clears the logo by storing Guid.Empty, which
                // CreateEditView still reads as a Guid.
                content.SetMetaData("LogoID", Guid.Empty);
            }
            showcaseManager.SaveContent(content);
            editContainer.ShowMessage(Messages.ImageDeleted, MessageMode.Success);
            this.Mode = Modes.EditView;
        }

        protected override void Grid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            base.Grid_RowDataBound(sender, e);

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                IContent content = e.Row.DataItem as IContent;
                bool visible = true;
                // A missing "Visible" entry counts as visible; only a stored false hides a
                // showcase.
                object metaData = content.GetMetaData("Visible");

                if (metaData != null)
                {
                    visible = (bool)metaData;
                }

                if (!visible)
                {
                    string cls = e.Row.Attributes["class"];
                    // Appends to the existing class; with no class set, the result is "
                    // invisibleOnSite".
                    e.Row.Attributes.Add("class", cls + " invisibleOnSite");
                }

                // Placeholders are only switched on, never off: visible rows show hideHolder and
                // hidden rows show showHolder, so both must start hidden in the row template for
                // only one to appear.
                PlaceHolder ph = e.Row.FindControl("hideHolder") as PlaceHolder;
                if (ph != null)
                {
                    if (visible)
                    {
                        ph.Visible = true;
                    }
                }

                ph = e.Row.FindControl("showHolder") as PlaceHolder;
                if (ph != null)
                {
                    if (!visible)
                    {
                        ph.Visible = true;
                    }
                }
            }
        }

        protected override void Grid_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            base.Grid_RowCommand(sender, e);

            // Show and Hide carry the showcase ID as a Guid string in CommandArgument; the grid is
            // rebound so the row's class and buttons follow the new value.
            if (e.CommandName == "Show" || e.CommandName == "Hide")
            {
                if (e.CommandName == "Show")
                {
                    ChangeVisibility(new Guid((string)e.CommandArgument), true);
                }
                else
                {
                    ChangeVisibility(new Guid((string)e.CommandArgument), false);
                }
                ((GridView)sender).DataBind();
            }
        }

        /// <summary>
        /// Writes the flag on the staged version of the showcase and saves it through the panel's
        /// manager.
        /// </summary>
        private void ChangeVisibility(Guid showcaseId, bool visible)
        {
            IContent content = this.manager.GetStagedContent(showcaseId);
            if (visible)
            {
                content.SetMetaData("Visible", true);
            }
            else
            {
                content.SetMetaData("Visible", false);
            }
            manager.SaveContent(content);
        }

        protected override void button_Command(object sender, CommandEventArgs e)
        {
            // The base handler runs first; this one only adds the showcase image handling for
            // SaveContent.
            base.button_Command(sender, e);
            switch (e.CommandName)
            {
                case "SaveContent":
                    // The staged item is read again here, after the base handler has run, so the
                    // images are added to its current state.
                    IContent content = showcaseManager.GetStagedContent(this.itemId);

                    string title = content.GetMetaData("Title") as string;

                    // LOGO
                    if (editContainer.LogoUploader != null && editContainer.LogoUploader.UploadedFiles.Count > 0)
                    {
                        UploadedFile file = editContainer.LogoUploader.UploadedFiles[0];
                        // The showcase title becomes the image name, and existing images are not
                        // overwritten.
                        Guid pictureId = showcaseManager.UploadImage(title, file, false);
                        // Width 150 applies only to logos wider than 250 pixels: 400x200 becomes
                        // 150x75, while a 200x100 logo is kept as is.
                        ShowcasesManager.AutoResizeImage(150, pictureId, showcaseManager.LManager);
                        content.SetMetaData("LogoID", pictureId);
                    }

                    // SCREENSHOTS
                    if (editContainer.ScreenshotsUploader != null && editContainer.ScreenshotsUploader.UploadedFiles.Count > 0)
                    {
                        foreach (UploadedFile file in editContainer.ScreenshotsUploader.UploadedFiles)
                        {
                            Guid pictureId = showcaseManager.UploadImage(title + "_screenshot", file, false);
                            string screenshotIDsStr = (string)content.GetMetaData("ScreenshotIDs");
                            // Each upload appends ";" plus the new ID; with no stored list the
                            // null string concatenates as empty, so the first upload stores ";id1"
                            // and the next ";id1;id2".
                            content.SetMetaData("ScreenshotIDs", screenshotIDsStr + ";" + pictureId.ToString());
                        }
                    }
                    

                    // performs the save operation

                    showcaseManager.SaveContent(content);

                    this.Mode = Modes.PreviewView;
                    this.CommandPanels[0].Refresh();
                    return;
            }
        }

    }
}
