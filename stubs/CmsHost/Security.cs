// Stand-in for the CMS host: permission checks. No sign-in is rebuilt; a right is granted unless
// the host's "telerik/cms" section denies it on the provider.
using Telerik.Cms.Engine;

namespace Telerik.Security
{
    public interface ISecured
    {
    }
}

namespace Telerik.Cms.Engine.Security
{
    /// <summary>
    /// The security root of one content provider.
    /// </summary>
    public class GlobalPermissions : Telerik.Security.ISecured
    {
        private string providerName;

        public GlobalPermissions(string providerName)
        {
            this.providerName = providerName;
        }

        public string ProviderName
        {
            get { return this.providerName; }
        }
    }
}

namespace Telerik.Security.Permissions
{
    public enum CrudRights
    {
        View
    }

    public class GlobalPermission
    {
        private Telerik.Cms.Engine.Security.GlobalPermissions root;
        private CrudRights rights;

        public GlobalPermission(Telerik.Cms.Engine.Security.GlobalPermissions root, CrudRights rights)
        {
            this.root = root;
            this.rights = rights;
        }

        /// <summary>
        /// False when the host configuration denies the right on the root's provider.
        /// </summary>
        public bool CheckDemand()
        {
            return !ContentManager.Providers[this.root.ProviderName].DeniedRights.Contains(this.rights);
        }
    }
}
