/*
 * Lists and shows showcase content items, loading only items whose Visible meta field is true and
 * using a ShowcasesManager as the content manager. CreateManger stores that manager in a field
 * that SetItemMetadata and the screenshot repeater handler later use to resolve logo and
 * screenshot images through its LManager, so it must run before any item is bound. In list mode
 * with no selected item, each item only gets a logo link. Otherwise the item is filled with
 * company details, project URL, logo image and a screenshot gallery. ShowcaseViewToolbox registers
 * the view with a display name and description taken from resources.
 */
using System;
using Telerik.Cms.Engine;
using System.Web.UI;
using Telerik.Cms.Engine.WebControls;
using System.ComponentModel;

using System.Drawing.Design;
using System.Drawing;

using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;

using Telerik.Web;

namespace Telerik.Showcases.WebControls.Public
{
    public class ShowcaseView : ContentView
    {
        /// <summary>
        /// Path to the user control template that is used for listing items. 
        /// </summary>
        public override string ItemListTemplatePath
        {
            get
            {
                // Nothing stored, or null assigned, means the built-in list template path is
                // returned.
                object o = ViewState["TestimonialsItemListTemplatePath"];
                if (o != null)
                    return (string)o;
                else
                    return "~/Sitefinity/ControlTemplates/Showcases/ShowcaseItemsList.ascx";
            }
            set
            {
                ViewState["TestimonialsItemListTemplatePath"] = value;
            }
        }

        /// <summary>
        /// Path to the user control template that is used for single view. 
        /// </summary>
        public override string SingleItemTemplatePath
        {
            get
            {
                // Same fallback rule as the list template: a missing or null ViewState entry
                // yields the default single-item template.
                object o = ViewState["TestimonialsSingleItemTemplatePath"];
                if (o != null)
                    return (string)o;
                else
                    return "~/Sitefinity/ControlTemplates/Showcases/ShowcaseSingleItem.ascx";
            }
            set
            {
                ViewState["TestimonialsSingleItemTemplatePath"] = value;
            }
        }

        /// <summary>
        /// Creates the filter used when loading showcases
        /// </summary>
        /// <returns></returns>
        protected override IMetaSearchInfo[] CreateFilter()
        {
            // Load only visible showcases
            return new MetaSearchInfo[] { new MetaSearchInfo(MetaValueTypes.Boolean, "Visible", true, SearchCondition.Equal, JoinType.And) };
        }

        /// <summary>
        /// Gets the name of the default content provider.
        /// </summary>
        /// <returns></returns>
        protected override string GetDefaultContentProvider()
        {
            return ShowcasesManager.DefaultContentProvider;
        }

        /// <summary>
        /// Creates the CMS Manager.
        /// </summary>
        /// <param name="providerName">Name of the provider.</param>
        /// <returns></returns>
        protected override ContentManager CreateManger(string providerName)
        {
            // Kept in a field because the image lookups in SetItemMetadata and
            // screenshotsRepeater_ItemDataBound go through this manager's LManager.
            this.showcasesManager = new ShowcasesManager(providerName);
            return showcasesManager;
        }

