/*
 * Wraps a native extrusion element and adds nothing to the sweep base except a Dispose override
 * that always forwards to it.
 */
using System.Runtime;

using RebroLinkForRevit.Geometries;

namespace RebroLinkBimRvCore
{
    public class BimRvBmExtrusionElem : BimRvBmGenSweep
    {
        public unsafe BimRvBmExtrusionElem(OdBmElement* sourceElementPtr)
            :
            base(sourceElementPtr)
        {

        }

        /// <summary>
        /// Both branches pass the flag through unchanged, and the finally guarantees that the base
        /// release runs.
        /// </summary>
        protected unsafe override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                try
                {

                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

}
