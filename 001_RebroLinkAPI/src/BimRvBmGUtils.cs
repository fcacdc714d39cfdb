/*
 * Offers one-argument overloads for building extrusion, revolution, blend, sweep and swept blend
 * geometry. Each one forwards to a two-argument overload, passing null as the second argument.
 */
namespace RebroLinkBimRvCore
{
    using RebroLinkForRevit.Documents;
    using RebroLinkForRevit.Geometries;

    public partial class BimRvBmGUtils
    {
        /// <summary>
        /// The null is passed through as it is, and the two-argument overload decides what an
        /// absent second argument means.
        /// </summary>
        public static BimRvBmGNode CreateExtrusionGeometry(RevitExtrusion revitExtrusion)
        {
            return CreateExtrusionGeometry(revitExtrusion, null);
        }

        public static BimRvBmGNode CreateRevolutionGeometry(RevitRevolution revitRevolution)
        {
            return CreateRevolutionGeometry(revitRevolution, null);
        }

        public static BimRvBmGNode CreateBlendGeometry(RevitBlend revitBlend)
        {
            return CreateBlendGeometry(revitBlend, null);
        }

        public static BimRvBmGNode CreateSweepGeometry(RevitSweep revitSweep)
        {
            return CreateSweepGeometry(revitSweep, null);
        }

        public static BimRvBmGNode CreateSweptBlendGeometry(RevitSweptBlend revitSweptBlend)
        {
            return CreateSweptBlendGeometry(revitSweptBlend, null);
        }
    }
}
