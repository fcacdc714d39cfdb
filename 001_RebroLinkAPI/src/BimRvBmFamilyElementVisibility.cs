/*
 * Holds eight visibility flags for a family element. The flags are either copied from a
 * RevitGeometryVisibility or set to defaults that show the element in every view direction and at
 * every detail level.
 */
namespace RebroLinkBimRvCore
{
    using RebroLinkForRevit.Geometries;

    public class BimRvBmFamilyElementVisibility
    {
        public bool IsShownInPlanRCPCut;
        public bool IsShownInFrontBack;
        public bool IsShownInLeftRight;
        public bool IsShownInTopBottom;
        public bool IsShownOnlyWhenCut;
        public bool IsShownInCoarse;
        public bool IsShownInMedium;
        public bool IsShownInFine;

        /// <summary>
        /// Copies each flag by value, so later changes to the source visibility do not reach this
        /// object.
        /// </summary>
        public BimRvBmFamilyElementVisibility(RevitGeometryVisibility visibility)
        {
            this.IsShownInPlanRCPCut = visibility.IsShownInPlanRCPCut;
            this.IsShownInFrontBack = visibility.IsShownInFrontBack;
            this.IsShownInLeftRight = visibility.IsShownInLeftRight;
            this.IsShownInTopBottom = visibility.IsShownInTopBottom;
            this.IsShownOnlyWhenCut = visibility.IsShownOnlyWhenCut;
            this.IsShownInCoarse = visibility.IsShownInCoarse;
            this.IsShownInMedium = visibility.IsShownInMedium;
            this.IsShownInFine = visibility.IsShownInFine;
        }

        /// <summary>
        /// Only IsShownOnlyWhenCut starts false, so by default the element is not limited to cut
        /// views.
        /// </summary>
        public BimRvBmFamilyElementVisibility()
        {
            this.IsShownInPlanRCPCut = true;
            this.IsShownInFrontBack = true;
            this.IsShownInLeftRight = true;
            this.IsShownInTopBottom = true;
            this.IsShownOnlyWhenCut = false;
            this.IsShownInCoarse = true;
            this.IsShownInMedium = true;
            this.IsShownInFine = true;
        }
    }
}
