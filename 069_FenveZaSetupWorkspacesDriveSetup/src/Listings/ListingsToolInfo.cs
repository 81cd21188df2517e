/*
 * Describes a listing-type tool in the logical node category for a workspace drive. It keeps its
 * own GUID on the class and creates a ListingsTool from itself.
 */
using FenveZa.Common.Utils;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Listings
{

    using Setup.Tools;
    using System;

    using FenveZa.DeviceSupport;

    public class ListingsToolInfo : ToolInfoBase 
    {
        internal static Guid ListingsToolGuid = new Guid("{C6DB9C46-D36B-4AD7-B99F-C21CE832FF20}");

		public ListingsToolInfo(IWorkspaceDrive device) : base(device) { }

        public override Guid Guid => ListingsToolGuid;

        public override int Index { get; }
        public override string Category => LogicalNode;


        /// <summary>
        /// <para>Type of tool.</para>
        /// </summary>
        public override ToolType ToolType => ToolType.Listing;
        
        protected override ITool CreateTool()
        {
            return new ListingsTool(this);
        }
    }
}