        /// <summary>
        /// Sets the item metadata.
        /// </summary>
        /// <param name="itemContainer">The item container.</param>
        /// <param name="contentItem">The content item.</param>
        protected override void SetItemMetadata(System.Web.UI.Control itemContainer, IContent contentItem)
        {
            // Base metadata binding runs first, then the showcase-specific controls are filled in
            // on top of it.
            base.SetItemMetadata(itemContainer, contentItem);

            // Logo-link branch: list mode with no selected item. The detail branch below handles
            // the rest: item mode, and list mode with a selected item.
            if (BehaviorMode == BehaviorModes.List && this.itemId == Guid.Empty)
            {
                HyperLink imageLink = itemContainer.FindControl("imageLink") as HyperLink;
                if (imageLink != null)
                {
                    // LogoID must hold a boxed Guid; the link is hidden when it is missing,
                    // Guid.Empty, or names no content.
                    object logoId = contentItem.GetMetaData("LogoID");
                    if (logoId != null)
                    {
                        Guid imageID = (Guid)logoId;

                        if (imageID != Guid.Empty)
                        {
                            IContent image = showcasesManager.LManager.GetContent(imageID);
                            if (null != image)
                            {
                                // The image URL is the item URL with the provider's content
                                // extension appended, e.g. Url /lib/logo with extension .ext gives
                                // /lib/logo.ext.
                                imageLink.ImageUrl = image.Url + showcasesManager.LManager.Provider.ContentExtension;

                            }
                            else
                            {
                                imageLink.Visible = false;
                            }
                        }
                        else
                        {
                            imageLink.Visible = false;
                        }
                    }
                    else
                    {
                        imageLink.Visible = false;
                    }
                }
            }
            else
            {
                // Detail branch; runs for item mode and for list mode when an item is selected.
                SetCompanyInformation(itemContainer, contentItem);

                // set the project url
                HyperLink projectUrl = itemContainer.FindControl("ProjectUrl") as HyperLink;
                if (projectUrl != null)
                {
                    // A missing ProjectUrl casts to null, leaving the link with no target rather
                    // than hiding it.
                    projectUrl.NavigateUrl = (string)contentItem.GetMetaData("ProjectUrl");
                }

                System.Web.UI.WebControls.Image logoImage = itemContainer.FindControl("showcaseLogoPicture") as System.Web.UI.WebControls.Image;
                if (logoImage != null)
                {
                    object logoId = contentItem.GetMetaData("LogoID");
                    // A missing LogoID becomes Guid.Empty and is still passed to GetContent; the
                    // image is hidden only if that lookup returns null.
                    Guid imageID = logoId != null ? (Guid)logoId : Guid.Empty;

                    IContent image = this.showcasesManager.LManager.GetContent(imageID);
                    if (null != image)
                    {
                        // AlternativeText is cast directly, so a missing value gives a null
                        // alternate text.
                        string altText = (string)image.GetMetaData("AlternativeText");
                        logoImage.ImageUrl = image.Url + showcasesManager.LManager.Provider.ContentExtension;
                        logoImage.AlternateText = altText;
                    }
                    else
                    {
                        logoImage.Visible = false;
                    }
                }

                Repeater screenshotsRepeater = itemContainer.FindControl("screenshotsList") as Repeater;
                if (screenshotsRepeater != null)
                {
                    object screenshotIds = contentItem.GetMetaData("ScreenshotIDs");
                    if (screenshotIds != null)
                    {
                        string ids = (string)screenshotIds;
                        // ScreenshotIDs is a semicolon-separated list of GUID strings; empty
                        // entries are dropped, so "a;;b;" yields two entries.
                        string[] screenshotsGuids = ids.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                        List<IContent> screenshots = new List<IContent>();
                        foreach (string screenshotGuid in screenshotsGuids)
                        {
                            Guid imageID = Guid.Empty;
                            // An entry that fails to parse leaves imageID as Guid.Empty and is
                            // skipped below, so bad IDs and missing content drop out silently
                            // while the order of the rest is kept.
                            try
                            {
                                imageID = new Guid(screenshotGuid);
                            }
                            catch
                            {
                            }

                            if (imageID != Guid.Empty)
                            {
                                IContent image = showcasesManager.LManager.GetContent(imageID);
                                if (null != image)
                                {
                                    screenshots.Add(image);
                                }
                            }
                        }

                        // The handler is attached before DataBind so thumbnail and link URLs are
                        // set while each screenshot row is created.
                        screenshotsRepeater.DataSource = screenshots;
                        screenshotsRepeater.ItemDataBound += new RepeaterItemEventHandler(screenshotsRepeater_ItemDataBound);
                        screenshotsRepeater.DataBind();

                    }
                    else
                    {
                        // Hidden only when ScreenshotIDs is absent; if every ID is invalid the
                        // repeater still binds an empty list and stays visible.
                        screenshotsRepeater.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses between the linked and unlinked company placeholders by whether CompanySite is
        /// non-empty. It only makes one of them visible and never hides the other, so their
        /// starting visibility comes from the template.
        /// </summary>
        protected virtual void SetCompanyInformation(System.Web.UI.Control itemContainer, IContent contentItem)
        {
            string companySite = contentItem.GetMetaData("CompanySite") as string;
            if (!string.IsNullOrEmpty(companySite))
            {
                PlaceHolder PH = itemContainer.FindControl("companyLink") as PlaceHolder;
                if (PH != null)
                {
                    PH.Visible = true;
                }

                HtmlAnchor companySiteLink = itemContainer.FindControl("companySiteLink") as HtmlAnchor;
                if (companySiteLink != null)
                {
                    companySiteLink.HRef = companySite;
                }

                ITextControl companyLinkName = itemContainer.FindControl("companyLinkName") as ITextControl;
                if (companyLinkName != null)
                {
                    // Company is cast directly; a missing value sets the text to null.
                    companyLinkName.Text = (string)contentItem.GetMetaData("Company");
                }
            }
            else
            {
                // Reached when CompanySite is null, empty, or not a string, since the as cast
                // yields null for other types.
                PlaceHolder PH = itemContainer.FindControl("companyNoLink") as PlaceHolder;
                if (PH != null)
                {
                    PH.Visible = true;
                }

                ITextControl companyNoLinkName = itemContainer.FindControl("companyNoLinkName") as ITextControl;
                if (companyNoLinkName != null)
                {
                    companyNoLinkName.Text = (string)contentItem.GetMetaData("Company");
                }
            }
        }

        private void screenshotsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows have no data item, so only item and alternating
            // rows are filled.
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem)
            {
                IContent screenshot = e.Item.DataItem as IContent;
                HyperLink screenshotPreview = e.Item.FindControl("screenshotPreview") as HyperLink;
                if (screenshotPreview != null)
                {
                    if (screenshot != null)
                    {
                        // The row image uses the thumbnail extension while the link opens the full
                        // image via the content extension, both appended to the same item URL.
                        screenshotPreview.ImageUrl = screenshot.Url + showcasesManager.LManager.Provider.ThumbnailExtension;
                        screenshotPreview.NavigateUrl = screenshot.Url + showcasesManager.LManager.Provider.ContentExtension;
                    }
                    else
                    {
                        screenshotPreview.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Null until CreateManger runs; every image lookup in this class reads it.
        /// </summary>
        ShowcasesManager showcasesManager;
    }

    /// <summary>
    /// Lets the view be picked from a toolbox, with its name and description read from the Messages
    /// resources.
    /// </summary>
    class ShowcaseViewToolbox : Telerik.Web.ToolboxItem
    {
        public ShowcaseViewToolbox()
            : base(typeof(ShowcaseView))
        {
            this.DisplayName = Telerik.Showcases.Resources.Messages.ShowcaseView_DisplayName;
            this.Description = Telerik.Showcases.Resources.Messages.ShowcaseView_Description;
        }
    }
}
