/*
 * Registers the Showcases module with the web framework. Its name, title and description come from
 * resource messages, its toolbox offers one showcase view control, and its admin area is a new
 * Showcases ControlPanel.
 */
using System.Collections.Generic;
using Telerik.Showcases.Resources;
using Telerik.Web;
using Telerik.Showcases.WebControls.Public;
using Telerik.Showcases.WebControls.Admin;

namespace Telerik.Showcases
{
    public class ShowcasesModule : WebModule 
    {
        public override string Name
        {
            get { return Messages.Module_Name; }
        }

        public override string Title
        {
            get { return Messages.Module_Title; }
        }

        public override string Description
        {
            get { return Messages.Module_Description; }
        }
        

        public override IList<IToolboxItem> Controls
        {
            get
            {
                return new List<IToolboxItem>(new IToolboxItem[] { new ShowcaseViewToolbox() });
            }
        }
        public override System.Web.UI.Control CreateControlPanel(System.Web.UI.TemplateControl parent)
        {
            // A fresh panel is returned on each call; the parent argument is not used.
            return new Telerik.Showcases.WebControls.Admin.ControlPanel();
        }
      
    }
}
