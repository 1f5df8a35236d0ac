/*
 * Exposes the optional controls of a showcase editor template (logo and screenshot uploaders, logo
 * image and preview, screenshot repeaters, a delete-image button) to outside code. Each public
 * getter first calls LoadOptional, which resolves all seven controls in one pass on the first read
 * and keeps them in fields. Later reads return those stored references without searching again, so
 * the template must already hold its child controls when the first getter runs.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Telerik.Web.UI;

using Telerik.Cms.Engine;
using Telerik.Cms.Engine.WebControls;
using Telerik.Cms.Engine.WebControls.Admin;


namespace Telerik.Showcases.WebControls.Admin
{
    public class EditContainer : ControlPanel.EditorContainer
    {
        /// <summary>
        /// Guards the one-time lookup in LoadOptional; once true, the fields are never refreshed
        /// for the life of this container.
        /// </summary>
        private bool optionalLoaded = false;
        private Image logoImage;
        private Repeater screenshotsRepeater;
        private RadUpload screenshotsUploader;
        private IButtonControl deleteImage;
        private Repeater screenshotsRepeaterPreview;
        private Image logoImagePreview;
        private RadUpload logoUploader;

        public EditContainer(ControlPanel owner)
            : base(owner)
        {

        }

        public RadUpload LogoUploader
        {
            get
            {
                LoadOptional();

                return logoUploader;
            }
        }

        public RadUpload ScreenshotsUploader
        {
            get
            {
                LoadOptional();

                return screenshotsUploader;
            }
        }

        public Image LogoImage
        {
            get
            {
                LoadOptional();

                return logoImage;
            }
        }

        public Repeater ScreenshotsRepeater
        {
            get
            {
                LoadOptional();

                return screenshotsRepeater;
            }
        }

        public IButtonControl DeleteImage
        {
            get
            {
                LoadOptional();

                return deleteImage;
            }
        }

        public Image LogoImagePreview
        {
            get
            {
                LoadOptional();

                return logoImagePreview;
            }
        }

        public Repeater ScreenshotsRepeaterPreview
        {
            get
            {
                LoadOptional();

                return screenshotsRepeaterPreview;
            }
        }

        /// <summary>
        /// Shared by every getter, so whichever property is read first triggers the lookup of all
        /// seven controls, not just its own.
        /// </summary>
        private void LoadOptional()
        {
            if (!optionalLoaded)
            {
                logoImage = FindOptionalControl<Image>("logoImage");
                screenshotsRepeater = FindOptionalControl<Repeater>("projectScreenshots");
                screenshotsUploader = FindOptionalControl<RadUpload>("screenshotsUploader");
                // Unlike the others, this one is found by the IButtonControl interface through
                // FindControl, so any button type implementing that interface matches the ID.
                deleteImage = (IButtonControl)FindControl(typeof(IButtonControl), "deleteImage", false);
                logoUploader = FindOptionalControl<RadUpload>("logoUploader");
                logoImagePreview = FindOptionalControl<Image>("logoPicturePreview");
                screenshotsRepeaterPreview = FindOptionalControl<Repeater>("screenshotsRepeaterPreview");
                // Set only after all seven assignments; if a lookup throws, the flag stays false
                // and the next getter retries the whole pass.
                optionalLoaded = true;
            }
        }
    }
}
