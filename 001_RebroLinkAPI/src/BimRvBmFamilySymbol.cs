/*
 * Wraps a native family symbol element; construction and disposal both defer entirely to the
 * element base.
 */
namespace RebroLinkBimRvCore
{
    public class BimRvBmFamilySymbol : BimRvBmElement
    {
        public unsafe BimRvBmFamilySymbol(OdBmElement* sourceElementPtr)
            :
            base(sourceElementPtr)
        {
        }

        /// <summary>
        /// Each path ends in base.Dispose with the same flag, so the element base does all the
        /// releasing.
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
